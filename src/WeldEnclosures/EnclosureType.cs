/*
 * Describes the enclosure type values a style allows, taken from the valid values of two
 * descriptors. The erection-weld enclosure property supplies non-extended types, and the
 * EnclosureType member of the weld enclosures collection supplies extended ones. Four static lists
 * are built lazily on first read from the style current at that moment, then cached. Instances
 * compare by value and both flags, so the same string from each source counts as two different
 * types.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Microsoft.Practices.ServiceLocation;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    internal class EnclosureType : IEquatable<EnclosureType>
    {
        private readonly string _value;
        private readonly bool _isExtended;
        private readonly bool _isSpecial;
        private readonly string _displayName;

        private static List<EnclosureType> _simpleEnclosureTypes;
        private static List<EnclosureType> _nonSpecialEnclosureTypes;
        private static List<EnclosureType> _specialEnclosureTypes;
        private static List<EnclosureType> _allEnclosureTypes;

        /// <summary>
        /// An extended value is special when it starts with Special in any case; a non-extended
        /// value is never special. Example: SpecialA with isExtended true gives IsSpecial true and
        /// IsNonSpecial false, while with isExtended false both are false.
        /// </summary>
        private EnclosureType(ValidValue validValue, bool isExtended)
        {
            _isExtended = isExtended;
            _isSpecial = isExtended && validValue.Value.StartsWith("Special", StringComparison.OrdinalIgnoreCase);
            _value = validValue.Value;
            _displayName = validValue.DisplayName;
        }

        public static List<EnclosureType> SimpleEnclosureTypes
        {
            get
            {
                // Built once; every later read returns the same list object, so a later change of
                // current style is not reflected in it.
                if (_simpleEnclosureTypes == null)
                {
                    _simpleEnclosureTypes = new List<EnclosureType>();
                    IStyleModel currentStyle = ServiceLocator.Current.GetInstance<ICurrentStyleService>().Current;
                    // The descriptor is cast to StringStylePropertyDescriptor, which throws
                    // InvalidCastException if it is of another type.
                    foreach (
                        var validValue in
                            ((StringStylePropertyDescriptor)
                                currentStyle.GetStyleProperty("Drawing.Welds.ErectWeldEnclosure").Descriptor).ValidValues)
                    {
                        var eType = new EnclosureType(validValue, false);
                        _simpleEnclosureTypes.Add(eType);
                    }
                }

                return _simpleEnclosureTypes;
            }   
        }

        public static List<EnclosureType> NonSpecialEnclosureTypes
        {
            get
            {
                // Same source as SpecialEnclosureTypes, keeping the extended values that do not
                // start with Special, so the two lists together cover every extended value.
                if (_nonSpecialEnclosureTypes == null)
                {
                    _nonSpecialEnclosureTypes = new List<EnclosureType>();
                    IStyleModel currentStyle = ServiceLocator.Current.GetInstance<ICurrentStyleService>().Current;
                    foreach (
                        var validValue in
                            ((StringStylePropertyDescriptor)
                                ((StyleCollectionNode)currentStyle.GetStyleNode("Drawing.Welds.WeldEnclosures"))
                                .GetMemberPropertyDescriptor("EnclosureType"))
                            .ValidValues)
                    {
                        var eType = new EnclosureType(validValue, true);
                        if (eType.IsNonSpecial)
                        {
                            _nonSpecialEnclosureTypes.Add(eType);
                        }
                    }
                }

                return _nonSpecialEnclosureTypes;
            }   
        }
          
        public static List<EnclosureType> SpecialEnclosureTypes
        {
            get
            {
                // Keeps only extended values whose text starts with Special, case ignored.
                if (_specialEnclosureTypes == null)
                {
                    _specialEnclosureTypes = new List<EnclosureType>();
                    IStyleModel currentStyle = ServiceLocator.Current.GetInstance<ICurrentStyleService>().Current;
                    foreach (
                        var validValue in
                            ((StringStylePropertyDescriptor)
                                ((StyleCollectionNode)currentStyle.GetStyleNode("Drawing.Welds.WeldEnclosures"))
                                .GetMemberPropertyDescriptor("EnclosureType"))
                            .ValidValues)
                    {
                        var eType = new EnclosureType(validValue, true);
                        if (eType.IsSpecial)
                        {
                            _specialEnclosureTypes.Add(eType);
                        }
                    }
                }

                return _specialEnclosureTypes;
            }
        }

        public static List<EnclosureType> AllEnclosureTypes
        {
            get
            {
                // Non-extended values come first, then every extended value unfiltered in
                // descriptor order, special and non-special as they come. These are new instances,
                // but they compare equal to the matching entries of the other three lists.
                if (_allEnclosureTypes == null)
                {
                    _allEnclosureTypes = new List<EnclosureType>();
                    IStyleModel currentStyle = ServiceLocator.Current.GetInstance<ICurrentStyleService>().Current;
                    foreach (
                        var validValue in
                            ((StringStylePropertyDescriptor)
                                currentStyle.GetStyleProperty("Drawing.Welds.ErectWeldEnclosure").Descriptor).ValidValues)
                    {
                        var eType = new EnclosureType(validValue, false);
                        _allEnclosureTypes.Add(eType);
                    }
                    foreach (
                        var validValue in
                            ((StringStylePropertyDescriptor)
                                ((StyleCollectionNode)currentStyle.GetStyleNode("Drawing.Welds.WeldEnclosures"))
                                .GetMemberPropertyDescriptor("EnclosureType"))
                            .ValidValues)
                    {
                        var eType = new EnclosureType(validValue, true);
                        _allEnclosureTypes.Add(eType);
                    }
                }

                return _allEnclosureTypes;
            }
        }

        public bool IsExtended
        {
            get { return _isExtended; }
        }

        public bool IsSpecial
        {
            get { return _isSpecial; }
        }

        public bool IsNonSpecial
        {
            get { return IsExtended && !IsSpecial; }
        }
 
        public string Value
        {
            get { return _value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Computed on each read by passing this instance to Images.Icon; nothing is cached here.
        /// </summary>
        public Drawing Image
        {
            get { return Images.Icon(this); }
        }

        /// <summary>
        /// ReferenceEquals covers the same-instance and both-null cases, and the object casts keep
        /// the null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(EnclosureType enclosureType1, EnclosureType enclosureType2)
        {
            if (ReferenceEquals(enclosureType1, enclosureType2))
            {
                return true;
            }

            if ((object)enclosureType1 == null || (object)enclosureType2 == null)
            {
                return false;
            }

            return enclosureType1.Equals(enclosureType2);
        }

        public static bool operator !=(EnclosureType enclosureType1, EnclosureType enclosureType2)
        {
            return !(enclosureType1 == enclosureType2);
        }

        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// The as cast makes null and any non-EnclosureType argument compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var eType = obj as EnclosureType;
            if (eType == null)
            {
                return false;
            }

            return Equals(eType);
        }

        /// <summary>
        /// Hashes Value alone, which stays consistent with Equals because equal instances always
        /// share Value. Example: with a Value hash of h the result is 17*23 + h = 391 + h, wrapping
        /// on overflow in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash*23 + Value.GetHashCode();
            return hash;
        }

        /// <summary>
        /// other == null goes through the operator above, which returns false for a non-null
        /// instance without calling back into this method. Value uses ordinal, case-sensitive
        /// string equality, unlike the case-insensitive Special prefix test.
        /// </summary>
        public bool Equals(EnclosureType other)
        {
            if (other == null)
            {
                return false;
            }

            return Value.Equals(other.Value) && 
                   IsExtended == other.IsExtended &&
                   IsSpecial == other.IsSpecial;
        }
    }
}
