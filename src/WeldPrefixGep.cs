/*
 * Edits group "455", which holds six weld prefix options, through a view model that lists them in
 * a fixed order. The view model stores the group without raising change notification. It builds a
 * new collection every time Prefices is read, so the group has to be in place before the view
 * binds, and GetViewInstance sets it first. The view model also takes the current style from the
 * style service at construction.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
using Microsoft.Practices.Prism.Mvvm;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [OptionGroupEditProviderExport("455",
                                    new string[]
                                    {"Drawing.Welds.FabPrefix",
                                    "Drawing.Welds.ErectPrefix",
                                    "Drawing.Welds.OffShorePrefix",
                                    "Drawing.Welds.FabSupportPrefix",
                                    "Drawing.Welds.ErectSupportPrefix",
                                    "Drawing.Welds.OffShoreSupportPrefix"})]
    class WeldPrefixGep : IOptionGroupEditProvider
    {
        #region IOptionEditProvider Members

        public FrameworkElement GetViewInstance(IDisplayGroup group)
        {
            var view = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<WeldPrefixGepV>();
            var viewModel = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<WeldPrefixGepVm>();
            // This assignment comes before DataContext because Group raises no change
            // notification, and a Prefices binding made earlier would stay empty.
            viewModel.Group = group;
            view.DataContext = viewModel;
            return view;
        }

        #endregion
    }

    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [System.ComponentModel.Composition.Export]
    class WeldPrefixGepVm : BindableBase
    {
        private IDisplayGroup _group;

        public IStyleModel Style { get; internal set; }

        public WeldPrefixGepVm()
        {
            ICurrentStyleService currentStyleService =
                Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            Style = currentStyleService.Current;
        }

        public ObservableCollection<IDisplayable> Prefices
        {
            get
            {
                // Every read returns a new collection; with no group it is empty, and changes made
                // to the returned collection are not kept.
                var prefices = new ObservableCollection<IDisplayable>();
                if (_group != null)
                {
                    // The order is fabrication, erection and offshore prefixes, then their support
                    // counterparts. First() throws InvalidOperationException if the group lacks
                    // any of these ids, which are matched ignoring case.
                    prefices.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.FabPrefix", StringComparison.OrdinalIgnoreCase)).First());
                    prefices.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.ErectPrefix", StringComparison.OrdinalIgnoreCase)).First());
                    prefices.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.OffShorePrefix", StringComparison.OrdinalIgnoreCase)).First());
                    prefices.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.FabSupportPrefix", StringComparison.OrdinalIgnoreCase)).First());
                    prefices.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.ErectSupportPrefix", StringComparison.OrdinalIgnoreCase)).First());
                    prefices.Add(_group.Displayables.Where(x => x.Id.Equals("Drawing.Welds.OffShoreSupportPrefix", StringComparison.OrdinalIgnoreCase)).First());
                }
                return prefices;
            }
        }

        public IDisplayGroup Group
        {
            get { return _group; }
            set
            {
                // Nothing is raised here, so views already bound to Prefices keep the collection
                // they read before.
                _group = value;
            }
        }
    }
}
