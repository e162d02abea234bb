/*
 * Backs one weld-enclosure entry by reading and writing weld-enclosure settings in the current
 * style model for any mix of six CategoryTypeEnum flags: pipe and support, across erection,
 * fabrication and offshore. Instances come only from Get, which runs the private constructor with
 * style writing switched off, fills style, type, extended enclosure and size from the style model,
 * and leaves the flag set empty. Once a caller sets IsUpdateStyleEnabled, every change to the
 * flags, the enclosure type or the simple size runs UpdateStyle. UpdateStyle either writes
 * per-category type and size properties, or rebuilds the WeldEnclosures collection members for
 * each pipe category from the extended enclosure's segments. Six show-weld-number style properties
 * drive the Is...Shown getters, and their change events are relayed as property-change
 * notifications alongside tri-state aggregates that group the flags.
 */
namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.ServiceLocation;
    using Models;
    using Properties;
    using SharedComponents;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Presents the collection node for a set of welds that apply to a specified
    /// category.
    /// </summary>
    internal class WeldEnclosuresControlVm : BindableBase, IEquatable<WeldEnclosuresControlVm>
    {
        private EnclosureType _enclosureType;
        private EnclosureStyle _enclosureStyle;
        private ExtendedEnclosure _extendedEnclosure;
        private string _simpleEnclosureSize;
        /// <summary>
        /// Holds the CategoryTypeEnum flag set and starts at the enum's default value, because Get
        /// never assigns it; all AppliesTo... properties read and write through this field via
        /// AppliesTo.
        /// </summary>
        private CategoryTypeEnum _appliesTo;
        /// <summary>
        /// Shared by every instance and filled once by the first constructor call; the four special
        /// styles all map to the same SpecialEnclosureTypes list, while Extended maps to
        /// NonSpecialEnclosureTypes.
        /// </summary>
        private static Dictionary<EnclosureStyleEnum, List<EnclosureType>> _enclosureTypesByStyle;
        /// <summary>
        /// The six show-weld-number properties; besides feeding the Is...Shown getters, their
        /// PropertyChanged events are hooked in the constructor so dependent bindings refresh when
        /// the style value flips.
        /// </summary>
        private readonly StyleProperty _showErectWeldNosProperty;
        private readonly StyleProperty _showErectSupportWeldNosProperty;
        private readonly StyleProperty _showFabWeldNosProperty;
        private readonly StyleProperty _showFabSupportWeldNosProperty;
        private readonly StyleProperty _showOffshoreWeldNosProperty;
        private readonly StyleProperty _showOffshoreSupportWeldNosProperty;
        /// <summary>
        /// Enclosure-type properties, one per single category flag; UpdateStyle writes them in the
        /// simple case and UpdateStyleWithExtendedEnclosure writes fallback values into them.
        /// </summary>
        private readonly StyleProperty _erectWeldEnclosure;
        private readonly StyleProperty _erectSupportWeldEnclosure;
        private readonly StyleProperty _fabWeldEnclosure;
        private readonly StyleProperty _fabSupportWeldEnclosure;
        private readonly StyleProperty _offshoreWeldEnclosure;
        private readonly StyleProperty _offshoreSupportWeldEnclosure;
        /// <summary>
        /// Enclosure-size properties, paired one to one with the type properties above and written
        /// in the same places.
        /// </summary>
        private readonly StyleProperty _erectWeldEnclSize;
        private readonly StyleProperty _erectSuppWeldEnclSize;
        private readonly StyleProperty _fabWeldEnclSize;
        private readonly StyleProperty _fabSuppWeldEnclSize;
        private readonly StyleProperty _offshoreWeldEnclSize;
        private readonly StyleProperty _offshoreSuppWeldEnclSize;
        /// <summary>
        /// Collection node whose members hold the extended-enclosure rows; each row carries a
        /// Category value that DeleteExtendedCollectionMembers matches on.
        /// </summary>
        private readonly StyleCollectionNode _weldEnclosuresCollectionNode;

        #region Constructors

        /// <summary>
        /// Private so that Get is the only way to build an instance and the values it loads are
        /// always applied with style writing off.
        /// </summary>
        private WeldEnclosuresControlVm()
        {
            // Keeps the setters that Get calls from writing back into the style while the instance
            // is being loaded; UpdateStyle returns at once while this is false.
            IsUpdateStyleEnabled = false;

            // Pre-load information about styles.
            Style = ServiceLocator.Current.GetInstance<ICurrentStyleService>().Current;
            // Lazy one-time fill of the static map; later instances reuse the lists, and
            // EnclosureTypes indexes it by EnclosureStyle.Style, so every style value used there
            // must be one of these six keys.
            if (_enclosureTypesByStyle == null)
            {
                _enclosureTypesByStyle = new Dictionary<EnclosureStyleEnum, List<EnclosureType>>();
                _enclosureTypesByStyle.Add(EnclosureStyleEnum.Simple, EnclosureType.SimpleEnclosureTypes);
                _enclosureTypesByStyle.Add(EnclosureStyleEnum.Special1Top1Bottom, EnclosureType.SpecialEnclosureTypes);
                _enclosureTypesByStyle.Add(EnclosureStyleEnum.Special2Top1Bottom, EnclosureType.SpecialEnclosureTypes);
                _enclosureTypesByStyle.Add(EnclosureStyleEnum.Special1Top2Bottom, EnclosureType.SpecialEnclosureTypes);
                _enclosureTypesByStyle.Add(EnclosureStyleEnum.Special2Top2Bottom, EnclosureType.SpecialEnclosureTypes);
                _enclosureTypesByStyle.Add(EnclosureStyleEnum.Extended, EnclosureType.NonSpecialEnclosureTypes);
            }

            // Every instance takes its size choices from the erection-pipe size descriptor, so the
            // same list serves all categories; the descriptor is cast with `as`, so it must be a
            // StringStylePropertyDescriptor for ValidValues to be reached.
            ValidEnclosureSizes = new ObservableCollection<ValidValue>((this.Style.GetStyleProperty(_enclosureSizePropertyNames[CategoryTypeEnum.ErectionPipe]).Descriptor as StringStylePropertyDescriptor).ValidValues);

            // The direct cast means this style node must be a StyleCollectionNode, or construction
            // fails.
            _weldEnclosuresCollectionNode = (StyleCollectionNode)this.Style.GetStyleNode("Drawing.Welds.WeldEnclosures");
            // The field initializer for _validExtendedWidths has already run before this body, so
            // the collection exists; "Auto" is always the first choice.
            _validExtendedWidths.Add("Auto");
            // Bounds come from the Width member descriptor and are re-read on each pass; for
            // example bounds of 0 and 3 would give "Auto", "1", "2", "3".
            for (int cnt = (int)((IntStylePropertyDescriptor)_weldEnclosuresCollectionNode.GetMemberPropertyDescriptor("Width")).LowerBound; cnt <= (int)((IntStylePropertyDescriptor)_weldEnclosuresCollectionNode.GetMemberPropertyDescriptor("Width")).UpperBound; cnt++)
            {
                // Zero and negative widths are skipped so only positive numbers follow "Auto".
                if (cnt > 0)
                    _validExtendedWidths.Add(cnt.ToString());
            }

            // Each show property gets four handlers that announce its own Is...Shown flag, its
            // category aggregate, its pipe or support aggregate, and IsAnythingShown, since those
            // getters all read this property's value.
            _showErectWeldNosProperty = this.Style.GetStyleProperty("Drawing.Welds.ShowErectWeldNos");
            _showErectWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsErectionPipeShown);
            };
            _showErectWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsErectionShown);
            };
            _showErectWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsPipeShown);
            };
            _showErectWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsAnythingShown);
            };
            // Same relay for the erection-support show property, feeding IsErectionSupportShown,
            // IsErectionShown, IsSupportShown and IsAnythingShown.
            _showErectSupportWeldNosProperty = this.Style.GetStyleProperty("Drawing.Welds.ShowErectSupportWeldNos");
            _showErectSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsErectionSupportShown);
            };
            _showErectSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsErectionShown);
            };
            _showErectSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsSupportShown);
            };
            _showErectSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsAnythingShown);
            };
            // Same relay for the fabrication-pipe show property, feeding IsFabricationPipeShown,
            // IsFabricationShown, IsPipeShown and IsAnythingShown.
            _showFabWeldNosProperty = this.Style.GetStyleProperty("Drawing.Welds.ShowFabWeldNos");
            _showFabWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsFabricationPipeShown);
            };
            _showFabWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsFabricationShown);
            };
            _showFabWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsPipeShown);
            };
            _showFabWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsAnythingShown);
            };
            // Same relay for the fabrication-support show property, feeding the fabrication and
            // support aggregates.
            _showFabSupportWeldNosProperty = this.Style.GetStyleProperty("Drawing.Welds.ShowFabSupportWeldNos");
            _showFabSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsFabricationSupportShown);
            };
            _showFabSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsFabricationShown);
            };
            _showFabSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsSupportShown);
            };
            _showFabSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsAnythingShown);
            };
            // Same relay for the offshore-pipe show property, feeding the offshore and pipe
            // aggregates.
            _showOffshoreWeldNosProperty = this.Style.GetStyleProperty("Drawing.Welds.ShowOffshoreWeldNos");
            _showOffshoreWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsOffshorePipeShown);
            };
            _showOffshoreWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsOffshoreShown);
            };
            _showOffshoreWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsPipeShown);
            };
            _showOffshoreWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsAnythingShown);
            };
            // Same relay for the offshore-support show property, feeding the offshore and support
            // aggregates.
            _showOffshoreSupportWeldNosProperty = this.Style.GetStyleProperty("Drawing.Welds.ShowOffshoreSupportWeldNos");
            _showOffshoreSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsOffshoreSupportShown);
            };
            _showOffshoreSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsOffshoreShown);
            };
            _showOffshoreSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsSupportShown);
            };
            _showOffshoreSupportWeldNosProperty.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs a)
            {
                OnPropertyChanged(() => IsAnythingShown);
            };

            // Looked up through the same name map that Get uses, so the fields and Get always
            // address identical style properties.
            _erectWeldEnclosure = Style.GetStyleProperty(_enclosureTypePropertyNames[CategoryTypeEnum.ErectionPipe]);
            _erectSupportWeldEnclosure = Style.GetStyleProperty(_enclosureTypePropertyNames[CategoryTypeEnum.ErectionSupport]);
            _fabWeldEnclosure = Style.GetStyleProperty(_enclosureTypePropertyNames[CategoryTypeEnum.FabricationPipe]);
            _fabSupportWeldEnclosure = Style.GetStyleProperty(_enclosureTypePropertyNames[CategoryTypeEnum.FabricationSupport]);
            _offshoreWeldEnclosure = Style.GetStyleProperty(_enclosureTypePropertyNames[CategoryTypeEnum.OffshorePipe]);
            _offshoreSupportWeldEnclosure = Style.GetStyleProperty(_enclosureTypePropertyNames[CategoryTypeEnum.OffshoreSupport]);

            // Size properties come from the companion name map, keyed the same way as the type
            // properties.
            _erectWeldEnclSize = Style.GetStyleProperty(_enclosureSizePropertyNames[CategoryTypeEnum.ErectionPipe]);
            _erectSuppWeldEnclSize = Style.GetStyleProperty(_enclosureSizePropertyNames[CategoryTypeEnum.ErectionSupport]);
            _fabWeldEnclSize = Style.GetStyleProperty(_enclosureSizePropertyNames[CategoryTypeEnum.FabricationPipe]);
            _fabSuppWeldEnclSize = Style.GetStyleProperty(_enclosureSizePropertyNames[CategoryTypeEnum.FabricationSupport]);
            _offshoreWeldEnclSize = Style.GetStyleProperty(_enclosureSizePropertyNames[CategoryTypeEnum.OffshorePipe]);
            _offshoreSuppWeldEnclSize = Style.GetStyleProperty(_enclosureSizePropertyNames[CategoryTypeEnum.OffshoreSupport]);

            // Raises RemoveEnclosureEvent with this instance as sender; with no subscribers the
            // command does nothing.
            RemoveEnclosureCommand = new DelegateCommand(() => { if (RemoveEnclosureEvent != null) RemoveEnclosureEvent(this, new EventArgs()); });
        }

        #endregion Constructors

        #region Event handling
        /// <summary>
        /// Announces to all subscribers that the AppliesTo property has changed.
        /// </summary>
        public event EventHandler<AppliesToChangedEventArgs> AppliesToChangedEvent;

        /// <summary>
        /// Announces to all subscribers that the Remove Enclosure button has been clicked.
        /// </summary>
        public event EventHandler<EventArgs> RemoveEnclosureEvent;

        #endregion Event handling

        #region Creation Methods

        /// <summary>
        /// Gets an instance of the view model loaded with values from the Style
        /// </summary>
        /// <param name="categoryType">Type of weld enclosure.</param>
        /// <returns>Created object.</returns>
        public static WeldEnclosuresControlVm Get(CategoryTypeEnum categoryType)
        {
            // The new instance has IsUpdateStyleEnabled false, so the assignments below only set
            // fields and raise notifications.
            var toReturn = new WeldEnclosuresControlVm();
            // The extended enclosure is built for the broad category of the flag, and the view
            // model itself is passed in; a None or combined flag yields CategoryEnum.None.
            ExtendedEnclosure extEnclosure = ExtendedEnclosure.Get(CategoryOf(categoryType), toReturn);

            // With no category there is no style property to read, so the simple style is used and
            // no EnclosureType is assigned, leaving it null.
            if (categoryType == CategoryTypeEnum.None)
            {
                toReturn.EnclosureStyle = EnclosureStyle.Get(EnclosureStyleEnum.Simple);
            }
            else
            {
                // An extended enclosure without its own type means no extended rows exist for this
                // category, so the simple style is shown instead of the extended one.
                toReturn.EnclosureStyle = extEnclosure.EnclosureType == null ?
                    EnclosureStyle.Get(EnclosureStyleEnum.Simple) :
                    extEnclosure.EnclosureStyle;

                // Falls back to matching the category's current enclosure-type property value
                // against the Value of each simple type; when nothing matches FirstOrDefault
                // yields null, which the EnclosureType setter ignores, so the type stays null.
                toReturn.EnclosureType = extEnclosure.EnclosureType ?? EnclosureType.SimpleEnclosureTypes.FirstOrDefault(x => x.Value == toReturn.Style.GetStyleProperty(_enclosureTypePropertyNames[categoryType]).Value.ToString());
            }

            // Assigned after type and style; the ExtendedEnclosure setter raises no notification.
            toReturn.ExtendedEnclosure = extEnclosure;

            // Set the simple enclosure size
            if (categoryType == CategoryTypeEnum.None)
            {
                // Same text as the first entry of _fallbackEnclosureSizes, used when there is no
                // category property to read.
                toReturn.SimpleEnclosureSize = "Default (2)";
            }
            else
            {
                // The category's current size value is taken as its string form;
                // _enclosureSizePropertyNames has keys only for the six single flags.
                toReturn.SimpleEnclosureSize = toReturn.Style.GetStyleProperty(_enclosureSizePropertyNames[categoryType]).Value.ToString();
            }

            // Returned with style writing still off and AppliesTo empty; the caller must set
            // IsUpdateStyleEnabled before edits reach the style.
            return toReturn;
        }

        /// <summary>
        /// Gets the category that a category type belongs to.
        /// </summary>
        /// <param name="categoryType">Type of weld enclosure.</param>
        /// <returns>The matching category.</returns>
        private static CategoryEnum CategoryOf(CategoryTypeEnum categoryType)
        {
            // Maps each single pipe or support flag to its category; None, combined flags and any
            // other value fall through to CategoryEnum.None.
            switch (categoryType)
            {
                case CategoryTypeEnum.ErectionPipe:
                case CategoryTypeEnum.ErectionSupport:
                    return CategoryEnum.Erection;
                case CategoryTypeEnum.FabricationPipe:
                case CategoryTypeEnum.FabricationSupport:
                    return CategoryEnum.Fabrication;
                case CategoryTypeEnum.OffshorePipe:
                case CategoryTypeEnum.OffshoreSupport:
                    return CategoryEnum.Offshore;
                default:
                    return CategoryEnum.None;
            }
        }

        #endregion Creation Methods

        #region Public Properties
        /// <summary>
        /// Built once in the constructor from the erection-pipe size descriptor and never refilled.
        /// </summary>
        public ObservableCollection<ValidValue> ValidEnclosureSizes { get; private set; }
        /// <summary>
        /// Private model used by every read and write in this class.
        /// </summary>
        private IStyleModel Style { get; set; }
        public ExtendedEnclosure ExtendedEnclosure
        {
            get
            {
                return _extendedEnclosure;
            }

            private set
            {
                _extendedEnclosure = value;
            }
        }
        /// <summary>
        /// Set once in the constructor; see RemoveEnclosureEvent.
        /// </summary>
        public ICommand RemoveEnclosureCommand { get; private set; }
        /// <summary>
        /// Guards UpdateStyle; it is false after Get until a caller sets it.
        /// </summary>
        public bool IsUpdateStyleEnabled { get; set; }
        #endregion Public Properties

        #region AppliesTo
        /// <summary>
        /// Builds a fresh list of display labels on every read, so bindings pick up changes only
        /// when AppliesToSummary is announced.
        /// </summary>
        public ObservableCollection<string> AppliesToSummary
        {
            get
            {
                var toReturn = new ObservableCollection<string>();

                // Takes the "all" label only when the flag set equals the exact six-flag mask and
                // every category has at least one shown weld-number property; otherwise the flags
                // are listed one by one.
                if (_appliesTo == (CategoryTypeEnum.ErectionPipe | CategoryTypeEnum.ErectionSupport | CategoryTypeEnum.FabricationPipe | CategoryTypeEnum.FabricationSupport | CategoryTypeEnum.OffshorePipe | CategoryTypeEnum.OffshoreSupport) && AreAllCategoriesShown)
                {
                    toReturn.Add(Properties.Resources.All_enclosures);
                }
                else if (_appliesTo == CategoryTypeEnum.None)
                {
                    // An empty flag set gets its own label rather than an empty list.
                    toReturn.Add(Properties.Resources.No_enclosures);
                }
                else
                {
                    // Walks every enum value and keeps those whose bits overlap the flag set and
                    // whose show property is on; the zero value never passes the bit test.
                    foreach (CategoryTypeEnum value in Enum.GetValues(typeof(CategoryTypeEnum)))
                    {
                        if ((_appliesTo & value) > CategoryTypeEnum.None && IsCategoryTypeShown(value))
                        {
                            // For extended types labels collapse to category names by prefix, so
                            // ErectionPipe and ErectionSupport both yield "Erection", added once;
                            // this branch reads EnclosureType, so it must be set here.
                            if (EnclosureType.IsExtended)
                            {
                                foreach (CategoryEnum v in Enum.GetValues(typeof(CategoryEnum)))
                                {
                                    if (value.ToString().StartsWith(v.ToString()) && !toReturn.Contains(v.ToString()))
                                    {
                                        toReturn.Add(v.ToString());
                                    }
                                }
                            }
                            else
                            {
                                // The pattern matches each position before an uppercase letter
                                // except the start, so "FabricationSupport" becomes "Fabrication
                                // Support".
                                var splitWords = new Regex("(?!^)(?=[A-Z])");
                                toReturn.Add(splitWords.Replace(value.ToString(), " "));
                            }
                        }
                    }
                }

                return toReturn;
            }
        }

        /// <summary>
        /// True only when the argument is one of the six single flags and that flag's
        /// show-weld-number property is on; None and combined values return false.
        /// </summary>
        public bool IsCategoryTypeShown(CategoryTypeEnum appliesTo)
        {
            if (appliesTo == CategoryTypeEnum.ErectionPipe && IsErectionPipeShown ||
                appliesTo == CategoryTypeEnum.ErectionSupport && IsErectionSupportShown ||
                appliesTo == CategoryTypeEnum.FabricationPipe && IsFabricationPipeShown ||
                appliesTo == CategoryTypeEnum.FabricationSupport && IsFabricationSupportShown ||
                appliesTo == CategoryTypeEnum.OffshorePipe && IsOffshorePipeShown ||
                appliesTo == CategoryTypeEnum.OffshoreSupport && IsOffshoreSupportShown
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each of the three categories needs at least one of its pipe or support show properties
        /// on.
        /// </summary>
        public bool AreAllCategoriesShown
        {
            get
            {
                return IsErectionShown && IsOffshoreShown && IsFabricationShown;
            }
        }

        /// <summary>
        /// An empty flag set counts as shown; otherwise any set flag whose show-weld-number
        /// property is true makes the entry shown. The property values are cast to bool, so they
        /// must hold booleans.
        /// </summary>
        public bool IsShown
        {
            get
            {
                if (_appliesTo == CategoryTypeEnum.None ||
                    (
                        ((_appliesTo & CategoryTypeEnum.ErectionPipe) > CategoryTypeEnum.None && (bool)_showErectWeldNosProperty.Value) ||
                        ((_appliesTo & CategoryTypeEnum.ErectionSupport) > CategoryTypeEnum.None && (bool)_showErectSupportWeldNosProperty.Value) ||
                        ((_appliesTo & CategoryTypeEnum.FabricationPipe) > CategoryTypeEnum.None && (bool)_showFabWeldNosProperty.Value) ||
                        ((_appliesTo & CategoryTypeEnum.FabricationSupport) > CategoryTypeEnum.None && (bool)_showFabSupportWeldNosProperty.Value) ||
                        ((_appliesTo & CategoryTypeEnum.OffshorePipe) > CategoryTypeEnum.None && (bool)_showOffshoreWeldNosProperty.Value) ||
                        ((_appliesTo & CategoryTypeEnum.OffshoreSupport) > CategoryTypeEnum.None && (bool)_showOffshoreSupportWeldNosProperty.Value)
                        )
                   )
                {
                    return true;
                }

                return false;
            }
        }
        #endregion AppliesTo

        #region Enclosure Style & Stroke Image

        /// <summary>
        /// Rebuilt from EnclosureType and EnclosureStyle on every read; the EnclosureType,
        /// EnclosureStyle and AppliesTo setters announce it when those inputs change.
        /// </summary>
        public System.Windows.Media.Drawing Image
        {
            get
            {
                return Images.Image(this.EnclosureType, this.EnclosureStyle);
            }
        }

        /// <summary>
        /// Type of applicable categories. This makes use of flags to describe the various enclosures.
        /// </summary>
        private CategoryTypeEnum AppliesTo
        {
            // Returns the raw flag set that all AppliesTo... getters test bits against.
            get
            {
                return _appliesTo;
            }

            // Every single-flag setter goes through here with |= or &= ~, so this is the one place
            // where the flag set changes.
            set
            {
                // Unchanged values are ignored, so re-setting a flag that is already set neither
                // raises the event nor writes the style.
                if (_appliesTo != value)
                {
                    // The arguments are built from the previous value before the field is
                    // overwritten; subscribers read the new value from the sender.
                    var eventArgs = new AppliesToChangedEventArgs(_appliesTo);
                    _appliesTo = value;

                    // The event is raised before UpdateStyle, so handlers run while the style
                    // still holds the old settings.
                    if (AppliesToChangedEvent != null)
                    {
                        AppliesToChangedEvent(this, eventArgs);
                    }

                    // Writes the style first and then announces the dependent values, so bound
                    // views read the updated style.
                    UpdateStyle();
                    OnPropertyChanged(() => AppliesTo);
                    OnPropertyChanged(() => AppliesToSummary);
                    OnPropertyChanged(() => Image);
                }
            }
        }

        /// <summary>
        /// Appends one member row to the WeldEnclosures collection for a segment, and for special
        /// segments, unless all welds are forced special, also writes fallback type and size values
        /// into the category's plain properties.
        /// </summary>
        private void UpdateStyleWithExtendedEnclosure(CategoryEnum category, ExtendedEnclosureSegment extendedEnclosureSegment)
        {
            // Segments that do not fit the current EnclosureStyle or have no attribute name are
            // skipped entirely, with nothing written.
            if (extendedEnclosureSegment.IsValidForStyle(EnclosureStyle) &&
                !string.IsNullOrEmpty(extendedEnclosureSegment.AttributeName))
            {
                // Add returns the index of the new member, which every assignment below addresses.
                int addedMemberIdx = _weldEnclosuresCollectionNode.Add();
                _weldEnclosuresCollectionNode[addedMemberIdx]["Category"] = category.ToString();
                _weldEnclosuresCollectionNode[addedMemberIdx]["EnclosureType"] = this.EnclosureType.Value;
                _weldEnclosuresCollectionNode[addedMemberIdx]["AttributeName"] = extendedEnclosureSegment.AttributeName;

                // Special segments store their position as a string and 0 for the non-special
                // slot; non-special segments store an empty string and their numeric position, so
                // exactly one slot carries a meaningful value.
                if (extendedEnclosureSegment.IsSpecial)
                {
                    _weldEnclosuresCollectionNode[addedMemberIdx]["SpecialPosition"] = extendedEnclosureSegment.SpecialPosition.ToString();
                    _weldEnclosuresCollectionNode[addedMemberIdx]["NonSpecialPosition"] = 0;
                }
                else
                {
                    _weldEnclosuresCollectionNode[addedMemberIdx]["SpecialPosition"] = "";
                    _weldEnclosuresCollectionNode[addedMemberIdx]["NonSpecialPosition"] = extendedEnclosureSegment.NonSpecialPosition;
                }

                // Copied from the whole extended enclosure, so every row of one update carries the
                // same value.
                _weldEnclosuresCollectionNode[addedMemberIdx]["ForceAllWeldsAsSpecial"] = this.ExtendedEnclosure.ForceAllWeldsAsSpecial;
                _weldEnclosuresCollectionNode[addedMemberIdx]["Width"] = extendedEnclosureSegment.Width;

                // Fallback values go into both the pipe and support properties of the category, so
                // each category's plain settings hold a usable type and size.
                if (extendedEnclosureSegment.IsSpecial && !this.ExtendedEnclosure.ForceAllWeldsAsSpecial)
                {
                    string fallbackEnclosureType = null;
                    string fallbackSizeValue = null;
                    // Keyed by EnclosureType.Value; for example "SpecialRound" gives "Round End",
                    // and a type missing from the map leaves the fallback null so the type
                    // properties keep their values below.
                    if (_fallbackEnclosureTypes.ContainsKey(this.EnclosureType.Value))
                    {
                        fallbackEnclosureType = _fallbackEnclosureTypes[this.EnclosureType.Value];
                    }

                    // The segment width picks the size text by index and wider segments clamp to
                    // the last entry; width 3 gives "3 characters", while width 12 gives "Variable
                    // size".
                    if (extendedEnclosureSegment.Width < _fallbackEnclosureSizes.Count)
                    {
                        fallbackSizeValue = _fallbackEnclosureSizes[extendedEnclosureSegment.Width];
                    }
                    else
                    {
                        fallbackSizeValue = _fallbackEnclosureSizes[_fallbackEnclosureSizes.Count - 1];
                    }

                    // Only the three named categories write anything; CategoryEnum.None falls to
                    // the empty default.
                    switch (category)
                    {
                        case CategoryEnum.Erection:
                            if (!string.IsNullOrEmpty(fallbackEnclosureType))
                            {
                                _erectWeldEnclosure.Value = fallbackEnclosureType;
                                _erectSupportWeldEnclosure.Value = fallbackEnclosureType;
                            }
                            _erectWeldEnclSize.Value = fallbackSizeValue;
                            _erectSuppWeldEnclSize.Value = fallbackSizeValue;
                            break;
                        case CategoryEnum.Fabrication:
                            if (!string.IsNullOrEmpty(fallbackEnclosureType))
                            {
                                _fabWeldEnclosure.Value = fallbackEnclosureType;
                                _fabSupportWeldEnclosure.Value = fallbackEnclosureType;
                            }
                            _fabWeldEnclSize.Value = fallbackSizeValue;
                            _fabSuppWeldEnclSize.Value = fallbackSizeValue;
                            break;
                        case CategoryEnum.Offshore:
                            if (!string.IsNullOrEmpty(fallbackEnclosureType))
                            {
                                _offshoreWeldEnclosure.Value = fallbackEnclosureType;
                                _offshoreSupportWeldEnclosure.Value = fallbackEnclosureType;
                            }
                            _offshoreWeldEnclSize.Value = fallbackSizeValue;
                            _offshoreSuppWeldEnclSize.Value = fallbackSizeValue;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every collection member whose Category matches, walking from the end so a
        /// removal never shifts a member that has not been visited yet.
        /// </summary>
        private void DeleteExtendedCollectionMembers(CategoryEnum category)
        {
            // With members 0 to 4, removing 3 moves 4 down to 3, which was already checked, so no
            // member is skipped.
            for (int i = _weldEnclosuresCollectionNode.Count() - 1; i >= 0; i--)
            {
                // Compared case-insensitively against the category name that
                // UpdateStyleWithExtendedEnclosure writes with ToString.
                if (_weldEnclosuresCollectionNode[i]["Category"].ToString().Equals(category.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    _weldEnclosuresCollectionNode.Remove(i);
                }
            }
        }

        /// <summary>
        /// Writes this entry's settings to the style for every set flag; callers are the AppliesTo,
        /// EnclosureType and SimpleEnclosureSize setters, and it returns at once while
        /// IsUpdateStyleEnabled is false.
        /// </summary>
        public void UpdateStyle()
        {
            if (IsUpdateStyleEnabled)
            {
                // Existing rows are cleared per category only when that category's pipe flag is
                // set; support flags alone do not clear rows, and rows are keyed only by category.
                if (AppliesToErectionPipe)
                {
                    DeleteExtendedCollectionMembers(CategoryEnum.Erection);
                }

                if (AppliesToFabricationPipe)
                {
                    DeleteExtendedCollectionMembers(CategoryEnum.Fabrication);
                }

                if (AppliesToOffshorePipe)
                {
                    DeleteExtendedCollectionMembers(CategoryEnum.Offshore);
                }

                // Reads EnclosureType.IsExtended, so EnclosureType must be set before
                // IsUpdateStyleEnabled is turned on.
                if (!EnclosureType.IsExtended)
                {
                    // Simple case: each set flag's type and size properties take the current type
                    // value and SimpleEnclosureSize, while properties of unset flags keep their
                    // values.
                    if (AppliesToErectionPipe)
                    {
                        _erectWeldEnclosure.Value = this.EnclosureType.Value;
                        _erectWeldEnclSize.Value = this.SimpleEnclosureSize;
                    }
                    if (AppliesToErectionSupport)
                    {
                        _erectSupportWeldEnclosure.Value = this.EnclosureType.Value;
                        _erectSuppWeldEnclSize.Value = this.SimpleEnclosureSize;
                    }
                    if (AppliesToFabricationPipe)
                    {
                        _fabWeldEnclosure.Value = this.EnclosureType.Value;
                        _fabWeldEnclSize.Value = this.SimpleEnclosureSize;
                    }
                    if (AppliesToFabricationSupport)
                    {
                        _fabSupportWeldEnclosure.Value = this.EnclosureType.Value;
                        _fabSuppWeldEnclSize.Value = this.SimpleEnclosureSize;
                    }
                    if (AppliesToOffshorePipe)
                    {
                        _offshoreWeldEnclosure.Value = this.EnclosureType.Value;
                        _offshoreWeldEnclSize.Value = this.SimpleEnclosureSize;
                    }
                    if (AppliesToOffshoreSupport)
                    {
                        _offshoreSupportWeldEnclosure.Value = this.EnclosureType.Value;
                        _offshoreSuppWeldEnclSize.Value = this.SimpleEnclosureSize;
                    }
                }
                else
                {
                    // Extended case: rows are written only for pipe flags whose show-weld-number
                    // property is on, so a hidden category stays empty after the deletion above.
                    if (AppliesToErectionPipe && IsErectionPipeShown)
                    {
                        // One call per segment, in the order the extended enclosure enumerates
                        // them.
                        foreach (var segment in ExtendedEnclosure)
                        {
                            UpdateStyleWithExtendedEnclosure(CategoryEnum.Erection, segment);
                        }
                    }

                    if (AppliesToFabricationPipe && IsFabricationPipeShown)
                    {
                        foreach (var segment in ExtendedEnclosure)
                        {
                            UpdateStyleWithExtendedEnclosure(CategoryEnum.Fabrication, segment);
                        }
                    }

                    if (AppliesToOffshorePipe && IsOffshorePipeShown)
                    {
                        foreach (var segment in ExtendedEnclosure)
                        {
                            UpdateStyleWithExtendedEnclosure(CategoryEnum.Offshore, segment);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when no flag bit is set.
        /// </summary>
        public bool AppliesToNone
        {
            get { return AppliesTo == CategoryTypeEnum.None; }
        }

        /// <summary>
        /// Bit test on the flag set; the setter sets or clears just this bit through AppliesTo,
        /// which runs UpdateStyle when the set changes.
        /// </summary>
        public bool AppliesToErectionPipe
        {
            get { return (AppliesTo & CategoryTypeEnum.ErectionPipe) > CategoryTypeEnum.None; }
            set
            {
                if (value)
                {
                    AppliesTo |= CategoryTypeEnum.ErectionPipe;
                }
                else
                {
                    AppliesTo &= ~CategoryTypeEnum.ErectionPipe;
                }

                // Announced even when the bit was already in the requested state, together with
                // every aggregate that reads this bit.
                OnPropertyChanged(() => AppliesToErectionPipe);
                OnPropertyChanged(() => AppliesToPipe);
                OnPropertyChanged(() => AppliesToErection);
                OnPropertyChanged(() => AppliesToAll);
                OnPropertyChanged(() => AppliesToNone);
            }
        }

        /// <summary>
        /// Reads the show-weld-number property directly; its value must be a boolean for the cast.
        /// </summary>
        public bool IsErectionPipeShown
        {
            get { return (bool)_showErectWeldNosProperty.Value; }
        }

        /// <summary>
        /// Same pattern as AppliesToErectionPipe for the erection-support bit, announcing the
        /// erection and support aggregates.
        /// </summary>
        public bool AppliesToErectionSupport
        {
            get { return (AppliesTo & CategoryTypeEnum.ErectionSupport) > CategoryTypeEnum.None; }
            set
            {
                if (value)
                {
                    AppliesTo |= CategoryTypeEnum.ErectionSupport;
                }
                else
                {
                    AppliesTo &= ~CategoryTypeEnum.ErectionSupport;
                }

                OnPropertyChanged(() => AppliesToErectionSupport);
                OnPropertyChanged(() => AppliesToErection);
                OnPropertyChanged(() => AppliesToSupport);
                OnPropertyChanged(() => AppliesToAll);
                OnPropertyChanged(() => AppliesToNone);
            }
        }

        /// <summary>
        /// Reads the erection-support show property; the value must be a boolean for the cast.
        /// </summary>
        public bool IsErectionSupportShown
        {
            get { return (bool)_showErectSupportWeldNosProperty.Value; }
        }

        /// <summary>
        /// Tri-state view of the two erection bits: true when both are set, false when neither is,
        /// null when they differ.
        /// </summary>
        public Nullable<bool> AppliesToErection
        {
            get
            {
                return (AppliesToErectionPipe && AppliesToErectionSupport) ? true : (!AppliesToErectionPipe && !AppliesToErectionSupport) ? false : new Nullable<bool>();
            }

            // The setter uses only whether a value was given, not what it is: when both bits are
            // set they are cleared, when neither or only one is set both are set; a null
            // assignment does nothing.
            set
            {
                if (value.HasValue)
                {
                    // Each single-flag assignment below goes through AppliesTo, so UpdateStyle can
                    // run once per changed bit.
                    var val = AppliesToErection;
                    if (val.HasValue)
                    {
                        AppliesToErectionPipe = !(val.Value);
                        AppliesToErectionSupport = !(val.Value);
                    }
                    else
                    {
                        AppliesToErectionPipe = true;
                        AppliesToErectionSupport = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when either erection show property is on.
        /// </summary>
        public bool IsErectionShown
        {
            get { return IsErectionPipeShown || IsErectionSupportShown; }
        }

        /// <summary>
        /// Same bit pattern for fabrication pipe, announcing the fabrication and pipe aggregates.
        /// </summary>
        public bool AppliesToFabricationPipe
        {
            get { return (AppliesTo & CategoryTypeEnum.FabricationPipe) > CategoryTypeEnum.None; }
            set
            {
                if (value)
                {
                    AppliesTo |= CategoryTypeEnum.FabricationPipe;
                }
                else
                {
                    AppliesTo &= ~CategoryTypeEnum.FabricationPipe;
                }

                OnPropertyChanged(() => AppliesToFabricationPipe);
                OnPropertyChanged(() => AppliesToFabrication);
                OnPropertyChanged(() => AppliesToPipe);
                OnPropertyChanged(() => AppliesToAll);
                OnPropertyChanged(() => AppliesToNone);
            }
        }

        /// <summary>
        /// Reads the fabrication-pipe show property; the value must be a boolean for the cast.
        /// </summary>
        public bool IsFabricationPipeShown
        {
            get { return (bool)_showFabWeldNosProperty.Value; }
        }

        /// <summary>
        /// Same bit pattern for fabrication support, announcing the fabrication and support
        /// aggregates.
        /// </summary>
        public bool AppliesToFabricationSupport
        {
            get { return (AppliesTo & CategoryTypeEnum.FabricationSupport) > CategoryTypeEnum.None; }
            set
            {
                if (value)
                {
                    AppliesTo |= CategoryTypeEnum.FabricationSupport;
                }
                else
                {
                    AppliesTo &= ~CategoryTypeEnum.FabricationSupport;
                }

                OnPropertyChanged(() => AppliesToFabricationSupport);
                OnPropertyChanged(() => AppliesToFabrication);
                OnPropertyChanged(() => AppliesToSupport);
                OnPropertyChanged(() => AppliesToAll);
                OnPropertyChanged(() => AppliesToNone);
            }
        }

        /// <summary>
        /// Reads the fabrication-support show property; the value must be a boolean for the cast.
        /// </summary>
        public bool IsFabricationSupportShown
        {
            get { return (bool)_showFabSupportWeldNosProperty.Value; }
        }

        /// <summary>
        /// Tri-state view of the two fabrication bits, with the same toggle rule in its setter as
        /// AppliesToErection.
        /// </summary>
        public Nullable<bool> AppliesToFabrication
        {
            get
            {
                return (AppliesToFabricationPipe && AppliesToFabricationSupport) ? true : (!AppliesToFabricationPipe && !AppliesToFabricationSupport) ? false : new Nullable<bool>();
            }

            set
            {
                if (value.HasValue)
                {
                    var val = AppliesToFabrication;
                    if (val.HasValue)
                    {
                        AppliesToFabricationPipe = !(val.Value);
                        AppliesToFabricationSupport = !(val.Value);
                    }
                    else
                    {
                        AppliesToFabricationPipe = true;
                        AppliesToFabricationSupport = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when either fabrication show property is on.
        /// </summary>
        public bool IsFabricationShown
        {
            get { return IsFabricationPipeShown || IsFabricationSupportShown; }
        }

        /// <summary>
        /// Same bit pattern for offshore pipe, announcing the offshore and pipe aggregates.
        /// </summary>
        public bool AppliesToOffshorePipe
        {
            get { return (AppliesTo & CategoryTypeEnum.OffshorePipe) > CategoryTypeEnum.None; }
            set
            {
                if (value)
                {
                    AppliesTo |= CategoryTypeEnum.OffshorePipe;
                }
                else
                {
                    AppliesTo &= ~CategoryTypeEnum.OffshorePipe;
                }

                OnPropertyChanged(() => AppliesToOffshorePipe);
                OnPropertyChanged(() => AppliesToOffshore);
                OnPropertyChanged(() => AppliesToPipe);
                OnPropertyChanged(() => AppliesToAll);
                OnPropertyChanged(() => AppliesToNone);
            }
        }

        /// <summary>
        /// Reads the offshore-pipe show property; the value must be a boolean for the cast.
        /// </summary>
        public bool IsOffshorePipeShown
        {
            get { return (bool)_showOffshoreWeldNosProperty.Value; }
        }

        /// <summary>
        /// Same bit pattern for offshore support, announcing the offshore and support aggregates.
        /// </summary>
        public bool AppliesToOffshoreSupport
        {
            get { return (AppliesTo & CategoryTypeEnum.OffshoreSupport) > CategoryTypeEnum.None; }
            set
            {
                if (value)
                {
                    AppliesTo |= CategoryTypeEnum.OffshoreSupport;
                }
                else
                {
                    AppliesTo &= ~CategoryTypeEnum.OffshoreSupport;
                }

                OnPropertyChanged(() => AppliesToOffshoreSupport);
                OnPropertyChanged(() => AppliesToOffshore);
                OnPropertyChanged(() => AppliesToSupport);
                OnPropertyChanged(() => AppliesToAll);
                OnPropertyChanged(() => AppliesToNone);
            }
        }

        /// <summary>
        /// Reads the offshore-support show property; the value must be a boolean for the cast.
        /// </summary>
        public bool IsOffshoreSupportShown
        {
            get { return (bool)_showOffshoreSupportWeldNosProperty.Value; }
        }

        /// <summary>
        /// Tri-state view of the two offshore bits, with the same toggle rule in its setter.
        /// </summary>
        public Nullable<bool> AppliesToOffshore
        {
            get
            {
                return (AppliesToOffshorePipe && AppliesToOffshoreSupport) ? true : (!AppliesToOffshorePipe && !AppliesToOffshoreSupport) ? false : new Nullable<bool>();
            }

            set
            {
                if (value.HasValue)
                {
                    var val = AppliesToOffshore;
                    if (val.HasValue)
                    {
                        AppliesToOffshorePipe = !(val.Value);
                        AppliesToOffshoreSupport = !(val.Value);
                    }
                    else
                    {
                        AppliesToOffshorePipe = true;
                        AppliesToOffshoreSupport = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when either offshore show property is on.
        /// </summary>
        public bool IsOffshoreShown
        {
            get { return IsOffshorePipeShown || IsOffshoreSupportShown; }
        }

        /// <summary>
        /// Tri-state across the three pipe bits; for example with only erection pipe set it reads
        /// null, and any non-null assignment then sets all three pipe bits.
        /// </summary>
        public Nullable<bool> AppliesToPipe
        {
            get
            {
                return (AppliesToErectionPipe && AppliesToFabricationPipe && AppliesToOffshorePipe) ? true : (!AppliesToErectionPipe && !AppliesToFabricationPipe && !AppliesToOffshorePipe) ? false : new Nullable<bool>();
            }

            // When all three pipe bits are set, a non-null assignment clears them all; otherwise
            // it sets them all, whatever value was passed.
            set
            {
                if (value.HasValue)
                {
                    var val = AppliesToPipe;
                    if (val.HasValue)
                    {
                        AppliesToErectionPipe = !(val.Value);
                        AppliesToFabricationPipe = !(val.Value);
                        AppliesToOffshorePipe = !(val.Value);
                    }
                    else
                    {
                        AppliesToErectionPipe = true;
                        AppliesToFabricationPipe = true;
                        AppliesToOffshorePipe = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when any of the three pipe show properties is on.
        /// </summary>
        public bool IsPipeShown
        {
            get { return IsErectionPipeShown || IsFabricationPipeShown || IsOffshorePipeShown; }
        }

        /// <summary>
        /// Tri-state across the three support bits, with the same toggle rule as AppliesToPipe in
        /// its setter.
        /// </summary>
        public Nullable<bool> AppliesToSupport
        {
            get
            {
                return (AppliesToErectionSupport && AppliesToFabricationSupport && AppliesToOffshoreSupport) ? true : (!AppliesToErectionSupport && !AppliesToFabricationSupport && !AppliesToOffshoreSupport) ? false : new Nullable<bool>();
            }

            set
            {
                if (value.HasValue)
                {
                    var val = AppliesToSupport;
                    if (val.HasValue)
                    {
                        AppliesToErectionSupport = !(val.Value);
                        AppliesToFabricationSupport = !(val.Value);
                        AppliesToOffshoreSupport = !(val.Value);
                    }
                    else
                    {
                        AppliesToErectionSupport = true;
                        AppliesToFabricationSupport = true;
                        AppliesToOffshoreSupport = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when any of the three support show properties is on.
        /// </summary>
        public bool IsSupportShown
        {
            get { return IsErectionSupportShown || IsFabricationSupportShown || IsOffshoreSupportShown; }
        }

        /// <summary>
        /// True only when both the pipe and support aggregates are true, false only when both are
        /// false, and null otherwise.
        /// </summary>
        public Nullable<bool> AppliesToAll
        {
            get
            {
                return (AppliesToPipe == true && AppliesToSupport == true) ? true : (AppliesToPipe == false && AppliesToSupport == false) ? false : new Nullable<bool>();
            }

            // Forwards to the AppliesToPipe and AppliesToSupport setters, which decide by their
            // own current state rather than by the value passed; with all six bits set,
            // AppliesToAll reads true and any assignment turns all six off.
            set
            {
                if (value.HasValue)
                {
                    var val = AppliesToAll;
                    if (val.HasValue)
                    {
                        AppliesToPipe = !(val.Value);
                        AppliesToSupport = !(val.Value);
                    }
                    else
                    {
                        AppliesToPipe = true;
                        AppliesToSupport = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when any of the six show-weld-number properties is on.
        /// </summary>
        public bool IsAnythingShown
        {
            get { return IsPipeShown || IsSupportShown; }
        }
        #endregion AppliesTo

        #region Size
        /// <summary>
        /// Initialized before the constructor body runs, which fills it with "Auto" and the
        /// positive widths.
        /// </summary>
        private readonly ObservableCollection<string> _validExtendedWidths = new ObservableCollection<string>();
        /// <summary>
        /// Always returns the same collection, which nothing in this class changes after
        /// construction.
        /// </summary>
        public ObservableCollection<string> ValidExtendedWidths
        {
            get
            {
                return _validExtendedWidths;
            }
        }

        /// <summary>
        /// Changing the style does not call UpdateStyle, but IsValidForStyle reads it on the next
        /// update, so a new style reaches the collection rows only after another flag, type or size
        /// change.
        /// </summary>
        public EnclosureStyle EnclosureStyle
        {
            get
            {
                return this._enclosureStyle;
            }

            set
            {
                // EnclosureTypes is announced first because the list of types depends on the
                // style.
                if (value != this._enclosureStyle)
                {
                    this._enclosureStyle = value;
                    OnPropertyChanged(() => EnclosureTypes);
                    OnPropertyChanged(() => EnclosureStyle);
                    OnPropertyChanged(() => Image);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of the enclosures that are a part of the collection node.
        /// </summary>
        public EnclosureType EnclosureType
        {
            get { return _enclosureType; }
            set
            {
                // Null assignments are ignored, so once a type is set it can only be replaced,
                // never cleared.
                if (value != null && value != _enclosureType)
                {
                    _enclosureType = value;
                    // The style is written before any notification, so bindings that react to
                    // EnclosureType see the updated style.
                    UpdateStyle();
                    OnPropertyChanged(() => EnclosureType);
                    OnPropertyChanged(() => AppliesToSummary);
                    OnPropertyChanged(() => Image);
                }
            }
        }

        /// <summary>
        /// Size used in the simple case; extended enclosures take their sizes from segment widths
        /// instead.
        /// </summary>
        public string SimpleEnclosureSize
        {
            get
            {
                return _simpleEnclosureSize;
            }

            set
            {
                // There is no change check, so each assignment writes the style again while
                // updating is enabled.
                _simpleEnclosureSize = value;
                UpdateStyle();
                OnPropertyChanged(() => SimpleEnclosureSize);
            }
        }

        public ObservableCollection<EnclosureType> EnclosureTypes
        {
            get
            {
                // Builds a new collection on every read from the static map; the current
                // EnclosureStyle.Style must be one of its keys.
                return new ObservableCollection<EnclosureType>(_enclosureTypesByStyle[this.EnclosureStyle.Style]);
            }
        }
        #endregion Size

        #region Styles for adding collection items
        /// <summary>
        /// Maps each single flag to its enclosure-type style property path; only the six single
        /// flags are keys, so looking up None or a combined value throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<CategoryTypeEnum, string> _enclosureTypePropertyNames =
            new Dictionary<CategoryTypeEnum, string>
            {
                { CategoryTypeEnum.ErectionPipe, "Drawing.Welds.ErectWeldEnclosure" },
                { CategoryTypeEnum.ErectionSupport, "Drawing.Welds.ErectSupportWeldEnclosure" },
                { CategoryTypeEnum.FabricationPipe, "Drawing.Welds.FabWeldEnclosure" },
                { CategoryTypeEnum.FabricationSupport, "Drawing.Welds.FabSupportWeldEnclosure" },
                { CategoryTypeEnum.OffshorePipe, "Drawing.Welds.OffshoreWeldEnclosure" },
                { CategoryTypeEnum.OffshoreSupport, "Drawing.Welds.OffshoreSupportWeldEnclosure" }
            };

        /// <summary>
        /// Companion map for the enclosure-size property paths, with the same six keys and the same
        /// lookup rule.
        /// </summary>
        private static readonly Dictionary<CategoryTypeEnum, string> _enclosureSizePropertyNames =
            new Dictionary<CategoryTypeEnum, string>
            {
                { CategoryTypeEnum.ErectionPipe, "Drawing.Welds.ErectWeldEnclSize" },
                { CategoryTypeEnum.ErectionSupport, "Drawing.Welds.ErectSuppWeldEnclSize" },
                { CategoryTypeEnum.FabricationPipe, "Drawing.Welds.FabWeldEnclSize" },
                { CategoryTypeEnum.FabricationSupport, "Drawing.Welds.FabSuppWeldEnclSize" },
                { CategoryTypeEnum.OffshorePipe, "Drawing.Welds.OffshoreWeldEnclSize" },
                { CategoryTypeEnum.OffshoreSupport, "Drawing.Welds.OffshoreSuppWeldEnclSize" }
            };

        /// <summary>
        /// These are the fallback existing enclosure types to use for attributes that we can't support (virtual number weld numbers);
        /// </summary>
        private static readonly Dictionary<string, string> _fallbackEnclosureTypes = new Dictionary<string, string>()
        {
            { "SpecialPointed", "Diamond End" },
            { "SpecialRound", "Round End" },
            { "SpecialSquare", "Square" },
        };

        /// <summary>
        /// This is the fallback enclosure sizes to use in place of our virtual sizes (true sizes for extended enclosures);
        /// </summary>
        private static readonly List<string> _fallbackEnclosureSizes = new List<string>()
        {
            { "Default (2)" },
            { "1 character" },
            { "2 characters" },
            { "3 characters" },
            { "4 characters" },
            { "5 characters" },
            { "6 characters" },
            { "7 characters" },
            { "8 characters" },
            { "Variable size" },
        };
        #endregion Styles for adding collection items

        #region IEquatable

        /// <summary>
        /// Checks equality between two weld enclosures control.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>A value indicating whether the objects are equal.</returns>
        public override bool Equals(object obj)
        {
            // Non-matching types and null both produce null here and return false.
            var other = obj as WeldEnclosuresControlVm;

            if (other == null)
            {
                return false;
            }
            else
            {
                // Hands off to the typed overload, so both entry points share one rule.
                return Equals(other);
            }
        }

        /// <summary>
        /// Gets the hash code value for the object;
        /// </summary>
        public override int GetHashCode()
        {
            // Seeds with 17 and multiplies by 23 before adding; EnclosureType and
            // ExtendedEnclosure are not folded in, so every extended instance shares the hash of
            // the empty string.
            int returnValue = 17;
            // A simple instance with a null size hashes like the empty string, which keeps the
            // call from failing on null.
            returnValue = (returnValue * 23) + (this.EnclosureType != null && this.EnclosureType.IsExtended ? "" : this.SimpleEnclosureSize ?? "").GetHashCode();
            return returnValue;
        }

        /// <summary>
        /// Checks equality between two Weld Enclosures Vms.
        /// </summary>
        /// <param name="other">Object to compare.</param>
        /// <returns>A value indicating whether the objects are equal.</returns>
        public bool Equals(WeldEnclosuresControlVm other)
        {
            // Rules are checked in order: type, then extended enclosure, then the size for
            // non-extended types.
            if (other == null)
            {
                return false;
            }
            else if (this.EnclosureType != other.EnclosureType)
            {
                // Instances with different enclosure types are never equal.
                return false;
            }
            else if (this.ExtendedEnclosure == null || !this.ExtendedEnclosure.Equals(other.ExtendedEnclosure))
            {
                // Returns false when this instance has no extended enclosure, and otherwise defers
                // to ExtendedEnclosure.Equals on the other's.
                return false;
            }
            else if (this.EnclosureType != null && this.EnclosureType.IsExtended)
            {
                // For extended types the simple size plays no part, so matching type and extended
                // enclosure are enough.
                return true;
            }
            else if (this.SimpleEnclosureSize.Equals(other.SimpleEnclosureSize, StringComparison.OrdinalIgnoreCase))
            {
                // For simple types the sizes are compared ignoring case, so "Default (2)" and
                // "default (2)" count as equal; this instance's size must not be null here.
                return true;
            }

            return false;
        }
        #endregion IEquatable
    }
}
