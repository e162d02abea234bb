/*
 * Holds a fixed catalogue of six weld enclosure styles, each pairing an enum value with extended
 * and special flags and an icon. The static constructor fills the shared list once, and the
 * private constructor means no other instances exist. Get looks a style up by enum value in that
 * list. HasTopRight and HasBottomRight derive the corner layout from the enum value alone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    internal class EnclosureStyle
    {
        /// <summary>
        /// Simple is the one style that is neither extended nor special, Extended is extended but
        /// not special, and the four Special variants are both.
        /// </summary>
        static EnclosureStyle()
        {
            EnclosureStyles.Add(new EnclosureStyle(EnclosureStyleEnum.Simple, false, false,
                Images.Icon(EnclosureStyleEnum.Simple)));
            EnclosureStyles.Add(new EnclosureStyle(EnclosureStyleEnum.Special1Top1Bottom, true, true,
                Images.Icon(EnclosureStyleEnum.Special1Top1Bottom)));
            EnclosureStyles.Add(new EnclosureStyle(EnclosureStyleEnum.Special1Top2Bottom, true, true,
                Images.Icon(EnclosureStyleEnum.Special1Top2Bottom)));
            EnclosureStyles.Add(new EnclosureStyle(EnclosureStyleEnum.Special2Top1Bottom, true, true,
                Images.Icon(EnclosureStyleEnum.Special2Top1Bottom)));
            EnclosureStyles.Add(new EnclosureStyle(EnclosureStyleEnum.Special2Top2Bottom, true, true,
                Images.Icon(EnclosureStyleEnum.Special2Top2Bottom)));
            EnclosureStyles.Add(new EnclosureStyle(EnclosureStyleEnum.Extended, true, false,
                Images.Icon(EnclosureStyleEnum.Extended)));
        }

        private readonly EnclosureStyleEnum _style;
        private readonly bool _isExtended;
        private readonly bool _isSpecial;
        private readonly Drawing _image;

        /// <summary>
        /// Static field initialisers run before the static constructor body, so the list exists
        /// when the entries are added.
        /// </summary>
        private static readonly List<EnclosureStyle> _enclosureStyles = new List<EnclosureStyle>();

        public static List<EnclosureStyle> EnclosureStyles
        {
            get { return _enclosureStyles; }
        }

        public EnclosureStyleEnum Style
        {
            get { return _style; }
        }

        public bool IsExtended
        {
            get { return _isExtended; }
        }

        public bool IsSpecial
        {
            get { return _isSpecial; }
        }

        /// <summary>
        /// Given the flags set in the static constructor, only the Extended entry reads true.
        /// </summary>
        public bool IsNonSpecial
        {
            get { return IsExtended && !IsSpecial; }
        }

        public Drawing Image
        {
            get { return _image; }
        }

        /// <summary>
        /// Example: Special2Top1Bottom has a top-right part but no bottom-right one, and
        /// Special1Top2Bottom is the reverse.
        /// </summary>
        public bool HasTopRight
        {
            get { return Style == EnclosureStyleEnum.Special2Top1Bottom || Style == EnclosureStyleEnum.Special2Top2Bottom; }
        }

        public bool HasBottomRight
        {
            get { return Style == EnclosureStyleEnum.Special1Top2Bottom || Style == EnclosureStyleEnum.Special2Top2Bottom; }
        }

        /// <summary>
        /// Linear search of the six entries; FirstOrDefault returns null for an enum value not in
        /// the catalogue.
        /// </summary>
        public static EnclosureStyle Get(EnclosureStyleEnum style)
        {
            return EnclosureStyles.FirstOrDefault(x => x.Style == style);
        }

        private EnclosureStyle(EnclosureStyleEnum style, bool isExtended, bool isSpecial, Drawing image)
        {
            _style = style;
            _isExtended = isExtended;
            _isSpecial = isSpecial;
            _image = image;
        }

        public override string ToString()
        {
            return Style.ToString();
        }
    }
}
