/*
 * Edit provider, exported with a numeric key, that claims display groups "180" and "181" and the
 * two metres options for coordinates and dimensions. For a claimed group it resolves a fresh view
 * and view model from the service locator, hands the group to the view model, and sets the view
 * model as the view's DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [GenericOptionGroupEditProviderExport(31767)]
    public class MetricDimsAndCoordsGep : IGenericOptionGroupEditProvider
    {
        public bool Supports(IDisplayGroup group)
        {
            return group.Identifier == "181" || group.Identifier == "180";
        }

        public SharedComponents.Search.ISearchData GetSearchData(IDisplayGroup group)
        {
            return new SharedComponents.Search.SimpleSearchData(group, true, true);
        }

        public FrameworkElement GetViewInstance(IDisplayGroup group)
        {
            FrameworkElement view = ServiceLocator.Current.GetInstance<MetricDimsAndCoordsGepV>();
            MetricDimsAndCoordsGepVm viewModel = ServiceLocator.Current.GetInstance<MetricDimsAndCoordsGepVm>();

            // Group is set before DataContext, so bindings that read Sample find the view model's
            // Property already taken from the group.
            viewModel.Group = group;
            view.DataContext = viewModel;

            return view;
        }

        public bool Supports(IDisplayable option)
        {
            return option.Id == "Drawing.Dimensions.MetresCoordinates" || option.Id == "Drawing.Dimensions.MetresDimensions";
        }
    }
}
