namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    using System.Windows.Media;
    using GalleryImages;
    using Microsoft.Practices.ServiceLocation;

    /// <summary>
    /// Static class to get resources from the <see cref="IGalleryImageService"/>.
    /// </summary>
    internal static class Images
    {
        /// <summary>
        /// The path to the weld enclosure type option.
        /// </summary>
        private const string OPTION_PATH = @"Drawing.Welds.WeldEnclosures.WeldEnclosure.EnclosureType";

        /// <summary>
        /// Weld enclosure type icon suffix
        /// </summary>
        private const string ICON = @"-icon";

        /// <summary>
        /// Returns an image for the combination of <paramref name="enclosureType"/> and <paramref name="enclosureStyle"/>.
        /// </summary>
        /// <param name="enclosureType">The <see cref="EnclosureType"/>.</param>
        /// <param name="enclosureStyle">The <see cref="EnclosureStyle"/>.</param>
        /// <returns>A <see cref="Drawing"/> for the combination.</returns>
        public static Drawing Image(EnclosureType enclosureType, EnclosureStyle enclosureStyle)
        {
            IGalleryImageService galleryImageService = ServiceLocator
                .Current
                .GetInstance<IGalleryImageService>();

            // The image key is the style's Style text, a hyphen and the type's Value; both
            // arguments must be non-null.
            return galleryImageService.GetOptionValueImage(OPTION_PATH, enclosureStyle.Style + "-" + enclosureType.Value);
        }

        /// <summary>
        /// Returns an icon for <paramref name="enclosureType"/>.
        /// </summary>
        /// <param name="enclosureType">The <see cref="EnclosureType"/>.</param>
        /// <returns>A <see cref="Drawing"/> for the type.</returns>
        public static Drawing Icon(EnclosureType enclosureType)
        {
            IGalleryImageService galleryImageService = ServiceLocator
                .Current
                .GetInstance<IGalleryImageService>();

            // Type icons use the style StyleForType picks for the type, plus the "-icon" suffix.
            return galleryImageService.GetOptionValueImage(OPTION_PATH, StyleForType(enclosureType) + "-" + enclosureType.Value + ICON);
        }

        /// <summary>
        /// Returns an icon for <paramref name="enclosureStyle"/>.
        /// </summary>
        /// <param name="enclosureStyle">The <see cref="EnclosureStyleEnum"/>.</param>
        /// <returns>A <see cref="Drawing"/> for the style.</returns>
        public static Drawing Icon(EnclosureStyleEnum enclosureStyle)
        {
            IGalleryImageService galleryImageService = ServiceLocator
                .Current
                .GetInstance<IGalleryImageService>();

            // The enum name forms the key, so Extended gives "Extended-Square-icon".
            return galleryImageService.GetOptionValueImage(OPTION_PATH, enclosureStyle + "-" + IconTypeForStyle(enclosureStyle) + ICON);
        }

        /// <summary>
        /// Gets the <see cref="EnclosureStyleEnum"/> for <paramref name="enclosureType" />.
        /// </summary>
        /// <param name="enclosureType">The enclosure type.</param>
        /// <returns>The <see cref="EnclosureStyleEnum"/></returns>
        private static EnclosureStyleEnum StyleForType(EnclosureType enclosureType)
            {
            if (enclosureType.IsExtended)
            {
                // Every special extended type shares the Special2Top2Bottom icon.
                return enclosureType.IsNonSpecial ? EnclosureStyleEnum.Extended : EnclosureStyleEnum.Special2Top2Bottom;
            }

            return EnclosureStyleEnum.Simple;
        }

        /// <summary>
        /// Gets the "enclosure type" for <paramref name="enclosureStyle" />.
        /// </summary>
        /// <param name="enclosureStyle">The enclosure style</param>
        /// <returns>The enclosure type symbol name</returns>
        private static string IconTypeForStyle(EnclosureStyleEnum enclosureStyle)
            {
            switch (enclosureStyle)
            {
                case EnclosureStyleEnum.Extended:
                    return @"Square";

                case EnclosureStyleEnum.Simple:
                    return @"Default Circle";

                // All special styles share the SpecialSquare icon.
                default:
                    return @"SpecialSquare";
            }
        }
    }
}
