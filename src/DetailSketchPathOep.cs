/*
 * Provides the editor for the "Supplementary.DetailSketches.Path" option: a view with a view model
 * that tells the view which browse dialog to open. The view model subscribes to the current style
 * service when it is built and attaches itself to whichever style is current. Each time the
 * current style is swapped, it moves its handler to the new style. It raises a change for
 * BrowseDialogType when the style is swapped or when the style's
 * "Supplementary.DetailSketches.FileFormat" property changes. BrowseDialogType is "OpenFile" only
 * when that format is exactly "CEL", and "Folder" otherwise.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [OptionEditProviderExport("Supplementary.DetailSketches.Path")]
    public class DetailSketchPathOep : IOptionEditProvider
    {
        #region IOptionEditProvider Members

        public FrameworkElement GetViewInstance(IDisplayable propertyPath)
        {
            FrameworkElement view = ServiceLocator.Current.GetInstance<DetailSketchPathOepV>();
            var viewModel = ServiceLocator.Current.GetInstance<DetailSketchPathOepVm>();
            // The cast throws InvalidCastException if the displayable passed in is not an Option.
            viewModel.Option = (Option)propertyPath;

            view.DataContext = viewModel;
            return view;
        }

        #endregion
    }

    /// <summary>
    /// NonShared gives each resolved view model its own instance, so each one holds its own style
    /// subscriptions.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public class DetailSketchPathOepVm : BindableBase 
    {
        private Option _option;

        /// <summary>
        /// This is the style whose StylePropertyChanged this instance is attached to. It is kept so
        /// the handler can be removed from the same object once another style becomes current.
        /// </summary>
        private IStyleModel _monitoredStyleModel;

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

        public string BrowseDialogType
        {
            get
            {
                // With no current style there is no format to check, so the view falls back to a
                // folder picker.
                if (_monitoredStyleModel == null)
                {
                    return "Folder";
                }
                var fileFormatProperty = _monitoredStyleModel.GetStyleProperty("Supplementary.DetailSketches.FileFormat");
                string fileFormat = (string)fileFormatProperty.Value;
                // The comparison is ordinal and case-sensitive: "CEL" gives "OpenFile", while
                // "cel", null or any other format gives "Folder".
                if (fileFormat == "CEL")
                    return "OpenFile";
                else return "Folder";
            }
        }

        public DetailSketchPathOepVm()
        {
            ICurrentStyleService styleService =
                ServiceLocator.Current
                .GetInstance<ICurrentStyleService>();
            styleService.PropertyChanged += OnStyleServicePropertyChanged;
            // The handler is subscribed first so later style swaps reach this instance; this call
            // attaches to the style that is already current.
            HandleStyleChangeEvent(styleService);
        }

        private void OnStyleServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var styleService = (ICurrentStyleService)sender;
            // The name comes from the expression, so it follows a rename of Current rather than a
            // string literal.
            string name = PropertySupport.ExtractPropertyName(() => styleService.Current);
            if (e.PropertyName == name)
            {
                HandleStyleChangeEvent(styleService);
                // The new style may hold a different file format, so the dialog type is
                // re-evaluated after re-attaching.
                OnPropertyChanged(() => BrowseDialogType);

            }
        }

        private void HandleStyleChangeEvent(ICurrentStyleService styleService)
        {
            // Detaching from the old style first stops a replaced style's format changes from
            // still driving this view model.
            if (_monitoredStyleModel != null)
            {
                _monitoredStyleModel.StylePropertyChanged -= Current_StylePropertyChanged;
                _monitoredStyleModel = null;
            }
            if (styleService.Current != null)
            {
                _monitoredStyleModel = styleService.Current;
                styleService.Current.StylePropertyChanged += Current_StylePropertyChanged;
            }
        }
        
        private void Current_StylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Supplementary.DetailSketches.FileFormat")
            {
                OnPropertyChanged(() => BrowseDialogType);
            }
        }
    }
}
