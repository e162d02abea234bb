/*
 * Links each weld-prefix option to its matching show-prefix style property and back, for use as a
 * WPF binding converter. Both directions resolve the current style through the service locator on
 * every call, so results follow whichever style is current at that moment. Each direction looks
 * its path up in one of two fixed dictionaries that are exact inverses of each other.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;


namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
    using Microsoft.Practices.ServiceLocation;
    
    [System.Windows.Data.ValueConversion(typeof(Option), typeof(StyleProperty))]
    internal class WeldPrefixToShowWeldPrefixConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Keys are the Option Id values Convert accepts; a pair added here needs its reverse in
        /// the dictionary below, or ConvertBack on the new show path throws.
        /// </summary>
        private readonly Dictionary<string, string> _prefixPropertiesToShowPrefixProperties = new Dictionary<string, string>
        {
            { "Drawing.Welds.FabPrefix", "Drawing.Welds.ShowFabWeldPrefix" },
            { "Drawing.Welds.ErectPrefix", "Drawing.Welds.ShowErectWeldPrefix" },
            { "Drawing.Welds.OffShorePrefix", "Drawing.Welds.ShowOffshoreWeldPrefix" },
            { "Drawing.Welds.FabSupportPrefix", "Drawing.Welds.ShowFabSupportWeldPrefix" },
            { "Drawing.Welds.ErectSupportPrefix", "Drawing.Welds.ShowErectSupportWeldPrefix" },
            { "Drawing.Welds.OffShoreSupportPrefix", "Drawing.Welds.ShowOffshoreSupportWeldPrefix" }
        };
        
        private readonly Dictionary<string, string> _showPrefixPropertiesToPrefixProperties = new Dictionary<string, string>
        {
            { "Drawing.Welds.ShowFabWeldPrefix", "Drawing.Welds.FabPrefix" },
            { "Drawing.Welds.ShowErectWeldPrefix", "Drawing.Welds.ErectPrefix" },
            { "Drawing.Welds.ShowOffshoreWeldPrefix", "Drawing.Welds.OffShorePrefix" },
            { "Drawing.Welds.ShowFabSupportWeldPrefix", "Drawing.Welds.FabSupportPrefix" },
            { "Drawing.Welds.ShowErectSupportWeldPrefix", "Drawing.Welds.ErectSupportPrefix" },
            { "Drawing.Welds.ShowOffshoreSupportWeldPrefix", "Drawing.Welds.OffShoreSupportPrefix" }
        };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            StyleProperty result = null;

            var option = value as Option;
            if (option != null)
            {
                var currentStyleService = ServiceLocator.Current.GetInstance<ICurrentStyleService>();

                // A value that is not an Option yields null, but an Option whose Id is missing
                // from the map throws KeyNotFoundException from the indexer.
                result = currentStyleService.Current.GetStyleProperty(_prefixPropertiesToShowPrefixProperties[option.Id]);
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Option result = null;

            var styleProperty = value as StyleProperty;
            if (styleProperty != null)
            {
                var currentStyleService = ServiceLocator.Current.GetInstance<ICurrentStyleService>();

                // The looked-up property is the prefix one, not the show one; for example a bound
                // ShowFabWeldPrefix path fetches Drawing.Welds.FabPrefix, which becomes the
                // returned Option labelled with its display name.
                var showStyleProperty = currentStyleService.Current.GetStyleProperty(_showPrefixPropertiesToPrefixProperties[styleProperty.Path]);

                result = new Option(showStyleProperty.Descriptor.DisplayName, showStyleProperty, false, null);
            }

            return result;
        }
    }
}
