/*
 * Builds the editable model of one category's extended weld enclosure from the weld-enclosure
 * style collection and keeps it in step with the owning view model. The Get factory creates the
 * instance and sets the owner first, because the property setters call into it. It then reads
 * every node of the category and fixes the first extended enclosure type found. It collects
 * special or numbered non-special segments, works out a style from which right-hand positions
 * appear, and normalises positions. Last, it sets EnclosureStyle and subscribes to the owner's
 * PropertyChanged, after which style and type changes made on the owner flow back through
 * OwnerPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Properties;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    /// <summary>
    ///     A view model corresponding to a set of simple or extended enclosures defined in the control panel data.
    /// </summary>
    internal class ExtendedEnclosure : BindableBase, IEnumerable<ExtendedEnclosureSegment>, IEquatable<ExtendedEnclosure>
    {
        /// <summary>
        /// Holds both special and non-special segments; SegmentsByPosition only ever returns a
        /// sorted, filtered copy, while the enumerators expose this live list.
        /// </summary>
        private readonly List<ExtendedEnclosureSegment> _enclosureSegments = new List<ExtendedEnclosureSegment>();

        /// <summary>
        ///     The style for this enclosure.
        /// </summary>
        private readonly IStyleModel _style;

        /// <summary>
        ///     The collection of enclosure nodes for the category
        /// </summary>
        private readonly StyleCollectionNode _weldEnclosuresCollectionNode;

        /// <summary>
        /// Null whenever the chosen style is not extended.
        /// </summary>
        private EnclosureStyle _enclosureStyle;
        /// <summary>
        /// Null whenever the chosen type is not extended.
        /// </summary>
        private EnclosureType _enclosureType;
        private bool _forceAllWeldsAsSpecial;

        /// <summary>
        ///     Owner view model.
        /// </summary>
        private WeldEnclosuresControlVm _owner;

        /// <summary>
        /// Default attribute for the first segment or a left-hand corner, and the only node
        /// attribute from which ForceAllWeldsAsSpecial is read.
        /// </summary>
        private const string WELD_NUMBER = "WELD-NUMBER";

        /// <summary>
        ///     Cannot be used outside the factory.
        /// </summary>
        private ExtendedEnclosure()
        {
            // Resolved once at construction, so the instance keeps whichever style was current
            // when it was built.
            _style = ServiceLocator.Current.GetInstance<ICurrentStyleService>()
                .Current;
            // A direct cast, so a node of any other type throws InvalidCastException here.
            _weldEnclosuresCollectionNode =
                (StyleCollectionNode)_style.GetStyleNode("Drawing.Welds.WeldEnclosures");

            AddNewSegmentCommand = new DelegateCommand(DoAddNewSegmentCommand);
            RemoveSegmentCommand = new DelegateCommand<ExtendedEnclosureSegment>(DoRemoveSegmentCommand);
        }

        /// <summary>
        ///     Gets the command to add a new extended enclosure segment. 
        /// </summary>
        public ICommand AddNewSegmentCommand
        {
            get; private set;
        }

        /// <summary>
        ///     Gets the command to remove an extended enclosure segment
        /// </summary>
        public ICommand RemoveSegmentCommand
        {
            get; private set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether to report all welds inside the enclosure as special
        /// </summary>
        public bool ForceAllWeldsAsSpecial
        {
            get
            {
                return _forceAllWeldsAsSpecial;
            }

            set
            {
                _forceAllWeldsAsSpecial = value;
                // Every assignment asks the owner to rebuild its style, even when the value is
                // unchanged, so _owner must already be set.
                _owner.UpdateStyle();
            }
        }

        /// <summary>
        ///     The current enclosure type for this enclosure.
        /// </summary>
        public EnclosureType EnclosureType
        {
            get
            {
                return _enclosureType;
            }

            private set
            {
                // A null value always passes this check and a non-extended type is stored as null,
                // so clearing re-raises both notifications even when the type was already null.
                if ((value == null) || (value!=_enclosureType))
                {
                    if ((value == null) || !value.IsExtended)
                    {
                        _enclosureType = null;
                    }
                    else
                    {
                        _enclosureType = value;
                    }

                    OnPropertyChanged(() => EnclosureType);
                    OnPropertyChanged(() => SegmentsByPosition);
                }
            }
        }

        /// <summary>
        ///     The current enclosure style for this enclosure.
        /// </summary>
        public EnclosureStyle EnclosureStyle
        {
            get
            {
                return _enclosureStyle;
            }

            private set
            {
                // A null or non-extended style resets the owner to its first simple type. An
                // extended style switches the owner's type only when it is null or its special
                // flag disagrees. For example, choosing a special style while a non-special type
                // is set moves the owner to the first special type.
                if (value != _enclosureStyle)
                {
                    if ((value == null) || !value.IsExtended)
                    {
                        _enclosureStyle = null;
                        _owner.EnclosureType = EnclosureType.SimpleEnclosureTypes[0];
                    }
                    else
                    {
                        _enclosureStyle = value;
                        if ((EnclosureType == null) || (EnclosureType.IsSpecial != _enclosureStyle.IsSpecial))
                        {
                            if (_enclosureStyle.IsSpecial)
                            {
                                _owner.EnclosureType = EnclosureType.SpecialEnclosureTypes[0];
                            }
                            else
                            {
                                _owner.EnclosureType = EnclosureType.NonSpecialEnclosureTypes[0];
                            }
                        }
                    }

                    OnPropertyChanged(() => EnclosureStyle);
                    OnPropertyChanged(() => SegmentsByPosition);
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the enclosure is full, so that no new segment can be added.
        /// </summary>
        /// <remarks>Segments can be added when the enclosure style is non special and there are fewer segments than the upper bound.</remarks>
        public bool IsFull
        {
            get
            {
                // Counts every segment against the upper bound of the NonSpecialPosition
                // descriptor. With a bound of 4, four segments make the enclosure full, and any
                // style that is null or special is always full.
                return (EnclosureStyle == null) ||
                       (!EnclosureStyle.IsNonSpecial) ||
                       !(_enclosureSegments.Count < ((IntStylePropertyDescriptor)_weldEnclosuresCollectionNode.GetMemberPropertyDescriptor("NonSpecialPosition")).UpperBound);
            }
        }

        /// <summary>
        ///     Gets the enclosure segments ordered by position
        /// </summary>
        public ObservableCollection<ExtendedEnclosureSegment> SegmentsByPosition
        {
            get
            {
                // Returns null when there is no style, and otherwise a new collection on each
                // read, so edits to the returned collection never reach _enclosureSegments.
                ObservableCollection<ExtendedEnclosureSegment> segmentsByPosition = null;
                if (EnclosureStyle != null)
                {
                    if (EnclosureStyle.IsNonSpecial)
                    {
                        segmentsByPosition = new ObservableCollection<ExtendedEnclosureSegment>(_enclosureSegments.OrderBy(x => x.NonSpecialPosition));
                    }
                    else
                    {
                        // Special segments that report themselves invalid for the current style
                        // stay stored but are not listed.
                        segmentsByPosition = new ObservableCollection<ExtendedEnclosureSegment>(_enclosureSegments.OrderBy(x => x.SpecialPosition).Where(x => x.IsValidForStyle(EnclosureStyle)));
                    }
                }

                return segmentsByPosition;
            }
        }

        /// <summary>
        ///     Gets an extended enclosure.
        /// </summary>
        /// <param name="category">The category</param>
        /// <param name="owner">The owner view model</param>
        /// <returns>A new extended enclosure with data from the style model</returns>
        public static ExtendedEnclosure Get(CategoryEnum category, WeldEnclosuresControlVm owner)
        {
            ExtendedEnclosure enclosure = new ExtendedEnclosure();
            // Must come before any setter runs, because ForceAllWeldsAsSpecial and EnclosureStyle
            // both dereference _owner.
            enclosure._owner = owner;

            int nonSpecialPositionUpperBound = ((IntStylePropertyDescriptor)enclosure._weldEnclosuresCollectionNode.GetMemberPropertyDescriptor("NonSpecialPosition")).UpperBound;

            // Stays Simple when no node of the category carries an extended type.
            EnclosureStyleEnum enclosureStyle = EnclosureStyleEnum.Simple;

            // Category values are matched by name, ignoring case.
            foreach (StyleNode node in enclosure._weldEnclosuresCollectionNode.Where(x => x["Category"].ToString().Equals(category.ToString(), StringComparison.OrdinalIgnoreCase)))
            {
                string enclosureType = node["EnclosureType"].ToString();

                if (enclosure.EnclosureType == null)
                {
                    // The first node whose value matches an extended type fixes the type for the
                    // whole enclosure. Nodes with any other type are then skipped by the check
                    // below, and nodes before the match are skipped because no type had been
                    // chosen yet.
                    enclosure.EnclosureType = EnclosureType.AllEnclosureTypes.FirstOrDefault(x => x.Value == enclosureType && x.IsExtended);
                    // Special types start from one top and one bottom segment; the right-hand
                    // positions found later widen this.
                    enclosureStyle = enclosure.EnclosureType?.IsSpecial == true ? EnclosureStyleEnum.Special1Top1Bottom : EnclosureStyleEnum.Extended;
                }

                string attributeName = node["AttributeName"].ToString();
                int width = 0;
                // A width that does not parse leaves 0.
                int.TryParse(node["Width"].ToString(), out width);

                if (!String.IsNullOrEmpty(enclosureType) && enclosureType.Equals(enclosure.EnclosureType?.Value, StringComparison.OrdinalIgnoreCase))
                {
                    if (enclosure.EnclosureType.IsSpecial)
                    {
                        SpecialPositionEnum specialPosition = SpecialPositionEnum.None;
                        // A position that does not parse leaves the enum's default value.
                        Enum.TryParse(node["SpecialPosition"].ToString(), out specialPosition);

                        var existingSegment = enclosure._enclosureSegments.FirstOrDefault(x => x.SpecialPosition == specialPosition);
                        // The first node per special position wins, except that a WELD-NUMBER node
                        // replaces an existing segment at that position with a different
                        // attribute.
                        if (attributeName.Equals(WELD_NUMBER, StringComparison.OrdinalIgnoreCase) && (existingSegment != null) && !existingSegment.AttributeName.Equals(attributeName, StringComparison.OrdinalIgnoreCase))
                        {
                            enclosure._enclosureSegments.Remove(existingSegment);
                            existingSegment = null;
                        }

                        if ((specialPosition != SpecialPositionEnum.None) && (existingSegment == null))
                        {
                            enclosure._enclosureSegments.Add(ExtendedEnclosureSegment.Get(attributeName, specialPosition, width, owner));
                        }

                        // The style widens on every right-hand node, even one that adds no
                        // segment. For example, TopRight then BottomRight gives 1T1B, then 2T1B,
                        // then 2T2B.
                        if (specialPosition == SpecialPositionEnum.TopRight)
                        {
                            if (enclosureStyle == EnclosureStyleEnum.Special1Top1Bottom)
                            {
                                enclosureStyle = EnclosureStyleEnum.Special2Top1Bottom;
                            }
                            else
                            {
                                enclosureStyle = EnclosureStyleEnum.Special2Top2Bottom;
                            }
                        }
                        else if (specialPosition == SpecialPositionEnum.BottomRight)
                        {
                            if (enclosureStyle == EnclosureStyleEnum.Special1Top1Bottom)
                            {
                                enclosureStyle = EnclosureStyleEnum.Special1Top2Bottom;
                            }
                            else
                            {
                                enclosureStyle = EnclosureStyleEnum.Special2Top2Bottom;
                            }
                        }
                    }
                    else
                    {
                        int nonSpecialPosition = 0;
                        int.TryParse(node["NonSpecialPosition"].ToString(), out nonSpecialPosition);

                        // Accepts positions from 1 to the upper bound while fewer than that many
                        // segments exist; unparsable positions are 0 and rejected. Equal positions
                        // are allowed here and resolved below.
                        if ((nonSpecialPosition > 0) && (nonSpecialPosition <= nonSpecialPositionUpperBound) && (enclosure._enclosureSegments.Count < nonSpecialPositionUpperBound))
                        {
                            enclosure._enclosureSegments.Add(ExtendedEnclosureSegment.Get(attributeName, nonSpecialPosition, width, owner));
                        }
                    }

                    // Unlike the comparisons above, this match is case-sensitive. The cast throws
                    // unless the node value is a bool.
                    if (attributeName==WELD_NUMBER)
                    {
                        enclosure.ForceAllWeldsAsSpecial = (bool)node["ForceAllWeldsAsSpecial"];
                    }
                }
            }

            if (enclosure.EnclosureType!=null)
            {
                if (enclosure.EnclosureType.IsNonSpecial)
                {
                    // Order enclosure segments by position then shift any out of sequence positions until they match the index (starting at 0).
                    foreach(ExtendedEnclosureSegment segment in enclosure._enclosureSegments.OrderBy(x => x.NonSpecialPosition))
                    {
                        int nonSpecialPosition = segment.NonSpecialPosition;
                        // OrderBy sorts its whole input before the loop starts, so changing
                        // positions inside it is allowed. Each segment moves down while the slot
                        // below is empty. For example, positions 2 and 5 become 1 and then 2.
                        while ((nonSpecialPosition > 1) && (enclosure._enclosureSegments.FirstOrDefault(x => x.NonSpecialPosition == nonSpecialPosition - 1) == null))
                        {
                            nonSpecialPosition--;
                            segment.NonSpecialPosition = nonSpecialPosition;
                        }
                    }

                    // Remove any duplicate non special enclosure segment positions then make sure they are in sequence.
                    int previousPosition = 0;
                    // Positions are 1-based. Equal positions are pushed up past the previous one;
                    // for example, 1, 1, 2 become 1, 2, 3.
                    foreach(ExtendedEnclosureSegment segment in enclosure._enclosureSegments.OrderBy(x => x.NonSpecialPosition))
                    {
                        if ((previousPosition > 0) && (segment.NonSpecialPosition <= previousPosition))
                        {
                            segment.NonSpecialPosition = previousPosition + 1;
                        }

                        previousPosition = segment.NonSpecialPosition;
                    }
                }
                else
                {
                    // Check that all special followers are present, adding ones that are missing.
                    enclosure.CheckAllSpecialSegmentsArePresent();
                }
            }

            // Set after the segment list is complete, so the notifications raised here report
            // final content; this may also change the owner's EnclosureType.
            enclosure.EnclosureStyle = EnclosureStyle.Get(enclosureStyle);

            // Subscribes only once the initial state is built, so loading does not trigger the
            // pruning in OwnerPropertyChanged.
            owner.PropertyChanged += enclosure.OwnerPropertyChanged;

            return enclosure;
        }

        /// <summary>
        ///     Ensures all special segments are present.
        /// </summary>
        private void CheckAllSpecialSegmentsArePresent()
        {
            // Adds at most four segments, each with width 0. Left corners default to WELD-NUMBER
            // and right corners to an empty attribute; existing corners are left untouched.
            if (_enclosureSegments.FirstOrDefault(x => x.SpecialPosition == SpecialPositionEnum.TopLeft) == null)
            {
                _enclosureSegments.Add(ExtendedEnclosureSegment.Get(WELD_NUMBER, SpecialPositionEnum.TopLeft, 0, _owner));
            }

            if (_enclosureSegments.FirstOrDefault(x => x.SpecialPosition == SpecialPositionEnum.BottomLeft) == null)
            {
                _enclosureSegments.Add(ExtendedEnclosureSegment.Get(WELD_NUMBER, SpecialPositionEnum.BottomLeft, 0, _owner));
            }

            if (_enclosureSegments.FirstOrDefault(x => x.SpecialPosition == SpecialPositionEnum.TopRight) == null)
            {
                _enclosureSegments.Add(ExtendedEnclosureSegment.Get(String.Empty, SpecialPositionEnum.TopRight, 0, _owner));
            }

            if (_enclosureSegments.FirstOrDefault(x => x.SpecialPosition == SpecialPositionEnum.BottomRight) == null)
            {
                _enclosureSegments.Add(ExtendedEnclosureSegment.Get(String.Empty, SpecialPositionEnum.BottomRight, 0, _owner));
            }
        }

        /// <summary>
        ///     Called when the owner property changes.
        /// </summary>
        /// <param name="sender">The sender (owner)</param>
        /// <param name="e">The event arguments</param>
        private void OwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EnclosureStyle")
            {
                // Only extended styles prune segments; any other style leaves the list as it is
                // and just updates EnclosureStyle.
                if (((WeldEnclosuresControlVm)sender).EnclosureStyle.IsExtended)
                {
                    if (((WeldEnclosuresControlVm)sender).EnclosureStyle.IsSpecial)
                    {
                        ExtendedEnclosureSegment segmentToRemove;
                        do
                        {
                            // Searches again after each removal, so all non-special segments are
                            // removed without changing the list while enumerating it.
                            segmentToRemove = _enclosureSegments.FirstOrDefault(x => !x.IsSpecial);
                            if (segmentToRemove != null)
                            {
                                _enclosureSegments.Remove(segmentToRemove);
                            }
                        }
                        while (segmentToRemove != null);

                        CheckAllSpecialSegmentsArePresent();
                    }
                    else
                    {
                        ExtendedEnclosureSegment segmentToRemove;
                        do
                        {
                            segmentToRemove = _enclosureSegments.FirstOrDefault(x => x.IsSpecial);
                            if (segmentToRemove != null)
                            {
                                _enclosureSegments.Remove(segmentToRemove);
                            }
                        }
                        while (segmentToRemove != null);

                        // A non-special extended enclosure always keeps at least one segment.
                        if (_enclosureSegments.Count==0)
                        {
                            AddNewSegment();
                        }
                    }
                }

                // Copied after pruning, so the setter's SegmentsByPosition notification reflects
                // the pruned list.
                EnclosureStyle = _owner.EnclosureStyle;
                OnPropertyChanged(() => IsFull);
            }
            else if (e.PropertyName == "EnclosureType")
            {
                if (_owner.EnclosureType.IsExtended)
                {
                    EnclosureType = _owner.EnclosureType;
                }
                else
                {
                    // A non-extended owner type clears this one.
                    EnclosureType = null;
                }
            }
        }

        /// <summary>
        ///     Called when the add new segment command is invoked.
        /// </summary>
        private void DoAddNewSegmentCommand()
        {
            // Only the style instance that EnclosureStyle.Get returns for Extended allows adding;
            // the command throws rather than doing nothing.
            if (EnclosureStyle != EnclosureStyle.Get(EnclosureStyleEnum.Extended))
            {
               throw new ArgumentException(Resources.Can_only_add_segments_to_a_nonspecial_extended_enclosure);
            }

            if (IsFull)
            {
                throw new ArgumentException(Resources.Cannot_add_segments_to_an_extended_enclosure_that_is_full);
            }

            AddNewSegment();

            OnPropertyChanged(() => SegmentsByPosition);
            OnPropertyChanged(() => IsFull);
        }

        /// <summary>
        ///     Adds a new segment to the enclosure.
        /// </summary>
        private void AddNewSegment()
        {
            // The new segment goes at the highest position plus one and takes WELD-NUMBER only if
            // no segment uses it yet. For example, with WELD-NUMBER at 1 and another at 2, it adds
            // an empty attribute at 3. Raises no notifications itself.
            string attributeNameToUse = String.Empty;

            bool weldNumberIsInUse = false;
            int maximumNonSpecialPositionInUse = 0;

            foreach (ExtendedEnclosureSegment existingSegment in _enclosureSegments)
            {
                if (existingSegment.AttributeName.Equals(WELD_NUMBER, StringComparison.OrdinalIgnoreCase))
                {
                    weldNumberIsInUse = true;
                }

                if (existingSegment.NonSpecialPosition > maximumNonSpecialPositionInUse)
                {
                    maximumNonSpecialPositionInUse = existingSegment.NonSpecialPosition;
                }
            }

            if (!weldNumberIsInUse)
            {
                attributeNameToUse = WELD_NUMBER;
            }

            _enclosureSegments.Add(ExtendedEnclosureSegment.Get(attributeNameToUse, maximumNonSpecialPositionInUse + 1, 0, _owner));
        }

        /// <summary>
        ///     Called when the remove segment command is invoked.
        /// </summary>
        /// <param name="segment">The segment to remove.</param>
        private void DoRemoveSegmentCommand(ExtendedEnclosureSegment segment)
        {
            // A null segment throws here. Every later position moves down by one, so removing 2
            // from 1, 2, 3 leaves 1, 2. The positions shift even if the segment is not in the
            // list.
            int removedSegmentPosition = segment.NonSpecialPosition;

            foreach (ExtendedEnclosureSegment existingSegment in _enclosureSegments)
            {
                if (existingSegment.NonSpecialPosition > removedSegmentPosition)
                {
                    existingSegment.NonSpecialPosition -= 1;
                }
            }

            _enclosureSegments.Remove(segment);
            OnPropertyChanged(() => SegmentsByPosition);
            OnPropertyChanged(() => IsFull);
        }

        /// <summary>
        ///     Indicates whether some object is equal to this instance of ExtendedEnclosure.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>true if o is an instance of ExtendedEnclosure and equals the value of this instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            ExtendedEnclosure other = obj as ExtendedEnclosure;
            if (other == null)
            {
                return false;
            }

            // Delegates to the typed overload below.
            return Equals(other);
        }

        /// <summary>
        ///     Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Uses only the type and the segment count, and ignores the count when the type is
            // null. This keeps it in line with Equals, which ignores segments in that case. For a
            // type hash h and 3 segments, the result is (17·23 + h)·23 + 3.
            int hash = 17;

            hash = (hash * 23) + (_enclosureType == null ? 0 : _enclosureType.GetHashCode());
            hash = (hash * 23) + (_enclosureType == null ? 0 : _enclosureSegments.Count);

            return hash;
        }

        /// <summary>
        ///     Refer to MSDN for details
        /// </summary>
        /// <param name="other">The other ExtendedEnclosure</param>
        /// <returns>Returns true if the requested equality conditions are met</returns>
        public bool Equals(ExtendedEnclosure other)
        {
            // Can only be equal to instances of type ExtendedEnclosure.
            if (other == null)
            {
                return false;
            }

            // Two enclosures without a type are equal whatever their segments.
            bool isEqual = Object.Equals(EnclosureType, other.EnclosureType);

            if (isEqual && (EnclosureType != null))
            {
                isEqual = _enclosureSegments.Count == other._enclosureSegments.Count;
                if (isEqual)
                {
                    for (int segmentIndex = 0; segmentIndex < _enclosureSegments.Count; segmentIndex++)
                    {
                        // Containment relies on the segments' own Equals, is checked one way only,
                        // and relies on the equal counts checked above.
                        if (!other._enclosureSegments.Contains(_enclosureSegments[segmentIndex]))
                        {
                            isEqual = false;
                            break;
                        }
                    }
                }
            }

            return isEqual;
        }
        /// <summary>
        ///     Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<ExtendedEnclosureSegment> GetEnumerator()
        {
            // Yields the live list, including segments hidden by SegmentsByPosition; changing the
            // list during enumeration throws InvalidOperationException.
            return _enclosureSegments.GetEnumerator();
        }

        /// <summary>
        ///     Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _enclosureSegments.GetEnumerator();
        }
    }
}
