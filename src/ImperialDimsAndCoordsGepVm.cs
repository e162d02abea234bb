/*
 * View model that exposes the current style's imperial-format and units properties to a view. The
 * constructor fetches the current style through the service locator and subscribes to change
 * events on both style properties. Each change re-raises one computed property: a units change
 * refreshes UsingImperialDims, and a format change refreshes Sample. NonShared creation gives each
 * request its own instance with its own subscriptions.
 */
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImperialDimsAndCoordsGepVm : BindableBase
    {
        private readonly StyleProperty _unitsProperty;

        public ImperialDimsAndCoordsGepVm()
        {
            ICurrentStyleService currentStyleService = ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            Style = currentStyleService.Current;

            ImperialFormatProperty = Style.GetStyleProperty("Drawing.Dimensions.ImperialFormat");
            ImperialFormatProperty.PropertyChanged += ImperialFormatProperty_Changed;

            _unitsProperty = Style.GetStyleProperty("Drawing.Controls.Units");
            _unitsProperty.PropertyChanged += _unitsProperty_PropertyChanged;
        }

        public IDisplayGroup Group { get; set; }

        public Models.IStyleModel Style { get; internal set; }

        public StyleProperty ImperialFormatProperty { get; internal set; }

        public bool UsingImperialDims
        {
            // True only when the units text begins with "Imperial", compared case-sensitively; any
            // other units text counts as non-imperial.
            get { return _unitsProperty.Value.ToString().StartsWith("Imperial"); }
        }

        public string Sample
        {
            get
            {
                // The format value is cast to string, so a non-string value throws
                // InvalidCastException, while null falls through to N/A.
                switch ((string)ImperialFormatProperty.Value)
                {
                    case "Standard":
                        // Each case shows the same example length, 62 feet 7 3/16 inches, written
                        // in that format; the decimal cases round 7.1875 to 1 to 4 places.
                        return "62'7.3/16\"";
                    case "Dash":
                        return "62'-7.3/16\"";
                    case "Space Dash":
                        return "62'-7 3/16\"";
                    case "Stacked Dash":
                        return "62'-7³⁄₁₆\"";
                    case "Stacked":
                        return "62'7³⁄₁₆\"";
                    case "1DecimalPlace":
                        return "62'7.2\"";
                    case "2DecimalPlace":
                        return "62'7.19\"";
                    case "3DecimalPlace":
                        return "62'7.188\"";
                    case "4DecimalPlace":
                        return "62'7.1875\"";
                    default:
                        return "N/A";
                }
            }
        }

        private void _unitsProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the notification is raised here; the getter reads the units value again when
            // the binding asks for it.
            OnPropertyChanged(() => UsingImperialDims);
        }

        private void ImperialFormatProperty_Changed(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => Sample);
        }
    }
}
