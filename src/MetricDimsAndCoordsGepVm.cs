/*
 * View model for a metric dimensions group. It follows the style's units property to report
 * whether metric units are in use, and follows the group's first displayable to show a sample in
 * the chosen metric format. The units subscription is made in the constructor; the format
 * subscription is made only when Group is assigned, so Sample can be read only after that.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MetricDimsAndCoordsGepVm : BindableBase
    {
        private IDisplayGroup _group;
        private readonly StyleProperty _unitsProperty;

        public IDisplayGroup Group
        {
            get { return _group; }
            set
            {
                _group = value;
                // The constructor has already dereferenced Style, so this guard returns only if
                // Style is later set to null.
                if (Style == null)
                    return;

                // The first displayable is taken as the format property; an empty list throws, and
                // an item that is not a StyleProperty leaves Property null.
                Property = _group.Displayables[0].DisplayableItem as StyleProperty;

                Property.PropertyChanged += Property_PropertyChanged;
            }
        }

        private void Property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => Sample);
        }

        public MetricDimsAndCoordsGepVm()
        {
            ICurrentStyleService currentStyleService = ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            Style = currentStyleService.Current;

            _unitsProperty = Style.GetStyleProperty("Drawing.Controls.Units");
            _unitsProperty.PropertyChanged += _unitsProperty_PropertyChanged;
        }

        public IStyleModel Style { get; internal set; }

        public StyleProperty Property { get; internal set; }

        public bool UsingMetricDims
        {
            // Exact complement of the imperial view model's test: any units text not starting with
            // "Imperial" counts as metric.
            get { return !_unitsProperty.Value.ToString().StartsWith("Imperial"); }
        }

        public string Sample
        {
            get
            {
                // Worked example: "mm" gives 1234, "m" gives 1.234 for the same length, and "10th
                // mm" adds one decimal, giving 1234.5; null or unknown values show N/A.
                switch ((string)Property.Value)
                {
                    case "mm":
                        return "1234";
                    case "m":
                        return "1.234";
                    case "10th mm":
                        return "1234.5";
                    default:
                        return "N/A";
                }
            }
        }

        private void _unitsProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => UsingMetricDims);
        }
    }
}
