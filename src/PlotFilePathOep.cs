/*
 * Builds the editor for a single option: a MEF-exported provider resolves a new view and view
 * model from the service locator, gives the model the option and binds it as the view's data
 * context. The view model only holds that option and raises change notification.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
	[OptionEditProviderExport("Drawing.Controls.PlotFilePath")]
	public class PlotFilePathOep : IOptionEditProvider
	{
		public FrameworkElement GetViewInstance(IDisplayable propertyPath)
		{
			var fwe = ServiceLocator.Current.GetInstance<PlotFilePathOepV>();
			PlotFilePathOepVm vm = ServiceLocator.Current.GetInstance<PlotFilePathOepVm>();
			// The cast throws InvalidCastException when the displayable passed in is not an
			// Option.
			vm.Option = (Option)propertyPath;
			fwe.DataContext = vm;
			return fwe;
		}
	}

	/// <summary>
	/// NonShared creation makes every GetInstance call return a new view model, so each editor view
	/// has its own option.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class PlotFilePathOepVm : BindableBase
	{
		#region [ Properties ]	
		private Option _option;
		public Option Option
		{
			get
			{
				return _option;
			}
			set
			{
				_option = value;
				OnPropertyChanged(() => Option);
			}
		}
		#endregion [ Properties ]
	}
}
