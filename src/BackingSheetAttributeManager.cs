namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.Windows;

    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;

    using Microsoft.Practices.ServiceLocation;

    /// <summary>
    ///     Use this attribute to connect the new view of attribute to the display category name, in this case DrawingFrame.BackingSheetAttributes.
    /// </summary>
    [OptionEditProviderExport("DrawingFrame.BackingSheetAttributes")]
    public class BackingSheetAttributeManager : IOptionEditProvider
    {
        #region Public Methods and Operators

        /// <summary>
        /// The interface inplementation to populate the control for which the provider is used.
        /// </summary>
        /// <param name="propertyPath">
        /// The object representing the property for which your control will be used
        /// </param>
        /// <returns>
        /// The instance of your control
        /// </returns>
        public FrameworkElement GetViewInstance(IDisplayable propertyPath)
        {
            // use the Prism container to instantiate the view model and the view.
            var view = ServiceLocator.Current.GetInstance<BackingSheetAttributeManagerV>();
            var viewModel = ServiceLocator.Current.GetInstance<BackingSheetAttributeManagerVm>();
            // The cast throws InvalidCastException if the displayable item is not a
            // StyleCollectionNode; a null item passes through as null.
            viewModel.MappedAttributes = (StyleCollectionNode)propertyPath.DisplayableItem;
            // The data context is assigned last so the view's bindings first resolve against a
            // view model whose mapped attributes are already set.
            view.DataContext = viewModel;

            return view;
        }

        #endregion
    }
}
