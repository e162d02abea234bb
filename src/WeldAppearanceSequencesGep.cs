using System.ComponentModel.Composition;
using System.Windows;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    /// <summary>
    /// Custom Edit Provider class
    /// </summary>
    [OptionGroupEditProviderExport("183", "Drawing.Welds.SpoolMatchesPipe",
        "Drawing.Welds.SupportWeldTypeNos", "Drawing.Welds.SupportWeldSeq", "Drawing.Welds.TypeSequenceNumbers",
        "Drawing.Welds.SupportWeldNumbers", "Drawing.Welds.WeldNumberSequence",
        "Drawing.Welds.FabWeldStartNo", "Drawing.Welds.ErectWeldStartNo", "Drawing.Welds.OffShoreWeldStartNo",
        "Drawing.Welds.FabSupportWeldStartNo", "Drawing.Welds.ErectSupportWeldStartNo", "Drawing.Welds.OffShoreSupportWeldStartNo")]
    internal class WeldAppearanceSequencesGep : IOptionGroupEditProvider
    {
        /// <summary>
        /// Create a view instance for this group
        /// </summary>
        /// <param name="group">The group of options</param>
        /// <returns>A custom instance of a FrameworkElement</returns>
        public FrameworkElement GetViewInstance(IDisplayGroup group)
        {
            // Create the instance of the view
            // Note that in this strategy we are using the service locator to find the view
            // model for us and to get it to inject its dependencies
            var view = ServiceLocator.Current.GetInstance<WeldAppearanceSequencesGepV>();
            // The view and the view model are resolved separately, and the view model arrives with
            // its imports already supplied.
            var viewModel = ServiceLocator.Current.GetInstance<WeldAppearanceSequencesGepVm>();

            // The group must be set before the DataContext.
            viewModel.Group = group;

            // Assigning the DataContext last means the view's first binding pass sees a view model
            // whose group is already set.
            view.DataContext = viewModel;

            return view;
        }
    }
}
