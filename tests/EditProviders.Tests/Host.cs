namespace EditProviders.Tests
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition.Hosting;
    using System.IO;
    using System.Linq;
    using Microsoft.Practices.Prism.MefExtensions;
    using Microsoft.Practices.Prism.Regions;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;

    /// <summary>
    /// Joins the parts as the host does: a MEF container of the view models under test and the host's services,
    /// the service locator set on it, and the stand-in style loaded from its data file as the current style.
    /// </summary>
    internal sealed class Host
    {
        public Host(params Type[] viewModelTypes)
        {
            // Only the listed types are composed, so the services every view model imports are
            // added to each host.
            Container = new CompositionContainer(new TypeCatalog(viewModelTypes.Concat(new[]
            {
                typeof(CurrentStyleService), typeof(RegionManager), typeof(UnitsService), typeof(MessageReporterService)
            })));
            // The locator is process-wide and the last host built wins, which is why the tests run
            // one at a time.
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(Container));
            Style = LoadStyle();
            StyleService.Current = Style;
        }

        public CompositionContainer Container { get; }

        public StyleModel Style { get; }

        public CurrentStyleService StyleService => (CurrentStyleService)Container.GetExportedValue<ICurrentStyleService>();

        /// <summary>
        /// Each call builds a separate StyleModel, so changes to one style do not reach another.
        /// </summary>
        public static StyleModel LoadStyle() => StyleModel.Load(Path.Combine(AppContext.BaseDirectory, "Style.xml"));

        /// <summary>
        /// Takes a view model from the service locator, as a provider's GetViewInstance does.
        /// </summary>
        public T Get<T>() => Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<T>();

        /// <summary>
        /// Records the names of the properties that <paramref name="sources"/> raise as changed, in order.
        /// </summary>
        public static List<string> RecordChanges(params INotifyPropertyChanged[] sources)
        {
            var changed = new List<string>();
            foreach (var source in sources)
            {
                // Handlers are never removed; the list keeps growing while the sources live.
                source.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            }

            return changed;
        }

        /// <summary>
        /// Single throws when the id is absent or repeated.
        /// </summary>
        public IDisplayGroup Group(string id) => Style.Groups.Single(x => x.Identifier == id);

        public StyleProperty Property(string path) => Style.GetStyleProperty(path);
    }
}
