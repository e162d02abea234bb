/*
 * View model that presents the SuppFormat string option as a four-way choice of support
 * dimensioning, with a String or Overall sub-choice, and also edits two related boolean style
 * properties. The constructor reads SuppFormat, SuppDimAsDim and SuppDimToCentre from the current
 * style into private fields. Every setter then changes a field and calls SetSuppFormat, which
 * writes all three style properties back from the fields. The four boolean state properties act
 * like radio buttons over one enum field, and each change re-raises all four plus the preview
 * image. Group only filters which other options are listed.
 */
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class PipingComponentsAndFeaturesSupportsGepVm : BindableBase
    {
        private IDisplayGroup _group;
        private StyleProperty SuppDimAsDim
        {
            get;
            set;
        }


        private StyleProperty SuppDimToCentre
        {
            get;
            set;
        }


        private StyleProperty SuppFormat
        {
            get;
            set;
        }

        /// <summary>
        /// Exactly one state holds at a time; SetSuppFormat maps them to "None", "Suppress",
        /// "Included", and "String" or "Overall".
        /// </summary>
        private enum SupportStateEnum
        {
            NoSupportDimensions,
            NoSupportsOrDimensions,
            SupportsWithOtherComponents,
            SupportsSeparately
        }

        /// <summary>
        /// Cached copies of the style values; the style properties are only written back through
        /// SetSuppFormat.
        /// </summary>
        private SupportStateEnum _supportState;
        private bool _supportsSeparatelyUsingString;
        private bool _supportsSeparatelySameSide;
        private bool _supportsSeparatelyUseValveRules;

        public PipingComponentsAndFeaturesSupportsGepVm()
        {
            ICurrentStyleService currentStyleService = ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            Style = currentStyleService.Current;

            SuppDimAsDim = Style.GetStyleProperty("Drawing.Dimensions.SuppDimAsDim");
            SuppDimToCentre = Style.GetStyleProperty("Drawing.Dimensions.SuppDimToCentre");
            SuppFormat = Style.GetStyleProperty("Drawing.Dimensions.SuppFormat");

            // ToLower makes the match case-insensitive; any unrecognised value starts in
            // NoSupportDimensions, the same as "none".
            switch (SuppFormat.Value.ToString().ToLower())
            {
                case "none":
                    _supportState = SupportStateEnum.NoSupportDimensions;
                    break;
                case "string":
                    _supportState = SupportStateEnum.SupportsSeparately;
                    _supportsSeparatelyUsingString = true;
                    break;
                case "overall":
                    _supportState = SupportStateEnum.SupportsSeparately;
                    _supportsSeparatelyUsingString = false;
                    break;
                case "included":
                    _supportState = SupportStateEnum.SupportsWithOtherComponents;
                    break;
                case "suppress":
                    _supportState = SupportStateEnum.NoSupportsOrDimensions;
                    break;
                default:
                    _supportState = SupportStateEnum.NoSupportDimensions;
                    break;
            }
            // Both casts require boolean style values; SuppDimToCentre is stored inverted, so true
            // in the style means valve rules are off.
            _supportsSeparatelySameSide = (bool) SuppDimAsDim.Value;
            _supportsSeparatelyUseValveRules = !(bool) SuppDimToCentre.Value;

            // This overwrites what the switch set: the flag ends up true only for "String" in any
            // case, and false for every other value.
            _supportsSeparatelyUsingString = SuppFormat.Value.ToString()
                .Equals("String", StringComparison.OrdinalIgnoreCase);

            // The toggle goes through the property, so SuppFormat is rewritten and the image
            // refreshes.
            ToggleSupportsSeparatelyUsingStringCommand = new DelegateCommand(()
                => SupportsSeparatelyUsingString = !SupportsSeparatelyUsingString);

            // Each run advances one step around the four states, from NoSupportDimensions to
            // NoSupportsOrDimensions to SupportsWithOtherComponents to SupportsSeparately and
            // back. It goes through the setters, so the style and the notifications follow.
            CycleSupportsCommand = new DelegateCommand(() =>
            {
                switch (_supportState)
                {
                    case SupportStateEnum.NoSupportDimensions:
                        NoSupportsOrDimensions = true;
                        break;
                    case SupportStateEnum.NoSupportsOrDimensions:
                        SupportsWithOtherComponents = true;
                        break;
                    case SupportStateEnum.SupportsWithOtherComponents:
                        SupportsSeparately = true;
                        break;
                    case SupportStateEnum.SupportsSeparately:
                        NoSupportDimensions = true;
                        break;
                }
            });
        }

        public IStyleModel Style { get; internal set; }


        public IDisplayGroup Group
        {
            get { return _group; }
            set
            {
                _group = value;
                if (_group != null)
                {
                    // Keeps only the four supplementary options, matching ids case-insensitively;
                    // SuppFormat is left out because it is edited through the state properties. A
                    // null group leaves SupportOptions as it was.
                    SupportOptions = new ObservableCollection<IDisplayable>(_group.Displayables.Where(x =>
                        x.Id.Equals("Drawing.Dimensions.SuppStandOut", StringComparison.OrdinalIgnoreCase) ||
                        x.Id.Equals("Drawing.Dimensions.SuppDimToCentre", StringComparison.OrdinalIgnoreCase) ||
                        x.Id.Equals("Drawing.Dimensions.SuppDimAsDim", StringComparison.OrdinalIgnoreCase) ||
                        x.Id.Equals("Drawing.Dimensions.SuppOptions", StringComparison.OrdinalIgnoreCase)));
                }
            }
        }

        /// <summary>
        /// Raises no change notification, so it must be filled before a view binds to it.
        /// </summary>
        public ObservableCollection<IDisplayable> SupportOptions { get; private set; }

        /// <summary>
        /// Setting true moves to this state, while setting false is ignored, so only choosing
        /// another state clears it. Example: from SupportsSeparately, setting this true writes
        /// "None" to SuppFormat and raises change events for all four state flags and
        /// SupportsImage.
        /// </summary>
        public bool NoSupportDimensions
        {
            get { return _supportState == SupportStateEnum.NoSupportDimensions; }
            set
            {
                if (value && _supportState != SupportStateEnum.NoSupportDimensions)
                {
                    _supportState = SupportStateEnum.NoSupportDimensions;
                    SetSuppFormat();
                    OnPropertyChanged(() => NoSupportDimensions);
                    OnPropertyChanged(() => NoSupportsOrDimensions);
                    OnPropertyChanged(() => SupportsWithOtherComponents);
                    OnPropertyChanged(() => SupportsSeparately);
                    OnPropertyChanged(() => SupportsImage);
                }
            }
        }

        /// <summary>
        /// Same pattern as NoSupportDimensions; choosing this state writes "Suppress".
        /// </summary>
        public bool NoSupportsOrDimensions
        {
            get { return _supportState == SupportStateEnum.NoSupportsOrDimensions; }
            set
            {
                if (value && _supportState != SupportStateEnum.NoSupportsOrDimensions)
                {
                    _supportState = SupportStateEnum.NoSupportsOrDimensions;
                    SetSuppFormat();
                    OnPropertyChanged(() => NoSupportsOrDimensions);
                    OnPropertyChanged(() => NoSupportDimensions);
                    OnPropertyChanged(() => SupportsWithOtherComponents);
                    OnPropertyChanged(() => SupportsSeparately);
                    OnPropertyChanged(() => SupportsImage);
                }
            }
        }

        /// <summary>
        /// Same pattern; choosing this state writes "Included".
        /// </summary>
        public bool SupportsWithOtherComponents
        {
            get { return _supportState == SupportStateEnum.SupportsWithOtherComponents; }
            set
            {
                if (value && _supportState != SupportStateEnum.SupportsWithOtherComponents)
                {
                    _supportState = SupportStateEnum.SupportsWithOtherComponents;
                    SetSuppFormat();
                    OnPropertyChanged(() => SupportsWithOtherComponents);
                    OnPropertyChanged(() => NoSupportDimensions);
                    OnPropertyChanged(() => NoSupportsOrDimensions);
                    OnPropertyChanged(() => SupportsSeparately);
                    OnPropertyChanged(() => SupportsImage);
                }
            }
        }

        /// <summary>
        /// Same pattern; choosing this state writes "String" or "Overall", depending on
        /// SupportsSeparatelyUsingString.
        /// </summary>
        public bool SupportsSeparately
        {
            get { return _supportState == SupportStateEnum.SupportsSeparately; }
            set
            {
                if (value && _supportState != SupportStateEnum.SupportsSeparately)
                {
                    _supportState = SupportStateEnum.SupportsSeparately;

                    SetSuppFormat();
                    OnPropertyChanged(() => SupportsSeparately);
                    OnPropertyChanged(() => SupportsWithOtherComponents);
                    OnPropertyChanged(() => NoSupportsOrDimensions);
                    OnPropertyChanged(() => NoSupportDimensions);
                    OnPropertyChanged(() => SupportsImage);
                }
            }
        }

        /// <summary>
        /// The flag only changes SuppFormat while in SupportsSeparately; in other states the call
        /// still rewrites the style with unchanged values.
        /// </summary>
        public bool SupportsSeparatelyUsingString
        {
            get { return _supportsSeparatelyUsingString; }
            set
            {
                if (value != _supportsSeparatelyUsingString)
                {
                    _supportsSeparatelyUsingString = value;
                    SetSuppFormat();
                    OnPropertyChanged(() => SupportsSeparatelyUsingString);
                    OnPropertyChanged(() => SupportsImage);
                }
            }
        }

        /// <summary>
        /// Picks a preview drawing from the SuppFormat descriptor's image map, keyed by the value
        /// SetSuppFormat would write. The descriptor must be a StringStylePropertyDescriptor, or
        /// the cast throws.
        /// </summary>
        public Drawing SupportsImage
        {
            get
            {
                switch (_supportState)
                {
                    case SupportStateEnum.NoSupportDimensions:
                        return ((StringStylePropertyDescriptor)Style.GetStyleProperty("Drawing.Dimensions.SuppFormat").Descriptor).Images[
                            "None"];
                    case SupportStateEnum.NoSupportsOrDimensions:
                        return ((StringStylePropertyDescriptor)Style.GetStyleProperty("Drawing.Dimensions.SuppFormat").Descriptor).Images["Suppress"];
                    case SupportStateEnum.SupportsWithOtherComponents:
                        return ((StringStylePropertyDescriptor)Style.GetStyleProperty("Drawing.Dimensions.SuppFormat").Descriptor).Images["Included"];
                    case SupportStateEnum.SupportsSeparately:
                        if (_supportsSeparatelyUsingString)
                        {
                            return ((StringStylePropertyDescriptor)Style.GetStyleProperty("Drawing.Dimensions.SuppFormat").Descriptor).Images[
                                "String"];
                        }
                        return ((StringStylePropertyDescriptor)Style.GetStyleProperty("Drawing.Dimensions.SuppFormat").Descriptor).Images["Overall"];
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Stored as-is in SuppDimAsDim; unlike the state setters, it raises no change
        /// notification.
        /// </summary>
        public bool SupportsSeparatelySameSide
        {
            get { return _supportsSeparatelySameSide; }
            set
            {
                if (value != _supportsSeparatelySameSide)
                {
                    _supportsSeparatelySameSide = value;
                    SetSuppFormat();
                }
            }
        }

        /// <summary>
        /// Stored inverted in SuppDimToCentre: true here writes false there.
        /// </summary>
        public bool SupportsSeparatelyUseValveRules
        {
            get { return _supportsSeparatelyUseValveRules; }
            set
            {
                if (value != _supportsSeparatelyUseValveRules)
                {
                    _supportsSeparatelyUseValveRules = value;
                    SetSuppFormat();
                }
            }
        }

        public string SuppFormatDisplayName { get { return SuppFormat.Descriptor.DisplayName; } }

        /// <summary>
        /// Writes all three style properties on every call, so changing any one setting also writes
        /// back the other two unchanged values.
        /// </summary>
        private void SetSuppFormat()
        {
            switch (_supportState)
            {
                case SupportStateEnum.NoSupportDimensions:
                    SuppFormat.Value = "None";
                    break;
                case SupportStateEnum.NoSupportsOrDimensions:
                    SuppFormat.Value = "Suppress";
                    break;
                case SupportStateEnum.SupportsWithOtherComponents:
                    SuppFormat.Value = "Included";
                    break;
                case SupportStateEnum.SupportsSeparately:
                    // Example: in SupportsSeparately with the String flag false, this writes
                    // "Overall".
                    SuppFormat.Value = _supportsSeparatelyUsingString ? "String" : "Overall";
                    break;
            }

            SuppDimAsDim.Value = _supportsSeparatelySameSide;
            // The inversion mirrors the constructor's read, so reading and writing round-trip the
            // style value.
            SuppDimToCentre.Value = !_supportsSeparatelyUseValveRules;
        }


        /// <summary>
        /// Both commands are assigned in the constructor and act only through the public
        /// properties.
        /// </summary>
        public ICommand ToggleSupportsSeparatelyUsingStringCommand { get; set; }

        public ICommand CycleSupportsCommand { get; set; }
    }
}
