/*
 * Edits group "3", which holds three dimension stand-out options, through a view model that splits
 * the group into one collection per option. It also exposes the text size as display text and a
 * UseTextSize switch. The view model takes the current style once, at construction, and keeps its
 * text size and stand-out properties. It refreshes TextSize when the units service changes the
 * display format. UseTextSize is true when both the composite and the overall stand-out are 0.0
 * and the user has not switched it off. Switching it on writes 0.0 to both values.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.Prism.Mvvm;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    /// <summary>
    /// The three option ids here are the same ones the view model's Group setter filters on.
    /// </summary>
    [OptionGroupEditProviderExport("3", 
        new[] {"Drawing.Dimensions.StandOutComposite", "Drawing.Dimensions.StandOutOverall", "Drawing.Dimensions.StandOutDimension" },
        new[] {"Use_Text_Size"}
    )]
    class DrawingDimensionsStandoutGep : IOptionGroupEditProvider
    {
        #region IOptionGroupEditProvider Members
        
        public FrameworkElement GetViewInstance(IDisplayGroup group)
        {
            var view = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<DrawingDimensionsStandoutGepV>();
            var viewModel = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<DrawingDimensionsStandoutGepVm>();
            // Group is assigned before DataContext because the option collections are replaced
            // without raising any change notification.
            viewModel.Group = group;
            view.DataContext = viewModel;
            return view;
        }

        #endregion
    }

    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class DrawingDimensionsStandoutGepVm : BindableBase
    {
        private IDisplayGroup _group;
        public ObservableCollection<IDisplayable> CompositeOptions
        {
            get;
            private set;
        }

        public ObservableCollection<IDisplayable> OverallOptions
        {
            get;
            private set;
        }

        public ObservableCollection<IDisplayable> VerticalOptions
        {
            get;
            private set;
        }

        public IStyleModel Style { get; internal set; }

        /// <summary>
        /// The off state cannot be stored in the style, since 0.0 in both values means "on". This
        /// flag lets UseTextSize read false even while both values are still 0.0.
        /// </summary>
        bool _forceUseTextSizeFalse = false;

        public StyleProperty UserTextSizeProperty { get; private set; }
        public StyleProperty TextSizeProperty { get; private set; }

        private StyleProperty StandOutComposite { get; set; }
        private StyleProperty StandOutOverall { get; set; }

        private readonly IUnitsService _unitsService;

        [ImportingConstructor]
        public DrawingDimensionsStandoutGepVm(IUnitsService unitsService)
        {
            ICurrentStyleService currentStyleService =
                Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            // The style is read only here: a later swap of the current style is not followed, and
            // a null current style makes the next line throw.
            Style = currentStyleService.Current;
            UserTextSizeProperty = Style.GetStyleProperty("Drawing.Format.UserTextSize");
            TextSizeProperty = Style.GetStyleProperty("Drawing.Format.TextSize");
            StandOutComposite = Style.GetStyleProperty("Drawing.Dimensions.StandOutComposite");
            StandOutOverall = Style.GetStyleProperty("Drawing.Dimensions.StandOutOverall");

            this._unitsService = unitsService;

            this._unitsService.DisplayFormatChanged += _unitsService_DisplayFormatChanged;
        }
        
        public IDisplayGroup Group
        {
            get { return _group; }
            set
            {
                _group = value;
                if (_group != null)
                {
                    // The id matching ignores case, and each collection holds every matching
                    // displayable, not just the first.
                    CompositeOptions = new ObservableCollection<IDisplayable>(_group.Displayables.Where(x => x.Id.Equals("Drawing.Dimensions.StandOutComposite", StringComparison.OrdinalIgnoreCase)));
                    OverallOptions = new ObservableCollection<IDisplayable>(_group.Displayables.Where(x => x.Id.Equals("Drawing.Dimensions.StandOutOverall", StringComparison.OrdinalIgnoreCase)));
                    VerticalOptions = new ObservableCollection<IDisplayable>(_group.Displayables.Where(x => x.Id.Equals("Drawing.Dimensions.StandOutDimension", StringComparison.OrdinalIgnoreCase)));
                }

            }
        }

        public string TextSize
        {
            get
            {
                // A TextSize setting of "User", in any case, shows the user size converted to
                // display units; any other setting is shown as its own text.
                if (TextSizeProperty.Value.ToString().Equals("User", StringComparison.OrdinalIgnoreCase))
                {
                    string unitsType = UserTextSizeProperty.Descriptor.UnitsType;
                    string units = _unitsService.GetUnits(unitsType);

                    // For example, a converted size of 3.14159 with units "mm" gives "3.14 mm";
                    // with empty units it gives just "3.14".
                    return Math.Round(_unitsService.ConvertToDisplayUnits((double)UserTextSizeProperty.Value, unitsType), 2) +
                           (string.IsNullOrEmpty(units) ? "" : " " + units);
                }
                else
                    return TextSizeProperty.Value.ToString();
            }
        }

        public bool UseTextSize
        {
            get
            {
            // 0.0 = use text size
                return ! _forceUseTextSizeFalse && ((double)StandOutComposite.Value == 0.0) && ((double)StandOutOverall.Value == 0.0);
            }
            set
            {
                // Setting the current value again does nothing, so no stand-out values are
                // overwritten and no notification is raised.
                if (this.UseTextSize != value)
                {
                    if (value == true)
                    {
                        // Writing 0.0 to both values is what makes the getter read true once the
                        // flag is cleared.
                        StandOutComposite.Value = 0.0;
                        StandOutOverall.Value = 0.0;
                        _forceUseTextSizeFalse = false;
                    }
                    else
                    {
                        // Turning it off leaves the stand-out values at 0.0; only the flag
                        // changes. If a value is already non-zero, the getter is false already and
                        // this branch is not reached.
                        _forceUseTextSizeFalse = true;
                    }
                    OnPropertyChanged(() => UseTextSize);
                }
            }
        }

        void _unitsService_DisplayFormatChanged(object sender, EventArgs e)
        {
            // Only TextSize depends on the display format, so it is the only property refreshed.
            OnPropertyChanged(() => TextSize);
        }
    }
}
