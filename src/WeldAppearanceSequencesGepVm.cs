/*
 * Presents the weld-numbering settings of the current style as five sequence modes, at most one of
 * which reads true at a time, plus the start-number and option displayables a view binds to. The
 * constructor captures three boolean style properties. Each mode getter tests a combination of
 * them, and each mode setter, given true, writes that combination and raises a change for
 * StartNumbers. StartNumbers and Options are rebuilt on every read from the displayables of Group,
 * so Group must be set before they return anything. The active mode at read time decides which
 * start-number entries appear and whether they are relabelled.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Properties;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
	/// <summary>
	/// MEF export with NonShared creation, so each import receives its own instance with its own
	/// captured style properties.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	internal class WeldAppearanceSequencesGepVm : BindableBase
	{
        #region Data Members

        /// <summary>
        /// Display group whose Displayables are searched by id; while it is null both bound lists
        /// come back empty.
        /// </summary>
        IDisplayGroup _group;

	    /// <summary>
		/// Constructs a new instance of the WeldAppearanceSequencesGepVm class.
		/// </summary>
		public WeldAppearanceSequencesGepVm()
		{
		    // The three properties below are looked up in this style once, so they stay tied to it
		    // even if Style is later reassigned.
		    var service = ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            Style = service.Current;
		    SupportWeldTypeNosProperty = Style.GetStyleProperty("Drawing.Welds.SupportWeldTypeNos");
            TypeSequenceNumbersProperty = Style.GetStyleProperty("Drawing.Welds.TypeSequenceNumbers");
            SupportWeldNumbersProperty = Style.GetStyleProperty("Drawing.Welds.SupportWeldNumbers");
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the current style.
        /// </summary>
        public IStyleModel Style { get; internal set; }

        /// <summary>
        /// Tested only by the modes that number support welds separately: false in
        /// OneForPipeOneForSupport and ThreeForPipeOneForSupport, true only in
        /// ThreeForPipeThreeForSupport, ignored by OneForAll and ThreeForAll. Its Value, like the
        /// other two, is unboxed as bool, so it must hold a bool.
        /// </summary>
        private StyleProperty SupportWeldTypeNosProperty { get; set; }

	    /// <summary>
	    /// True in the three-sequence modes (ThreeForAll and both ThreeForPipe modes), false in the
	    /// two single-sequence modes.
	    /// </summary>
	    private StyleProperty TypeSequenceNumbersProperty { get; set; }

        /// <summary>
        /// True in the three ForSupport modes, false in OneForAll and ThreeForAll.
        /// </summary>
        private StyleProperty SupportWeldNumbersProperty { get; set; }

        #endregion

        #region Bound Properties

        /// <summary>
        /// Gets the collection of start numbers displayables.
        /// </summary>
        public ObservableCollection<IDisplayable> StartNumbers
        {
            get
            {
                // A new collection is built on every read, so a view sees a mode change only when
                // the StartNumbers change notification makes it read again.
                var result = new ObservableCollection<IDisplayable>();

                if (_group != null)
                {
                    // First throws InvalidOperationException if the group has no displayable with
                    // this id, so Group must contain every id looked up here; ids match ignoring
                    // case.
                    var pipeWeldStartNo =
                        _group.Displayables.Where(
                            x =>
                                x.Id.Equals("Drawing.Welds.FabWeldStartNo",
                                    StringComparison.OrdinalIgnoreCase)).First();
                    // In these three modes the fabrication entry is wrapped in an Option under the
                    // Welds_Start_Number label; in the two ThreeForPipe modes it is added as is.
                    // In OneForAll the finished list is just this Option, because no later branch
                    // matches that mode.
                    if (OneForAll || OneForPipeOneForSupport || ThreeForAll)
                    {
                        result.Add(new Option(Resources.Welds_Start_Number, pipeWeldStartNo.DisplayableItem, false, null));
                    }
                    else
                    {
                        result.Add(pipeWeldStartNo);
                    }

                    // Every three-sequence mode adds the erection and offshore start numbers after
                    // the fabrication entry; for example ThreeForAll yields three entries: the
                    // relabelled Option, erection, offshore.
                    if (ThreeForPipeOneForSupport || ThreeForPipeThreeForSupport || ThreeForAll)
                    {
                        result.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.ErectWeldStartNo",
                            StringComparison.OrdinalIgnoreCase)).First());
                        result.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.OffShoreWeldStartNo",
                            StringComparison.OrdinalIgnoreCase)).First());
                    }

                    var supportWeldStartNo =
                        _group.Displayables.Where(
                            x =>
                                x.Id.Equals("Drawing.Welds.FabSupportWeldStartNo",
                                    StringComparison.OrdinalIgnoreCase)).First();
                    // The support start number is relabelled when support welds share one
                    // sequence, added as is in ThreeForPipeThreeForSupport, and left out in
                    // OneForAll and ThreeForAll. Example: ThreeForPipeOneForSupport yields
                    // fabrication, erection, offshore and the relabelled support Option, four
                    // entries.
                    if (ThreeForPipeOneForSupport || OneForPipeOneForSupport)
                    {
                        result.Add(new Option(Resources.Support_Welds_Start_Number, supportWeldStartNo.DisplayableItem, false, null));
                    }
                    else if (ThreeForPipeThreeForSupport)
                    {
                        result.Add(supportWeldStartNo);
                    }

                    // Only this mode adds the erection and offshore support entries, for six
                    // entries in total.
                    if (ThreeForPipeThreeForSupport)
                    {
                        result.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.ErectSupportWeldStartNo",
                            StringComparison.OrdinalIgnoreCase)).First());
                        result.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.OffShoreSupportWeldStartNo",
                            StringComparison.OrdinalIgnoreCase)).First());
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the collection of options displayables.
        /// </summary>
        public ObservableCollection<IDisplayable> Options
        {
            get
            {
                // When Group is set the list holds three entries in this fixed order; like
                // StartNumbers it is rebuilt per read, and First throws if an id is absent.
                var result = new ObservableCollection<IDisplayable>();

                if (_group != null)
                {
                    result.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.WeldNumberSequence",
                        StringComparison.OrdinalIgnoreCase)).First());
                    result.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.SupportWeldSeq",
                        StringComparison.OrdinalIgnoreCase)).First());
                    result.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.SpoolMatchesPipe",
                        StringComparison.OrdinalIgnoreCase)).First());
                }

                return result;
            }
        }

        /// <summary>
        /// Active when neither sequence-type numbers nor separate support numbers are on;
        /// SupportWeldTypeNos is not consulted.
        /// </summary>
        public bool OneForAll
        {
            get { return !(bool) TypeSequenceNumbersProperty.Value && !(bool) SupportWeldNumbersProperty.Value; }

            set
            {
                // Assigning false changes nothing; a mode is left by setting another mode to true.
                // Each property is written only when its value differs from the target.
                if (value)
                {
                    if ((bool) TypeSequenceNumbersProperty.Value)
                    {
                        TypeSequenceNumbersProperty.Value = false;
                    }
                    if ((bool)SupportWeldNumbersProperty.Value)
                    {
                        SupportWeldNumbersProperty.Value = false;
                    }

                    // Makes the view re-read StartNumbers so its entries follow the new mode.
                    OnPropertyChanged(() => StartNumbers);
                }
            }
        }

        public bool OneForPipeOneForSupport
        {
            get
            {
                return !(bool) SupportWeldTypeNosProperty.Value && !(bool) TypeSequenceNumbersProperty.Value &&
                       (bool) SupportWeldNumbersProperty.Value;
            }
            // Writes SupportWeldTypeNos false, TypeSequenceNumbers false and SupportWeldNumbers
            // true, the exact combination the getter tests, so the getter reads true afterwards.
            set
            {
                if (value)
                {
                    if ((bool)SupportWeldTypeNosProperty.Value)
                    {
                        SupportWeldTypeNosProperty.Value = false;
                    }
                    if ((bool)TypeSequenceNumbersProperty.Value)
                    {
                        TypeSequenceNumbersProperty.Value = false;
                    }
                    if (!(bool)SupportWeldNumbersProperty.Value)
                    {
                        SupportWeldNumbersProperty.Value = true;
                    }

                    OnPropertyChanged(() => StartNumbers);
                }
            }
        }

        public bool ThreeForAll
        {
            // Like OneForAll this ignores SupportWeldTypeNos, and the setter below leaves that
            // property at whatever value it had.
            get { return (bool) TypeSequenceNumbersProperty.Value && !(bool) SupportWeldNumbersProperty.Value; }
            set
            {
                if (value)
                {
                    if (!(bool)TypeSequenceNumbersProperty.Value)
                    {
                        TypeSequenceNumbersProperty.Value = true;
                    }
                    if ((bool)SupportWeldNumbersProperty.Value)
                    {
                        SupportWeldNumbersProperty.Value = false;
                    }

                    OnPropertyChanged(() => StartNumbers);
                }
            }
        }

        public bool ThreeForPipeOneForSupport
        {
            get
            {
                return !(bool) SupportWeldTypeNosProperty.Value
                       && (bool) TypeSequenceNumbersProperty.Value
                       && (bool) SupportWeldNumbersProperty.Value;
            }
            // Writes SupportWeldTypeNos false and the other two true, matching the getter.
            set
            {
                if (value)
                {
                    if ((bool)SupportWeldTypeNosProperty.Value)
                    {
                        SupportWeldTypeNosProperty.Value = false;
                    }
                    if (!(bool)TypeSequenceNumbersProperty.Value)
                    {
                        TypeSequenceNumbersProperty.Value = true;
                    }
                    if (!(bool)SupportWeldNumbersProperty.Value)
                    {
                        SupportWeldNumbersProperty.Value = true;
                    }

                    OnPropertyChanged(() => StartNumbers);
                }
            }
        }

        public bool ThreeForPipeThreeForSupport
        {
            get
            {
                return (bool) SupportWeldTypeNosProperty.Value && (bool) TypeSequenceNumbersProperty.Value &&
                       (bool) SupportWeldNumbersProperty.Value;
            }
            // Turns all three properties on; this is the only mode in which SupportWeldTypeNos
            // must be true.
            set
            {
                if (value)
                {
                    if (!(bool)SupportWeldTypeNosProperty.Value)
                    {
                        SupportWeldTypeNosProperty.Value = true;
                    }
                    if (!(bool)TypeSequenceNumbersProperty.Value)
                    {
                        TypeSequenceNumbersProperty.Value = true;
                    }
                    if (!(bool)SupportWeldNumbersProperty.Value)
                    {
                        SupportWeldNumbersProperty.Value = true;
                    }

                    OnPropertyChanged(() => StartNumbers);
                }
            }
        }

        /// <summary>
        /// Setting Group raises no change notification, so bound StartNumbers and Options reflect
        /// the new group only when they are next read.
        /// </summary>
        public IDisplayGroup Group
        {
            get { return _group; }
            set { _group = value; }
        }

        #endregion
    }
}
