/*
 * Registers the editor for group "179", which holds the feet-and-inches tolerance, inches and
 * imperial format options. It resolves a view and its view model from the service locator and
 * hands the view model the group.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [OptionGroupEditProviderExport("179", 
                                    new[] {"Drawing.Dimensions.FtInTolerance", 
                                    "Drawing.Dimensions.Inches", 
                                    "Drawing.Dimensions.ImperialFormat"})]
    public class ImperialDimsAndCoordsGep : IOptionGroupEditProvider
    {
        #region IOptionGroupEditProvider Members
        
        public FrameworkElement GetViewInstance(IDisplayGroup group)
        {
            var view = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<ImperialDimsAndCoordsGepV>();
            var viewModel = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<ImperialDimsAndCoordsGepVm>();
            // The group is given to the view model before the view binds to it through
            // DataContext.
            viewModel.Group = group;
            view.DataContext = viewModel;
            return view;
        }

        #endregion
    }
}
