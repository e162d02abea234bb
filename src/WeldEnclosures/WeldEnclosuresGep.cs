/*
 * Builds the editing screen for one group of weld drawing options. GetViewInstance fetches a view
 * and a view model from the global service locator, gives the view model the display group to
 * edit, and makes it the view's data context. The class attribute ties this provider to an
 * identifier string and to the Drawing.Welds setting keys it covers.
 */
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Microsoft.Practices.ServiceLocation;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
  // The attribute pairs this provider with an identifier string and lists each Drawing.Welds key
  // it covers. A key left out of this list is not tied to this provider by this declaration.
  [OptionGroupEditProviderExport("184",
      "Drawing.Welds.ErectPrefix",
      "Drawing.Welds.ErectSupportPrefix",
      "Drawing.Welds.ErectSupportWeldEnclosureLS",
      "Drawing.Welds.ErectSupportWeldEnclosure",
      "Drawing.Welds.ErectSupportWeldStartNo",
      "Drawing.Welds.ErectSuppWeldEnclSize",
      "Drawing.Welds.ErectWeldEnclSize",
      "Drawing.Welds.ErectWeldEnclosureLS",
      "Drawing.Welds.ErectWeldEnclosure",
      "Drawing.Welds.ErectWeldStartNo",
      "Drawing.Welds.FabPrefix",
      "Drawing.Welds.FabSupportPrefix",
      "Drawing.Welds.FabSupportWeldEnclosure",
      "Drawing.Welds.FabSupportWeldEnclosureLS",
      "Drawing.Welds.FabSupportWeldStartNo",
      "Drawing.Welds.FabSuppWeldEnclSize",
      "Drawing.Welds.FabWeldEnclSize",
      "Drawing.Welds.FabWeldEnclosureLS",
      "Drawing.Welds.FabWeldEnclosure",
      "Drawing.Welds.FabWeldStartNo",
      "Drawing.Welds.GeneralPrefix",
      "Drawing.Welds.GeneralWeldStartNo",
      "Drawing.Welds.OffShorePrefix",
      "Drawing.Welds.OffShoreSupportPrefix",
      "Drawing.Welds.OffshoreSupportWeldEnclosure",
      "Drawing.Welds.OffshoreSupportWeldEnclosureLS",
      "Drawing.Welds.OffShoreSupportWeldStartNo",
      "Drawing.Welds.OffshoreSuppWeldEnclSize",
      "Drawing.Welds.OffshoreWeldEnclSize",
      "Drawing.Welds.OffshoreWeldEnclosureLS",
      "Drawing.Welds.OffshoreWeldEnclosure",
      "Drawing.Welds.OffShoreWeldStartNo",
      "Drawing.Welds.ShowErectSupportWeldNos",
      "Drawing.Welds.ShowErectSupportWeldPrefix",
      "Drawing.Welds.ShowErectWeldPrefix",
      "Drawing.Welds.ShowErectWeldNos",
      "Drawing.Welds.ShowFabSupportWeldPrefix",
      "Drawing.Welds.ShowFabSupportWeldNos",
      "Drawing.Welds.ShowFabWeldPrefix",
      "Drawing.Welds.ShowFabWeldNos",
      "Drawing.Welds.ShowOffshoreSupportWeldNos",
      "Drawing.Welds.ShowOffshoreSupportWeldPrefix",
      "Drawing.Welds.ShowOffshoreWeldPrefix",
      "Drawing.Welds.ShowOffshoreWeldNos",
      "Drawing.Welds.WeldEnclosures")]
  internal class WeldEnclosuresGep : IOptionGroupEditProvider
  {
    // Builds the view for the given display group. Each call asks the locator again for both the
    // view and the view model.
    public FrameworkElement GetViewInstance(IDisplayGroup group)
    {
      var view = ServiceLocator.Current.GetInstance<WeldEnclosuresGepV>();
      var viewModel = ServiceLocator.Current.GetInstance<WeldEnclosuresGepVm>();
      // Group is set before the view model becomes the DataContext, so bindings that evaluate when
      // the context is set already find the group in place.
      viewModel.Group = group;
      view.DataContext = viewModel;
      return view;
    }
  }
}
