/*
 * Backs an editing panel for weld enclosures and weld-number visibility in the current drawing
 * style. The constructor takes the style from ICurrentStyleService and builds a list of
 * WeldEnclosuresControlVm entries, one per distinct object that WeldEnclosuresControlVm.Get
 * returns for six pipe/support categories, subscribing to each entry's events. Those event
 * handlers keep each category held by a single entry, move paired pipe and support categories
 * together for extended enclosures, and drop removed entries. The Show*WeldNos properties read and
 * write boolean style properties directly, roll them up into tri-state pipe, support and overall
 * values, and on every change tell all entries to refresh their style.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    /// <summary>
    /// MEF export with a NonShared policy, so each import receives its own instance, with its own
    /// enclosure list and event subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class WeldEnclosuresGepVm : BindableBase
    {
        #region --  Ctor(s) 

        /// <summary>
        /// MEF supplies the region manager. The style comes from the global ServiceLocator instead,
        /// so ICurrentStyleService must be registered before this view model is composed.
        /// </summary>
        [ImportingConstructor]
        public WeldEnclosuresGepVm(IRegionManager regionManager)
        {
            // The null-conditional leaves _previewRegion null when no region manager is given, and
            // PreviewView then returns null.
            _previewRegion = regionManager?.Regions["Preview"];
            var currentStyleService = ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            Style = currentStyleService.Current;
            NewEnclosureCommand = new DelegateCommand(AddNewEnclosure);
            FlyoutClosedCommand = new DelegateCommand(OnFlyoutClosed);
            // Runs last because the list build subscribes to handlers that use the commands'
            // target state and the Style already assigned above.
            ConstructWeldNumberControlVms();
        }

        #endregion

        #region --  Methods  ----

        /// <summary>
        /// Rebuilds the enclosure list from scratch. For each of the six categories it asks Get for
        /// an entry. If IndexOf finds that entry already in the list, only the category flag is
        /// added to it. Otherwise the flag is set, the three handlers are attached and the entry is
        /// appended. So two categories that map to the same entry share one row.
        /// </summary>
        private void ConstructWeldNumberControlVms()
        {
            WeldEnclosuresControlVms = new List<WeldEnclosuresControlVm>();

            WeldEnclosuresControlVm weldEnclosuresControlVm;
            int index;
            // The list is still empty here, so the first category needs no IndexOf check.
            weldEnclosuresControlVm = WeldEnclosuresControlVm.Get(CategoryTypeEnum.ErectionPipe);
            weldEnclosuresControlVm.AppliesToErectionPipe = true;
            weldEnclosuresControlVm.AppliesToChangedEvent += WeldEnclosuresControlVm_AppliesToChangedEvent;
            weldEnclosuresControlVm.RemoveEnclosureEvent += WeldEnclosuresControlVmRemoveEnclosureEvent;
            weldEnclosuresControlVm.PropertyChanged += WeldEnclosuresControlVmPropertyChanged;
            WeldEnclosuresControlVms.Add(weldEnclosuresControlVm);

            weldEnclosuresControlVm = WeldEnclosuresControlVm.Get(CategoryTypeEnum.ErectionSupport);
            // IndexOf uses the entry type's equality, so whether a returned entry counts as
            // already present depends on Equals in WeldEnclosuresControlVm.
            index = WeldEnclosuresControlVms.IndexOf(weldEnclosuresControlVm);
            if (index == -1)
            {
                weldEnclosuresControlVm.AppliesToErectionSupport = true;
                weldEnclosuresControlVm.AppliesToChangedEvent += WeldEnclosuresControlVm_AppliesToChangedEvent;
                weldEnclosuresControlVm.RemoveEnclosureEvent += WeldEnclosuresControlVmRemoveEnclosureEvent;
                weldEnclosuresControlVm.PropertyChanged += WeldEnclosuresControlVmPropertyChanged;
                WeldEnclosuresControlVms.Add(weldEnclosuresControlVm);
            }
            else
                WeldEnclosuresControlVms[index].AppliesToErectionSupport = true;

            weldEnclosuresControlVm = WeldEnclosuresControlVm.Get(CategoryTypeEnum.FabricationPipe);
            index = WeldEnclosuresControlVms.IndexOf(weldEnclosuresControlVm);
            if (index == -1)
            {
                weldEnclosuresControlVm.AppliesToFabricationPipe = true;
                weldEnclosuresControlVm.AppliesToChangedEvent += WeldEnclosuresControlVm_AppliesToChangedEvent;
                weldEnclosuresControlVm.RemoveEnclosureEvent += WeldEnclosuresControlVmRemoveEnclosureEvent;
                weldEnclosuresControlVm.PropertyChanged += WeldEnclosuresControlVmPropertyChanged;
                WeldEnclosuresControlVms.Add(weldEnclosuresControlVm);
            }
            else
                WeldEnclosuresControlVms[index].AppliesToFabricationPipe = true;

            weldEnclosuresControlVm = WeldEnclosuresControlVm.Get(CategoryTypeEnum.FabricationSupport);
            index = WeldEnclosuresControlVms.IndexOf(weldEnclosuresControlVm);
            if (index == -1)
            {
                weldEnclosuresControlVm.AppliesToFabricationSupport = true;
                weldEnclosuresControlVm.AppliesToChangedEvent += WeldEnclosuresControlVm_AppliesToChangedEvent;
                weldEnclosuresControlVm.RemoveEnclosureEvent += WeldEnclosuresControlVmRemoveEnclosureEvent;
                weldEnclosuresControlVm.PropertyChanged += WeldEnclosuresControlVmPropertyChanged;
                WeldEnclosuresControlVms.Add(weldEnclosuresControlVm);
            }
            else
                WeldEnclosuresControlVms[index].AppliesToFabricationSupport = true;

            weldEnclosuresControlVm = WeldEnclosuresControlVm.Get(CategoryTypeEnum.OffshorePipe);
            index = WeldEnclosuresControlVms.IndexOf(weldEnclosuresControlVm);
            if (index == -1)
            {
                weldEnclosuresControlVm.AppliesToOffshorePipe = true;
                weldEnclosuresControlVm.AppliesToChangedEvent += WeldEnclosuresControlVm_AppliesToChangedEvent;
                weldEnclosuresControlVm.RemoveEnclosureEvent += WeldEnclosuresControlVmRemoveEnclosureEvent;
                weldEnclosuresControlVm.PropertyChanged += WeldEnclosuresControlVmPropertyChanged;
                WeldEnclosuresControlVms.Add(weldEnclosuresControlVm);
            }
            else
                WeldEnclosuresControlVms[index].AppliesToOffshorePipe = true;

            weldEnclosuresControlVm = WeldEnclosuresControlVm.Get(CategoryTypeEnum.OffshoreSupport);
            index = WeldEnclosuresControlVms.IndexOf(weldEnclosuresControlVm);
            if (index == -1)
            {
                weldEnclosuresControlVm.AppliesToOffshoreSupport = true;
                weldEnclosuresControlVm.AppliesToChangedEvent += WeldEnclosuresControlVm_AppliesToChangedEvent;
                weldEnclosuresControlVm.RemoveEnclosureEvent += WeldEnclosuresControlVmRemoveEnclosureEvent;
                weldEnclosuresControlVm.PropertyChanged += WeldEnclosuresControlVmPropertyChanged;
                WeldEnclosuresControlVms.Add(weldEnclosuresControlVm);
            }
            else
                WeldEnclosuresControlVms[index].AppliesToOffshoreSupport = true;

            // IsUpdateStyleEnabled is switched on for every entry only after all category flags
            // have been assigned during the build.
            foreach (var item in WeldEnclosuresControlVms)
            {
                item.IsUpdateStyleEnabled = true;
            }
            // Both notifications are raised because the list object has been replaced, and the
            // shown view and the add-button state are computed from it.
            OnPropertyChanged(() => ShownWeldEnclosuresControlVMs);
            OnPropertyChanged(() => CanAddNewEnclosure);
        }

        /// <summary>
        /// Keeps each category held by at most one entry after the sender's flags change;
        /// e.OldValue carries the sender's previous categories as bit flags. It first records,
        /// among the other entries, the one holding each category, the last in list order winning.
        /// It then handles each category in turn. A newly gained category is taken from its holder.
        /// A lost category that no other entry holds is set back on the sender, so a category can
        /// never be left unassigned.
        /// </summary>
        void WeldEnclosuresControlVm_AppliesToChangedEvent(object sender, AppliesToChangedEventArgs e)
        {
            // The sender is used without a null check, so this handler assumes it is only ever
            // attached to WeldEnclosuresControlVm instances.
            var thisWeldEnclosuresControlVm = sender as WeldEnclosuresControlVm;

            var currentErectionPipeVm = default(WeldEnclosuresControlVm);
            var currentErectionSupportVm = default(WeldEnclosuresControlVm);

            var currentFabricationPipeVm = default(WeldEnclosuresControlVm);
            var currentFabricationSupportVm = default(WeldEnclosuresControlVm);

            var currentOffshorePipeVm = default(WeldEnclosuresControlVm);
            var currentOffshoreSupportVm = default(WeldEnclosuresControlVm);
            // The holders are captured once, before any flag below changes, so later blocks still
            // see the entry that held a category at the start.
            foreach (var item in WeldEnclosuresControlVms)
            {
                if (!ReferenceEquals(item, thisWeldEnclosuresControlVm))
                {
                    if (item.AppliesToErectionPipe)
                        currentErectionPipeVm = item;
                    if (item.AppliesToErectionSupport)
                        currentErectionSupportVm = item;

                    if (item.AppliesToFabricationPipe)
                        currentFabricationPipeVm = item;
                    if (item.AppliesToFabricationSupport)
                        currentFabricationSupportVm = item;

                    if (item.AppliesToOffshorePipe)
                        currentOffshorePipeVm = item;
                    if (item.AppliesToOffshoreSupport)
                        currentOffshoreSupportVm = item;
                }
            }

            // The flag was gained when it is set now but its bit is clear in OldValue. Example:
            // entry A holds ErectionPipe and ErectionSupport with an extended style, and entry B
            // gains ErectionPipe. A loses ErectionPipe, and since A is extended and still holds
            // ErectionSupport, B takes ErectionSupport too. The next block then sees B newly
            // holding ErectionSupport and clears it on A, so the pair moves together.
            if (thisWeldEnclosuresControlVm.AppliesToErectionPipe && ((e.OldValue & CategoryTypeEnum.ErectionPipe) == 0) && currentErectionPipeVm != null)
            {
                currentErectionPipeVm.AppliesToErectionPipe = false;
                // When the entry losing the pipe flag has an extended style and also holds the
                // support flag of the same kind, the sender takes that support flag as well.
                if (currentErectionPipeVm.EnclosureStyle.IsExtended && currentErectionPipeVm.AppliesToErectionSupport)
                    thisWeldEnclosuresControlVm.AppliesToErectionSupport = true;
            }
            else if (!thisWeldEnclosuresControlVm.AppliesToErectionPipe && ((e.OldValue & CategoryTypeEnum.ErectionPipe) != 0) && currentErectionPipeVm == null)
                thisWeldEnclosuresControlVm.AppliesToErectionPipe = true;

            // The pipe block runs before the support block, so a support flag pulled in above is
            // released from its old holder here in the same pass. A pipe flag pulled in by this
            // block comes after its pipe block has already run.
            if (thisWeldEnclosuresControlVm.AppliesToErectionSupport && ((e.OldValue & CategoryTypeEnum.ErectionSupport) == 0) && currentErectionSupportVm != null)
            {
                currentErectionSupportVm.AppliesToErectionSupport = false;
                if (currentErectionSupportVm.EnclosureStyle.IsExtended && currentErectionSupportVm.AppliesToErectionPipe)
                    thisWeldEnclosuresControlVm.AppliesToErectionPipe = true;
            }
            else if (!thisWeldEnclosuresControlVm.AppliesToErectionSupport && ((e.OldValue & CategoryTypeEnum.ErectionSupport) != 0) && currentErectionSupportVm == null)
                thisWeldEnclosuresControlVm.AppliesToErectionSupport = true;

            // The fabrication pair follows the same gain, release and restore rules as the
            // erection pair above.
            if (thisWeldEnclosuresControlVm.AppliesToFabricationPipe && ((e.OldValue & CategoryTypeEnum.FabricationPipe) == 0) && currentFabricationPipeVm != null)
            {
                currentFabricationPipeVm.AppliesToFabricationPipe = false;
                if (currentFabricationPipeVm.EnclosureStyle.IsExtended && currentFabricationPipeVm.AppliesToFabricationSupport)
                    thisWeldEnclosuresControlVm.AppliesToFabricationSupport = true;
            }
            else if (!thisWeldEnclosuresControlVm.AppliesToFabricationPipe && ((e.OldValue & CategoryTypeEnum.FabricationPipe) != 0) && currentFabricationPipeVm == null)
                thisWeldEnclosuresControlVm.AppliesToFabricationPipe = true;

            if (thisWeldEnclosuresControlVm.AppliesToFabricationSupport && ((e.OldValue & CategoryTypeEnum.FabricationSupport) == 0) && currentFabricationSupportVm != null)
            {
                currentFabricationSupportVm.AppliesToFabricationSupport = false;
                if (currentFabricationSupportVm.EnclosureStyle.IsExtended && currentFabricationSupportVm.AppliesToFabricationPipe)
                    thisWeldEnclosuresControlVm.AppliesToFabricationPipe = true;
            }
            else if (!thisWeldEnclosuresControlVm.AppliesToFabricationSupport && ((e.OldValue & CategoryTypeEnum.FabricationSupport) != 0) && currentFabricationSupportVm == null)
                thisWeldEnclosuresControlVm.AppliesToFabricationSupport = true;

            // The offshore pair follows the same gain, release and restore rules as the erection
            // pair above.
            if (thisWeldEnclosuresControlVm.AppliesToOffshorePipe && ((e.OldValue & CategoryTypeEnum.OffshorePipe) == 0) && currentOffshorePipeVm != null)
            {
                currentOffshorePipeVm.AppliesToOffshorePipe = false;
                if (currentOffshorePipeVm.EnclosureStyle.IsExtended && currentOffshorePipeVm.AppliesToOffshoreSupport)
                    thisWeldEnclosuresControlVm.AppliesToOffshoreSupport = true;
            }
            else if (!thisWeldEnclosuresControlVm.AppliesToOffshorePipe && ((e.OldValue & CategoryTypeEnum.OffshorePipe) != 0) && currentOffshorePipeVm == null)
                thisWeldEnclosuresControlVm.AppliesToOffshorePipe = true;

            if (thisWeldEnclosuresControlVm.AppliesToOffshoreSupport && ((e.OldValue & CategoryTypeEnum.OffshoreSupport) == 0) && currentOffshoreSupportVm != null)
            {
                currentOffshoreSupportVm.AppliesToOffshoreSupport = false;
                if (currentOffshoreSupportVm.EnclosureStyle.IsExtended && currentOffshoreSupportVm.AppliesToOffshorePipe)
                    thisWeldEnclosuresControlVm.AppliesToOffshorePipe = true;
            }
            else if (!thisWeldEnclosuresControlVm.AppliesToOffshoreSupport && ((e.OldValue & CategoryTypeEnum.OffshoreSupport) != 0) && currentOffshoreSupportVm == null)
                thisWeldEnclosuresControlVm.AppliesToOffshoreSupport = true;

            // Assignments change which entry has no category, and CanAddNewEnclosure depends on
            // that.
            OnPropertyChanged(() => CanAddNewEnclosure);
        }

        /// <summary>
        /// Drops the sender from the list and refreshes the shown view and add state. Senders of
        /// any other type are ignored.
        /// </summary>
        void WeldEnclosuresControlVmRemoveEnclosureEvent(object sender, EventArgs e)
        {
            var weldEnclosuresControlVm = sender as WeldEnclosuresControlVm;
            if (weldEnclosuresControlVm != null)
            {
                WeldEnclosuresControlVms.Remove(weldEnclosuresControlVm);
                OnPropertyChanged(() => ShownWeldEnclosuresControlVMs);
                OnPropertyChanged(() => CanAddNewEnclosure);
            }
        }

        /// <summary>
        /// Reacts only to EnclosureType changes. When the new type is extended and the entry holds
        /// only one half of a pipe/support pair, it also sets the other half, provided some entry
        /// in the list holds it. This handler does not change the entry that held that half.
        /// </summary>
        void WeldEnclosuresControlVmPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EnclosureType")
            {
                var weldEnclosuresControlVm = sender as WeldEnclosuresControlVm;
                // The sender is cast without a null check, so a non-WeldEnclosuresControlVm sender
                // would throw here.
                if (weldEnclosuresControlVm.EnclosureType.IsExtended)
                {
                    if (weldEnclosuresControlVm.AppliesToErectionPipe && !weldEnclosuresControlVm.AppliesToErectionSupport)
                    {
                        // The sender lacks ErectionSupport at this point, so any match found is a
                        // different entry.
                        var extendedWeldEnclosuresControlVm = WeldEnclosuresControlVms.FirstOrDefault(x => x.AppliesToErectionSupport);
                        if (extendedWeldEnclosuresControlVm != null)
                            weldEnclosuresControlVm.AppliesToErectionSupport = true;
                    }

                    if (!weldEnclosuresControlVm.AppliesToErectionPipe && weldEnclosuresControlVm.AppliesToErectionSupport)
                    {
                        var extendedWeldEnclosuresControlVm = WeldEnclosuresControlVms.FirstOrDefault(x => x.AppliesToErectionPipe);
                        if (extendedWeldEnclosuresControlVm != null)
                            weldEnclosuresControlVm.AppliesToErectionPipe = true;
                    }

                    if (weldEnclosuresControlVm.AppliesToFabricationPipe && !weldEnclosuresControlVm.AppliesToFabricationSupport)
                    {
                        var extendedWeldEnclosuresControlVm = WeldEnclosuresControlVms.FirstOrDefault(x => x.AppliesToFabricationSupport);
                        if (extendedWeldEnclosuresControlVm != null)
                            weldEnclosuresControlVm.AppliesToFabricationSupport = true;
                    }

                    if (!weldEnclosuresControlVm.AppliesToFabricationPipe && weldEnclosuresControlVm.AppliesToFabricationSupport)
                    {
                        var extendedWeldEnclosuresControlVm = WeldEnclosuresControlVms.FirstOrDefault(x => x.AppliesToFabricationPipe);
                        if (extendedWeldEnclosuresControlVm != null)
                            weldEnclosuresControlVm.AppliesToFabricationPipe = true;
                    }

                    if (weldEnclosuresControlVm.AppliesToOffshorePipe && !weldEnclosuresControlVm.AppliesToOffshoreSupport)
                    {
                        var extendedWeldEnclosuresControlVm = WeldEnclosuresControlVms.FirstOrDefault(x => x.AppliesToOffshoreSupport);
                        if (extendedWeldEnclosuresControlVm != null)
                            weldEnclosuresControlVm.AppliesToOffshoreSupport = true;
                    }

                    if (!weldEnclosuresControlVm.AppliesToOffshorePipe && weldEnclosuresControlVm.AppliesToOffshoreSupport)
                    {
                        var extendedWeldEnclosuresControlVm = WeldEnclosuresControlVms.FirstOrDefault(x => x.AppliesToOffshorePipe);
                        if (extendedWeldEnclosuresControlVm != null)
                            weldEnclosuresControlVm.AppliesToOffshorePipe = true;
                    }
                }
                // Raised on every EnclosureType change, whether or not the new type is extended.
                OnPropertyChanged(() => CanAddNewEnclosure);
            }
        }
         

        /// <summary>
        /// Adds an entry with no category at the top of the list. Because it answers AppliesToNone,
        /// CanAddNewEnclosure turns false until that entry is given a category or removed. Example:
        /// 2 categorised entries give true; after the add there are 3 entries, one with no
        /// category, giving false.
        /// </summary>
        private void AddNewEnclosure()
        {
            var weldEnclosuresControlVm = WeldEnclosuresControlVm.Get(CategoryTypeEnum.None);
            weldEnclosuresControlVm.AppliesToChangedEvent += WeldEnclosuresControlVm_AppliesToChangedEvent;
            weldEnclosuresControlVm.RemoveEnclosureEvent += WeldEnclosuresControlVmRemoveEnclosureEvent;
            weldEnclosuresControlVm.PropertyChanged += WeldEnclosuresControlVmPropertyChanged;
            WeldEnclosuresControlVms.Insert(0, weldEnclosuresControlVm);
            // Style updates are enabled only after the entry is subscribed and inserted, matching
            // the order used in the list build.
            weldEnclosuresControlVm.IsUpdateStyleEnabled = true;

            OnPropertyChanged(() => ShownWeldEnclosuresControlVMs);
            OnPropertyChanged(() => CanAddNewEnclosure);
        }

        /// <summary>
        /// Closing the flyout rebuilds the list. Afterwards its contents depend only on what Get
        /// returns for the six categories, not on the entries that were added or removed before.
        /// </summary>
        private void OnFlyoutClosed()
        {
            ConstructWeldNumberControlVms();
        }

        #endregion

        #region --  Property (s)  ----

        /// <summary>
        /// The style whose properties the Show*WeldNos members read and write. It is set once in
        /// the constructor from the current style service.
        /// </summary>
        public IStyleModel Style { get; internal set; }
        public IDisplayGroup Group { get; set; }
        public ICommand NewEnclosureCommand { get; private set; }
        public ICommand FlyoutClosedCommand { get; private set; }

        /// <summary>
        /// The full list of entries, including any that are not shown. It is replaced whenever the
        /// list is rebuilt.
        /// </summary>
        private List<WeldEnclosuresControlVm> WeldEnclosuresControlVms { get; set; }
        public ObservableCollection<WeldEnclosuresControlVm> ShownWeldEnclosuresControlVMs
        {
            // Each read builds a new collection filtered by IsShown. Changes made to the returned
            // collection do not reach the list, and the shown set only refreshes when this
            // property's change is raised.
            get { return new ObservableCollection<WeldEnclosuresControlVm>(WeldEnclosuresControlVms.Where(x => x.IsShown)); }
        }

        public bool CanAddNewEnclosure
        {
            get
            {
                // The cap of 6 matches the six categories handled here. Below the cap, adding is
                // also refused while any entry has no category.
                if (WeldEnclosuresControlVms.Count < 6)
                    return WeldEnclosuresControlVms.FirstOrDefault(x => x.AppliesToNone) == null;
                return false;
            }
        }

        /// <summary>
        /// Tri-state roll-up of the pipe and support groups. It is true when both are true and
        /// false when both are false. Otherwise it is null, which includes either group being
        /// mixed.
        /// </summary>
        public bool? ShowAllWeldNos
        {
            get
            {
                if (ShowPipeWeldNos != null && ShowSupportWeldNos != null)
                {
                    if (ShowPipeWeldNos.Value && ShowSupportWeldNos.Value)
                        return true;
                    else if (!ShowPipeWeldNos.Value && !ShowSupportWeldNos.Value)
                        return false;
                }
                return null;
            }
            // A null value is ignored. Otherwise the incoming value is not consulted: a definite
            // current state is inverted for both groups, and a mixed state sets both to true.
            // Example: pipe true and support false give null, so any non-null set turns both
            // groups on.
            set
            {
                if (value != null)
                {
                    var showAllWeldNos = ShowAllWeldNos;
                    if (showAllWeldNos != null)
                    {
                        // Each group setter raises its own notifications, so the pipe and support
                        // assignments each refresh the entries.
                        ShowPipeWeldNos = !showAllWeldNos.Value;
                        ShowSupportWeldNos = !showAllWeldNos.Value;
                    }
                    else
                    {
                        ShowPipeWeldNos = true;
                        ShowSupportWeldNos = true;
                    }
                    OnPropertyChanged(() => ShowAllWeldNos);
                }
            }
        }

        /// <summary>
        /// Tri-state over the fabrication, erection and offshore pipe flags. It is true if all
        /// three are on, false if none are, and null if they differ.
        /// </summary>
        public bool? ShowPipeWeldNos
        {
            get
            {
                if (ShowFabricationPipeWeldNos && ShowErectionPipeWeldNos && ShowOffshorePipeWeldNos)
                    return true;
                if (!ShowFabricationPipeWeldNos && !ShowErectionPipeWeldNos && !ShowOffshorePipeWeldNos)
                    return false;
                return null;
            }
            // With a definite current state, all three flags take the new value. With a mixed
            // state they are all turned on whatever value was given, so a mixed group can only
            // move to all-on in one step.
            set
            {
                if (value != null)
                {
                    if (ShowPipeWeldNos != null)
                    {
                        // Each of the three assignments that actually changes a flag runs the
                        // common notifications, so every entry's UpdateStyle may be called up to
                        // three times per set.
                        ShowFabricationPipeWeldNos = value.Value;
                        ShowErectionPipeWeldNos = value.Value;
                        ShowOffshorePipeWeldNos = value.Value;
                    }
                    else
                    {
                        ShowFabricationPipeWeldNos = true;
                        ShowErectionPipeWeldNos = true;
                        ShowOffshorePipeWeldNos = true;
                    }
                    OnPropertyChanged(() => ShowPipeWeldNos);
                }
            }
        }

        public bool ShowFabricationPipeWeldNos
        {
            // Reads the style property each time and unboxes it to bool. A missing property or a
            // non-bool value throws here rather than returning a default.
            get { return (bool)Style.GetStyleProperty("Drawing.Welds.ShowFabWeldNos").Value; }
            set
            {
                // The write and the notifications happen only when the stored value differs, which
                // prevents redundant refreshes when the group setters assign unchanged flags.
                var showFabricationPipeWeldNosStyleProperty = Style.GetStyleProperty("Drawing.Welds.ShowFabWeldNos");
                if ((bool)showFabricationPipeWeldNosStyleProperty.Value != value)
                {
                    showFabricationPipeWeldNosStyleProperty.Value = value;
                    OnPropertyChanged(() => ShowFabricationPipeWeldNos);
                    CommonOnPropertyChangedCallsForWeldNumberProperties();
                }
            }
        }

        public bool ShowErectionPipeWeldNos
        {
            // Reads the erection pipe flag straight from the style on every get. There is no
            // cached copy in this class.
            get { return (bool)Style.GetStyleProperty("Drawing.Welds.ShowErectWeldNos").Value; }
            set
            {
                var showErectionPipeWeldNosStyleProperty = Style.GetStyleProperty("Drawing.Welds.ShowErectWeldNos");
                if ((bool)showErectionPipeWeldNosStyleProperty.Value != value)
                {
                    showErectionPipeWeldNosStyleProperty.Value = value;
                    OnPropertyChanged(() => ShowErectionPipeWeldNos);
                    CommonOnPropertyChangedCallsForWeldNumberProperties();
                }
            }
        }

        public bool ShowOffshorePipeWeldNos
        {
            // Reads the offshore pipe flag straight from the style on every get.
            get { return (bool)Style.GetStyleProperty("Drawing.Welds.ShowOffshoreWeldNos").Value; }
            set
            {
                var showOffshorePipeWeldNosStyleProperty = Style.GetStyleProperty("Drawing.Welds.ShowOffshoreWeldNos");
                if ((bool)showOffshorePipeWeldNosStyleProperty.Value != value)
                {
                    showOffshorePipeWeldNosStyleProperty.Value = value;
                    OnPropertyChanged(() => ShowOffshorePipeWeldNos);
                    CommonOnPropertyChangedCallsForWeldNumberProperties();
                }
            }
        }

        /// <summary>
        /// Tri-state over the three support flags, with the same rules as ShowPipeWeldNos.
        /// </summary>
        public bool? ShowSupportWeldNos
        {
            get
            {
                if (ShowFabricationSupportWeldNos && ShowErectionSupportWeldNos && ShowOffshoreSupportWeldNos)
                    return true;
                if (!ShowFabricationSupportWeldNos && !ShowErectionSupportWeldNos && !ShowOffshoreSupportWeldNos)
                    return false;
                return null;
            }
            // As with the pipe group, a mixed state is resolved to all-on, and a definite state
            // takes the new value.
            set
            {
                if (value != null)
                {
                    if (ShowSupportWeldNos != null)
                    {
                        ShowFabricationSupportWeldNos = value.Value;
                        ShowErectionSupportWeldNos = value.Value;
                        ShowOffshoreSupportWeldNos = value.Value;
                    }
                    else
                    {
                        ShowFabricationSupportWeldNos = true;
                        ShowErectionSupportWeldNos = true;
                        ShowOffshoreSupportWeldNos = true;
                    }
                    OnPropertyChanged(() => ShowSupportWeldNos);
                }
            }
        }

        public bool ShowFabricationSupportWeldNos
        {
            // Reads the fabrication support flag straight from the style on every get.
            get { return (bool)Style.GetStyleProperty("Drawing.Welds.ShowFabSupportWeldNos").Value; }
            set
            {
                var showFabricationSupportWeldNosStyleProperty = Style.GetStyleProperty("Drawing.Welds.ShowFabSupportWeldNos");
                if ((bool)showFabricationSupportWeldNosStyleProperty.Value != value)
                {
                    showFabricationSupportWeldNosStyleProperty.Value = value;
                    OnPropertyChanged(() => ShowFabricationSupportWeldNos);
                    CommonOnPropertyChangedCallsForWeldNumberProperties();
                }
            }
        }

        public bool ShowErectionSupportWeldNos
        {
            // Reads the erection support flag straight from the style on every get.
            get { return (bool)Style.GetStyleProperty("Drawing.Welds.ShowErectSupportWeldNos").Value; }
            set
            {
                var showErectionSupportWeldNosStyleProperty = Style.GetStyleProperty("Drawing.Welds.ShowErectSupportWeldNos");
                if ((bool)showErectionSupportWeldNosStyleProperty.Value != value)
                {
                    showErectionSupportWeldNosStyleProperty.Value = value;
                    OnPropertyChanged(() => ShowErectionSupportWeldNos);
                    CommonOnPropertyChangedCallsForWeldNumberProperties();
                }
            }
        }

        public bool ShowOffshoreSupportWeldNos
        {
            // Reads the offshore support flag straight from the style on every get.
            get { return (bool)Style.GetStyleProperty("Drawing.Welds.ShowOffshoreSupportWeldNos").Value; }
            set
            {
                var showOffshoreSupportWeldNosStyleProperty = Style.GetStyleProperty("Drawing.Welds.ShowOffshoreSupportWeldNos");
                if ((bool)showOffshoreSupportWeldNosStyleProperty.Value != value)
                {
                    showOffshoreSupportWeldNosStyleProperty.Value = value;
                    OnPropertyChanged(() => ShowOffshoreSupportWeldNos);
                    CommonOnPropertyChangedCallsForWeldNumberProperties();
                }
            }
        }

        /// <summary>
        /// Called after any single weld-number flag changes. The three tri-state roll-ups are
        /// derived from those flags, so each must be re-notified, and the shown list is rebuilt so
        /// that IsShown filtering is re-evaluated.
        /// </summary>
        private void CommonOnPropertyChangedCallsForWeldNumberProperties()
        {
            //It is necessary to update the different properties based upon changes from any of the properties.
            OnPropertyChanged(() => ShownWeldEnclosuresControlVMs);
            OnPropertyChanged(() => ShowPipeWeldNos);
            OnPropertyChanged(() => ShowSupportWeldNos);
            OnPropertyChanged(() => ShowAllWeldNos);
            // UpdateStyle is called on every entry in the list, including those not currently
            // shown.
            WeldEnclosuresControlVms.ForEach(item => item.UpdateStyle());
        }

        public FrameworkElement PreviewView
        {
            // Returns the first active view in the Preview region when it is a FrameworkElement.
            // It returns null when there is no region, no active view, or the view is of another
            // type.
            get { return _previewRegion == null ? null : _previewRegion.ActiveViews.FirstOrDefault() as FrameworkElement; }
        }
        #endregion

        #region --  Member(s) 

        /// <summary>
        /// Obtained once in the constructor. It is null when no region manager was supplied.
        /// </summary>
        private readonly IRegion _previewRegion;

        #endregion
    }
}
