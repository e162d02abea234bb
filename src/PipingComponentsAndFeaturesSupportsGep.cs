/*
 * Edit provider registered for group "11" together with the five support-dimension option ids in
 * its export attribute. It builds the supports editor by resolving a new view and view model,
 * giving the view model the group so it can filter the support options, and binding the view to
 * it.
 */
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [OptionGroupEditProviderExport(
        "11",
        "Drawing.Dimensions.SuppDimToCentre",
        "Drawing.Dimensions.SuppStandOut",
        "Drawing.Dimensions.SuppOptions",
        "Drawing.Dimensions.SuppDimAsDim",
        "Drawing.Dimensions.SuppFormat"
        )]
    class PipingComponentsAndFeaturesSupportsGep : IOptionGroupEditProvider
    {
        public FrameworkElement GetViewInstance(IDisplayGroup group)
        {
            FrameworkElement view = ServiceLocator.Current.GetInstance<PipingComponentsAndFeaturesSupportsGepV>();
            PipingComponentsAndFeaturesSupportsGepVm viewModel = ServiceLocator.Current.GetInstance<PipingComponentsAndFeaturesSupportsGepVm>();

            // Group must be assigned before DataContext, because SupportOptions raises no change
            // notification and would otherwise be missed by the first binding.
            viewModel.Group = group;
            view.DataContext = viewModel;

            return view;
        }
    }
}
