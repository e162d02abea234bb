/*
 * Models one segment of an extended weld enclosure inside an editor view model. Each segment has
 * an attribute name, a width, and either a special corner position or a numbered ordinary
 * position. Code outside the class creates segments only through the static Get factories, because
 * the constructors are private. Both factories run the shared constructor, which reads the current
 * style and builds the lists of allowed attribute names. Edits to position, width or name call the
 * owner's UpdateStyle, and a name edit also raises notifications on every segment in the owner's
 * ExtendedEnclosure, because their list-visibility and IsOnlyWeldNumber getters depend on all the
 * other segments.
 */
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Properties;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    internal class ExtendedEnclosureSegment : BindableBase, IEquatable<ExtendedEnclosureSegment>
    {
        /// <summary>
        /// Attribute value that marks a weld-number segment; every comparison against it ignores
        /// case.
        /// </summary>
        private const string WELD_NUMBER = "WELD-NUMBER";

        private string _attributeName;
        private int _width;
        /// <summary>
        /// A negative value, set to -1 by the special constructor, marks the segment as special;
        /// see IsSpecial.
        /// </summary>
        private int _nonSpecialPosition;
        private readonly WeldEnclosuresControlVm _owner;
        private readonly SpecialPositionEnum _specialPosition;
        private ObservableCollection<ValidAttributeName> _validExtendedAttributeNames;
        private ObservableCollection<ValidAttributeName> _validSpecialAttributeNames;
        private readonly IStyleModel _style;

        #region Constructors
        /// <summary>
        /// The style must be read before SetUpAttributeNames, and AttributeName is assigned last
        /// because its setter uses _style, the name lists and Owner. Since _attributeName starts as
        /// null, even an empty name differs from it, so the setter always runs and calls
        /// Owner.UpdateStyle here.
        /// </summary>
        private ExtendedEnclosureSegment(WeldEnclosuresControlVm owner, string attributeName)
        {
            _owner = owner;
            _style = ServiceLocator.Current.GetInstance<ICurrentStyleService>().Current;
            SetUpAttributeNames();
            AttributeName = attributeName ?? string.Empty;
        }

        /// <summary>
        /// _specialPosition is only assigned after the chained constructor, so it still holds its
        /// default while the shared constructor sets AttributeName. Setting NonSpecialPosition from
        /// 0 to -1 counts as a change and calls UpdateStyle.
        /// </summary>
        private ExtendedEnclosureSegment(string attributeName, SpecialPositionEnum specialPosition, int width, WeldEnclosuresControlVm owner)
            : this(owner, attributeName)
        {
            _specialPosition = specialPosition;
            NonSpecialPosition = -1;
            Width = width;
        }

        /// <summary>
        /// A nonSpecialPosition of 0 or a width of 0 equals the field's default, so those setters
        /// make no UpdateStyle call.
        /// </summary>
        private ExtendedEnclosureSegment(string attributeName, int nonSpecialPosition, int width, WeldEnclosuresControlVm owner)
            : this(owner, attributeName)
        {
            _specialPosition = SpecialPositionEnum.None;
            NonSpecialPosition = nonSpecialPosition;
            Width = width;
        }

        /// <summary>
        /// Reads the valid values of the AttributeName property on the
        /// "Drawing.Welds.WeldEnclosures" style node and sorts them by display name. Both
        /// collections are filled from the same list, so they hold the same ValidAttributeName
        /// objects and share their IsVisible flags. Only the special list gets an extra
        /// default-constructed entry inserted at index 0.
        /// </summary>
        private void SetUpAttributeNames()
        {
            var allNames = new List<ValidAttributeName>();
            var weldEnclosureNode = (StyleCollectionNode)_style.GetStyleNode("Drawing.Welds.WeldEnclosures");
            var attributeNameProp = (StringStylePropertyDescriptor)weldEnclosureNode.GetMemberPropertyDescriptor("AttributeName");

            foreach (var validValue in attributeNameProp.ValidValues)
                allNames.Add(new ValidAttributeName(validValue, _style));

            allNames.Sort(CompareValidAttributeNames);

            _validExtendedAttributeNames = new ObservableCollection<ValidAttributeName>(allNames);
            _validSpecialAttributeNames = new ObservableCollection<ValidAttributeName>(allNames);
            _validSpecialAttributeNames.Insert(0, new ValidAttributeName());
        }

        /// <summary>
        /// Sorts by display name through AttributeUtilities.CompareAttributeNames rather than by
        /// the raw attribute value.
        /// </summary>
        private static int CompareValidAttributeNames(ValidAttributeName attributeName1, ValidAttributeName attributeName2)
        {
            return AttributeUtilities.CompareAttributeNames(attributeName1.DisplayName, attributeName2.DisplayName);
        }
        #endregion

        #region Private Methods
        private void RaiseAllPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // NOTE: OnPropertyChanged will crash if Owner is null. This happens because the UI makes bindings in multiple passes.
            // In the first binding pass, all items are added to the ExtendedEnclosureOrderedList. This fires ListChanged, which 
            // recreates the Entries and Rows collections. In the second binding pass, these properties that we are trying to set here
            // may also get set (e.g. AttributeName). In the second binding pass, Owner is not yet set because the Entries and Rows are
            // not yet recreated. So in some instances, we want to defer calling OnPropertyChanged until the Owner is set.
            if (Owner != null && Owner.ExtendedEnclosure != null)
            {
                // The notification is raised on every segment, this one included, because each
                // segment's getters read the whole collection.
                foreach (var segment in Owner.ExtendedEnclosure)
                    segment.OnPropertyChanged(propertyExpression);
            }
        }
        #endregion

        #region Properties
        public SpecialPositionEnum SpecialPosition
        {
            get { return _specialPosition; }
        }

        public int NonSpecialPosition
        {
            get { return _nonSpecialPosition; }
            set
            {
                // UpdateStyle runs only on a real change, so assigning the same position again
                // does not rebuild the style.
                if (_nonSpecialPosition != value)
                {
                    _nonSpecialPosition = value;
                    Owner.UpdateStyle();
                }
            }
        }

        /// <summary>
        /// A special segment reports its corner enum's integer value; an ordinary segment reports
        /// its ordinal.
        /// </summary>
        public int Position
        {
            get 
            {
                if (IsSpecial)
                    return (int)SpecialPosition;

                return NonSpecialPosition;
            }
        }

        public WeldEnclosuresControlVm Owner
        {
            get { return _owner; }
        }
        #endregion Properties

        #region Public methods
        /// <summary>
        /// Creates a corner segment; its NonSpecialPosition becomes -1.
        /// </summary>
        public static ExtendedEnclosureSegment Get(string attributeName, SpecialPositionEnum specialPosition, int width, WeldEnclosuresControlVm owner)
        {
            return new ExtendedEnclosureSegment(attributeName, specialPosition, width, owner);
        }

        /// <summary>
        /// Creates an ordinary segment at the given ordinal.
        /// </summary>
        public static ExtendedEnclosureSegment Get(string attributeName, int nonSpecialPosition, int width, WeldEnclosuresControlVm owner)
        {
            return new ExtendedEnclosureSegment(attributeName, nonSpecialPosition, width, owner);
        }
        #endregion

        #region Segment Data to Display in GUI
        public string AttributeName
        {
            get { return _attributeName; }
            set
            {
                if (value != _attributeName)
                {
                    if (value != null)
                    {
                        // The name is mapped through the project manager attribute map. If the map
                        // returns null or empty, the raw value is kept; otherwise the mapped
                        // ISOGEN name is stored.
                        var isogenAttribute = _style.ProjectManagerStyle.AttributeMap.GetIsogenAttribute(value);
                        _attributeName = string.IsNullOrEmpty(isogenAttribute) ? value : isogenAttribute;
                    }
                    else
                        _attributeName = string.Empty;

                    // These collections are getters which rely on this code behind value (AttributeName)
                    RaiseAllPropertyChanged(() => ValidExtendedAttributeNames);
                    RaiseAllPropertyChanged(() => ValidSpecialAttributeNames);

                    // This property is also a getter which relies on all other entry/segments values
                    RaiseAllPropertyChanged(() => IsOnlyWeldNumber);
                    // Called after the notifications, so the style is rebuilt with the new name
                    // already stored.
                    Owner.UpdateStyle();
                }
            }
        }

        /// <summary>
        /// An empty name means no attribute is chosen; the constructors turn null into empty.
        /// </summary>
        public bool IsAttributeSet
        {
            get { return !string.IsNullOrEmpty(AttributeName); }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    Owner.UpdateStyle();
                }
            }
        }

        /// <summary>
        /// A width of 0 means automatic sizing. In the setter, null or empty input is ignored, the
        /// Auto resource text gives 0, and other text is parsed. Examples: "12" gives 12, and "abc"
        /// gives 0 because a failed TryParse leaves width at 0.
        /// </summary>
        public string WidthString
        {
            get { return Width == 0 ? "Auto" : Width.ToString(); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                int width = 0;
                if (value != Resources.Auto)
                    int.TryParse(value, out width);

                Width = width;
            }
        }

        /// <summary>
        /// Derived solely from NonSpecialPosition; the special constructor sets it to -1.
        /// </summary>
        public bool IsSpecial
        {
            get { return NonSpecialPosition < 0; }
        }

        /// <summary>
        /// True only when this segment holds WELD-NUMBER and no other segment does. For example, if
        /// two segments both hold WELD-NUMBER, both return false.
        /// </summary>
        public bool IsOnlyWeldNumber
        {
            get
            {
                bool isOnlyWeldNumber = AttributeName.Equals(WELD_NUMBER, StringComparison.OrdinalIgnoreCase);
                if (isOnlyWeldNumber)
                {
                    foreach (var segment in Owner.ExtendedEnclosure)
                    {
                        if (!ReferenceEquals(segment, this) && segment.AttributeName.Equals(WELD_NUMBER, StringComparison.OrdinalIgnoreCase))
                        {
                            isOnlyWeldNumber = false;
                            break;
                        }
                    }
                }
                return isOnlyWeldNumber;
            }
        }

        /// <summary>
        /// Ties count as highest: with two segments at position 2, both return true. Every segment
        /// in the collection takes part, including any special ones at -1.
        /// </summary>
        public bool IsHighestNonSpecialPosition
        {
            get
            {
                bool isHighestPosition = true;

                foreach (var segment in Owner.ExtendedEnclosure)
                {
                    if (!ReferenceEquals(segment, this) && segment.NonSpecialPosition > NonSpecialPosition)
                    {
                        isHighestPosition = false;
                        break;
                    }
                }

                return isHighestPosition;
            }
        }

        /// <summary>
        /// Ties count as lowest. Any segment in the collection at -1 is lower than any ordinal of 0
        /// or more.
        /// </summary>
        public bool IsLowestNonSpecialPosition
        {
            get
            {
                bool isLowestPosition = true;

                foreach (var segment in Owner.ExtendedEnclosure)
                {
                    if (!ReferenceEquals(segment, this) && segment.NonSpecialPosition < NonSpecialPosition)
                    {
                        isLowestPosition = false;
                        break;
                    }
                }

                return isLowestPosition;
            }
        }

        /// <summary>
        /// If no other segment holds WELD-NUMBER, only the WELD-NUMBER entry stays visible, which
        /// makes this segment take it. Once another segment holds it, all entries become visible.
        /// </summary>
        public ObservableCollection<ValidAttributeName> ValidExtendedAttributeNames
        {
            get
            {
                var segmentIsAlreadyWeldNumber = false;

                foreach (var segment in Owner.ExtendedEnclosure)
                {
                    if (!ReferenceEquals(segment, this)
                        && segment.AttributeName.Equals(WELD_NUMBER, StringComparison.OrdinalIgnoreCase))
                    {
                        segmentIsAlreadyWeldNumber = true;
                    }
                }

                // These entries are the same objects as in the special list, so this also changes
                // their visibility there until that getter runs again.
                foreach (var validAttributeName in _validExtendedAttributeNames)
                    validAttributeName.IsVisible = segmentIsAlreadyWeldNumber || validAttributeName.Value.Equals(WELD_NUMBER, StringComparison.OrdinalIgnoreCase);

                return _validExtendedAttributeNames;
            }
        }

        public ObservableCollection<ValidAttributeName> ValidSpecialAttributeNames
        {
            get
            {
                foreach (var validAttributeName in _validSpecialAttributeNames)
                {
                    // Other segments are told apart by SpecialPosition, not by reference. An entry
                    // is visible when a segment at another special position holds WELD-NUMBER, or
                    // when the entry is WELD-NUMBER itself. Empty-valued entries are also hidden
                    // for TopLeft and BottomLeft. Example: for TopRight with WELD-NUMBER held at
                    // TopLeft, every entry shows, including an empty one.
                    validAttributeName.IsVisible = (Owner.ExtendedEnclosure.FirstOrDefault(x => x.SpecialPosition != this.SpecialPosition && x.AttributeName.Equals(WELD_NUMBER, StringComparison.OrdinalIgnoreCase)) != null || validAttributeName.Value.Equals(WELD_NUMBER, StringComparison.OrdinalIgnoreCase)) &&
                                                        (validAttributeName.Value.Length != 0 || (SpecialPosition != SpecialPositionEnum.TopLeft && SpecialPosition != SpecialPositionEnum.BottomLeft));
                }

                return _validSpecialAttributeNames;
            }
        }

        /// <summary>
        /// Ordinary segments and the two left corners fit every style; the right corners fit only
        /// when the style provides them.
        /// </summary>
        public bool IsValidForStyle(EnclosureStyle enclosureStyle)
        {
            if (!IsSpecial)
                return true;

            if (SpecialPosition == SpecialPositionEnum.TopLeft || SpecialPosition == SpecialPositionEnum.BottomLeft)
                return true;

            if (SpecialPosition == SpecialPositionEnum.TopRight && enclosureStyle.HasTopRight)
                return true;

            if (SpecialPosition == SpecialPositionEnum.BottomRight && enclosureStyle.HasBottomRight)
                return true;

            return false;
        }
        #endregion

        #region IEquatable
        public override bool Equals(object obj)
        {
            var otherEntry = obj as ExtendedEnclosureSegment;

            if (otherEntry == null)
                return false;

            return Equals(otherEntry);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            // The case-insensitive comparer matches the case-insensitive Equals, so names
            // differing only in case hash alike. The hash is built from settable properties, so it
            // changes when they are edited.
            hash = hash * 23 + StringComparer.OrdinalIgnoreCase.GetHashCode(AttributeName);
            hash = hash * 23 + SpecialPosition.GetHashCode();
            hash = hash * 23 + NonSpecialPosition.GetHashCode();
            hash = hash * 23 + Width.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Owner is not compared; two segments with equal name, positions and width are equal even
        /// under different owners.
        /// </summary>
        public bool Equals(ExtendedEnclosureSegment other)
        {
            if (other == null)
                return false;

            return AttributeName.Equals(other.AttributeName, StringComparison.OrdinalIgnoreCase)
                && SpecialPosition == other.SpecialPosition
                && NonSpecialPosition == other.NonSpecialPosition
                && Width == other.Width;
        }
        #endregion IEquatable
    }
}
