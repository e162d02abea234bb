using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrawingEditProvierRes = Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Properties.Resources;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    /// <summary>
    /// This is the view model which manages both the user interaction
    /// within the VM and the link between the VM and the class which
    /// provides the functionality
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class ValvesAndInstrumentsGepVm : BindableBase
    {
        /// <summary>
        /// The preview region associated with this VM
        /// </summary>
        private readonly IRegion _previewRegion;

        /// <summary>
        /// The valve style property
        /// </summary>
        private ValveWithName _selectedToEndItem;

        /// <summary>
        /// The valve style property
        /// </summary>
        private ValveWithName _selectedToCentreItem;

        /// <summary>
        /// The display group passed down to the VM from the
        /// provider
        /// </summary>
        private IDisplayGroup _group;

        /// <summary>
        /// The style property for valve limit.
        /// </summary>
        private readonly StyleProperty _valveLimitProperty;

        /// <summary>
        /// List of options to change valve limit.
        /// </summary>
        public ObservableCollection<IDisplayable> ValveLimitOptions { get; private set; }

        /// <summary>
        /// Property which is being provided by this options group
        /// </summary>
        public IDisplayGroup Group
        {
            get
            {
                return _group;
            }
            set
            {
                _group = value;

                // Update lsit of valve limit options to change.
                if (_group != null)
                {
                    // A new collection is built on each non-null assignment; assigning null keeps
                    // the previous options in place.
                    ValveLimitOptions = new ObservableCollection<IDisplayable>();

                    // The match ignores case, and every displayable with this Id is kept, so
                    // duplicates in the group appear more than once.
                    foreach (IDisplayable d in _group.Displayables.Where(x => x.Id.Equals("Drawing.Dimensions.ValveLimit", StringComparison.OrdinalIgnoreCase)))
                    {
                        ValveLimitOptions.Add(d);
                    }
                }
            }
        }

        /// <summary>
        /// IStyleModel instance that is being passed from the view model
        /// </summary>
        public IStyleModel Style { get; set; }

        /// <summary>
        /// Style property for units used in the drawing.
        /// </summary>
        private StyleProperty DrawingUnitsProperty { get; set; }

        /// <summary>
        /// ICommand that handles changing to hash marks notation from centre line notation
        /// </summary>
        public ICommand EndToCentreCommand { get; private set; }

        /// <summary>
        /// Retrieves the FrameworkElement (if there is one) from the preview region
        /// </summary>
        public FrameworkElement PreviewView
        {
            get
            {
                // Returns null when there is no region, no active view, or the first active view
                // is not a FrameworkElement.
                return (_previewRegion == null) ? null : _previewRegion.ActiveViews.FirstOrDefault() as FrameworkElement;
            }
        }

        /// <summary>
        /// Move the selected valve from the to-end list to the to-centre list.
        /// </summary>
        private void DoEndToCentre()
        {

            // Precondition: a to-end item must be selected, because the command has no can-execute
            // check. Setting the value to true moves the valve, since both lists are rebuilt from
            // Property.Value.
            SelectedToEndItem.Property.Value = true;

            // The list getters return fresh collections and nothing else observes the style value,
            // so these four notifications are what make the view re-read the moved valve.
            OnPropertyChanged(() => ToEndList);
            OnPropertyChanged(() => ToCentreList);
            OnPropertyChanged(() => HasToEndItems);
            OnPropertyChanged(() => HasToCentreItems);


        }

        /// <summary>
        /// ICommand that handles changing to centre line notation from hash marks notation
        /// </summary>
        public ICommand CentreToEndCommand { get; private set; }

        /// <summary>
        /// Move the selected valve from the to-centre list to the to-end list.
        /// </summary>
        private void DoCentreToEnd()
        {
            // Precondition: a to-centre item must be selected. False puts the valve back in the
            // to-end list.
            SelectedToCentreItem.Property.Value = false;

            OnPropertyChanged(() => ToEndList);
            OnPropertyChanged(() => ToCentreList);
            OnPropertyChanged(() => HasToEndItems);
            OnPropertyChanged(() => HasToCentreItems);
        }

        /// <summary>
        /// Selected valve in the to-end list.
        /// </summary>
        public ValveWithName SelectedToEndItem
        {
            get
            {
                return _selectedToEndItem;
            }
            set
            {
                // This is a reference comparison, and only the derived HasSelectedToEndItem is
                // announced when it changes.
                if (_selectedToEndItem != value)
                {
                    _selectedToEndItem = value;
                    OnPropertyChanged(() => HasSelectedToEndItem);
                }
            }
        }

        /// <summary>
        /// Selected valve in the to-centre list.
        /// </summary>
        public ValveWithName SelectedToCentreItem
        {
            get
            {
                return _selectedToCentreItem;
            }
            set
            {
                if (_selectedToCentreItem != value)
                {
                    _selectedToCentreItem = value;
                    OnPropertyChanged(() => HasSelectedToCentreItem);
                }
            }
        }

        /// <summary>
        /// Collection of valves
        /// </summary>
        private readonly System.Collections.Generic.List<ValveWithName> _valves = new System.Collections.Generic.List<ValveWithName>();

        /// <summary>
        /// Initialize whichever parts of the view model can be (which may
        /// be minimal at this stage)
        /// </summary>
        /// <param name="regionManager">The regionManager which is passed in</param>
        [ImportingConstructor]
        public ValvesAndInstrumentsGepVm(IRegionManager regionManager)
        {
            // With no region manager, the preview is null and PreviewView returns null. Otherwise
            // a region named "Preview" is expected.
            _previewRegion = regionManager == null
                ? null
                : regionManager.Regions["Preview"];

            // The style is captured once here, so this instance keeps working on whichever style
            // was current when it was created. Each import gets its own instance and its own
            // subscription.
            ICurrentStyleService styleManager = ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            Style = styleManager.Current;

            _valveLimitProperty = Style.GetStyleProperty("Drawing.Dimensions.ValveLimit");
            // Changes to the style value are relayed as a ValveLimit change so bindings refresh.
            _valveLimitProperty.PropertyChanged += ValveLimitProperty_PropertyChanged;

            // No can-execute delegate is given, so both commands always report that they can
            // execute.
            EndToCentreCommand = new DelegateCommand(DoEndToCentre);
            CentreToEndCommand = new DelegateCommand(DoCentreToEnd);

            // This feeds BoreUnits, which reads the value on every get.
            DrawingUnitsProperty = Style.GetStyleProperty("Drawing.Controls.Units");

            // Add valve names
            _valves.Add(new ValveWithName(Style.GetStyleProperty("Drawing.Dimensions.ValveHY"), DrawingEditProvierRes.Valve_Name_Hygenic));
            // The order of additions is the display order in both ToEndList and ToCentreList,
            // because both filter _valves in sequence.
            _valves.Add(new ValveWithName(Style.GetStyleProperty("Drawing.Dimensions.ValveCP"), DrawingEditProvierRes.Valve_Name_Compression));

            _valves.Add(new ValveWithName(Style.GetStyleProperty("Drawing.Dimensions.ValveSC"), DrawingEditProvierRes.Valve_Name_Screwed));
            _valves.Add(new ValveWithName(Style.GetStyleProperty("Drawing.Dimensions.ValveSW"), DrawingEditProvierRes.Valve_Name_SocketWeld));

            _valves.Add(new ValveWithName(Style.GetStyleProperty("Drawing.Dimensions.ValveFL"), DrawingEditProvierRes.Valve_Name_Flanged));
            _valves.Add(new ValveWithName(Style.GetStyleProperty("Drawing.Dimensions.ValveBW"), DrawingEditProvierRes.Valve_Name_ButtWeld));


            _valves.Add(new ValveWithName(Style.GetStyleProperty("Drawing.Dimensions.ValvePL"), DrawingEditProvierRes.Valve_Name_PlainEnd));


        }

        /// <summary>
        /// Refresh ValveLimit property.
        /// </summary>
        private void ValveLimitProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => ValveLimit);
        }

        /// <summary>
        /// Returns true if there is a selected valve in the to-centre list.
        /// </summary>
        public bool HasSelectedToCentreItem
        {
            get
            {
                return !(SelectedToCentreItem == null);
            }
        }

        /// <summary>
        /// Returns true if there is a selected valve in the to-end list.
        /// </summary>
        public bool HasSelectedToEndItem
        {
            get
            {
                return !(SelectedToEndItem == null);
            }
        }

        /// <summary>
        /// Collection of valves which are not sharing centre lines with the pipe
        /// </summary>
        public ObservableCollection<ValveWithName> ToEndList
        {
            get
            {
                ObservableCollection<ValveWithName> col = new ObservableCollection<ValveWithName>();

                foreach (ValveWithName v in _valves)
                {
                    // Each valve property must hold a boolean. A null or non-boolean value makes
                    // the cast throw. False means to-end and true means to-centre.
                    if (!(bool)v.Property.Value)
                    {
                        col.Add(v);
                    }
                }

                return col;
            }
        }

        /// <summary>
        /// Collection of valves which are sharing centre lines with the pipe
        /// </summary>
        public ObservableCollection<ValveWithName> ToCentreList
        {
            get
            {
                ObservableCollection<ValveWithName> col = new ObservableCollection<ValveWithName>();

                foreach (ValveWithName v in _valves)
                {
                    if ((bool)v.Property.Value)
                    {
                        col.Add(v);
                    }
                }

                return col;
            }
        }

        /// <summary>
        /// Indicates whether there are any valves in the to-end list
        /// </summary>
        public bool HasToEndItems
        {
            get
            {
                // Each call rebuilds the whole list just to count it.
                return ToEndList.Count > 0;
            }
        }

        /// <summary>
        /// Indicates whether there are any valves in the to-centre list
        /// </summary>
        public bool HasToCentreItems
        {
            get
            {
                return ToCentreList.Count > 0;
            }
        }

        public string ValveLimit
        {
            get
            {
                // The value must be non-null, or ToString throws.
                return _valveLimitProperty.Value.ToString();
            }
        }

        public System.Windows.Media.Drawing ToEndImage
        {
            get
            {
                // The butt-weld property's descriptor supplies the image for every valve.
                // FalseImage is the to-end form.
                return ((BooleanStylePropertyDescriptor)Style.GetStyleProperty("Drawing.Dimensions.ValveBW").Descriptor).FalseImage;
            }
        }
        public System.Windows.Media.Drawing ToCentreImage
        {
            get
            {
                // TrueImage is the to-centre form, taken from the same descriptor as ToEndImage.
                return ((BooleanStylePropertyDescriptor)Style.GetStyleProperty("Drawing.Dimensions.ValveBW").Descriptor).TrueImage;
            }
        }

        public string BoreUnits
        {
            get
            {
                string value = DrawingUnitsProperty.Value.ToString();

                // Only the text after the first '/' is tested. For example, "X / MM" gives "mm".
                // With no '/', IndexOf returns -1, so the whole string is tested. Anything not
                // starting with "MM" gives "in".
                if (value.Substring(value.IndexOf('/') + 1).Trim().StartsWith("MM", StringComparison.OrdinalIgnoreCase))
                {
                    return "mm";
                }

                return "in";
            }
        }

        /// <summary>
        /// Valve with name
        /// </summary>
        public class ValveWithName
        {
            /// <summary>
            /// constructor
            /// </summary>
            public ValveWithName(StyleProperty property, string name)
            {
                Property = property;
                Name = name;
            }

            /// <summary>
            /// Property
            /// </summary>
            public StyleProperty Property { get; private set; }

            /// <summary>
            /// Name
            /// </summary>
            public string Name { get; private set; }

            public override string ToString()
            {
                // Lists that show this object without a template display the name.
                return Name;
            }
        }
    }
}
