/*
 * Builds the grouped editor for the valve dimension options listed in the export: a new view and
 * view model come from the service locator, the model receives the group and becomes the view's
 * data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
	[OptionGroupEditProviderExport("9", "Drawing.Dimensions.ValveLimit", "Drawing.Dimensions.ValveHY", "Drawing.Dimensions.ValveCP", "Drawing.Dimensions.ValveSC", "Drawing.Dimensions.ValveSW", "Drawing.Dimensions.ValveFL", "Drawing.Dimensions.ValveBW", "Drawing.Dimensions.ValvePL")]
	class ValvesAndInstrumentsGep : IOptionGroupEditProvider
	{
		public System.Windows.FrameworkElement GetViewInstance(IDisplayGroup group)
		{
			var fwe = ServiceLocator.Current.GetInstance<ValvesAndInstrumentsGepV>();
			ValvesAndInstrumentsGepVm vm = ServiceLocator.Current.GetInstance<ValvesAndInstrumentsGepVm>();
			// The group is set before the data context is assigned, so bindings find it already
			// present when they attach.
			vm.Group = group;
			fwe.DataContext = vm;
			return fwe;
		}
	}

	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class ValvesAndInstrumentsGepV : UserControl
	{
		public ValvesAndInstrumentsGepV()
		{
			// Loads the content declared in the XAML; without it the control has no children.
			InitializeComponent();
		}
	}
}
