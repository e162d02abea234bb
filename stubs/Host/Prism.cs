// Stand-in for the parts of Prism 5 (Microsoft.Practices.Prism.*) that the edit providers call, and for the
// MEF service locator adapter of Prism's MEF extensions. Prism 5 is not served by any registry here.
namespace Microsoft.Practices.Prism.Mvvm
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// Base class of the view models: raises <see cref="PropertyChanged"/> for a property named by an expression.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property that <paramref name="propertyExpression"/> reads.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertyExpression">An expression such as <c>() => Name</c>.</param>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertySupport.ExtractPropertyName(propertyExpression)));
        }
    }

    /// <summary>
    /// Helpers for property expressions.
    /// </summary>
    public static class PropertySupport
    {
        /// <summary>
        /// Gets the name of the property that <paramref name="propertyExpression"/> reads.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertyExpression">An expression such as <c>() => Name</c>.</param>
        /// <returns>The property name.</returns>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (!(propertyExpression?.Body is MemberExpression member) || !(member.Member is PropertyInfo))
            {
                throw new ArgumentException("The expression does not read a property.", nameof(propertyExpression));
            }

            return member.Member.Name;
        }
    }
}

namespace Microsoft.Practices.Prism.Commands
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command that calls a delegate.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand"/> class.
        /// </summary>
        /// <param name="execute">What the command does.</param>
        /// <param name="canExecute">Whether it can be done; always, when null.</param>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// Never raised: nothing here asks for the state to be read again.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <inheritdoc />
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        /// <inheritdoc />
        public void Execute(object parameter) => _execute();
    }

    /// <summary>
    /// A command that calls a delegate with its parameter.
    /// </summary>
    /// <typeparam name="T">The type of the parameter.</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand{T}"/> class.
        /// </summary>
        /// <param name="execute">What the command does with its parameter.</param>
        public DelegateCommand(Action<T> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        /// <summary>
        /// Never raised: the command can always be executed.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <inheritdoc />
        public bool CanExecute(object parameter) => true;

        /// <inheritdoc />
        public void Execute(object parameter) => _execute((T)parameter);
    }
}

namespace Microsoft.Practices.Prism.Regions
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Gives the host's regions by name.
    /// </summary>
    public interface IRegionManager
    {
        /// <summary>
        /// Gets the regions.
        /// </summary>
        IRegionCollection Regions { get; }
    }

    /// <summary>
    /// The regions of a region manager.
    /// </summary>
    public interface IRegionCollection
    {
        /// <summary>
        /// Gets the region named <paramref name="regionName"/>.
        /// </summary>
        /// <param name="regionName">The region name.</param>
        IRegion this[string regionName] { get; }
    }

    /// <summary>
    /// A place in the host's window that shows views.
    /// </summary>
    public interface IRegion
    {
        /// <summary>
        /// Gets the views that the region shows.
        /// </summary>
        IEnumerable<object> ActiveViews { get; }
    }

    /// <summary>
    /// The host's region manager: a region is made the first time its name is asked for.
    /// </summary>
    [Export(typeof(IRegionManager))]
    public class RegionManager : IRegionManager, IRegionCollection
    {
        private readonly Dictionary<string, Region> _regions = new Dictionary<string, Region>();

        /// <inheritdoc />
        public IRegionCollection Regions => this;

        /// <inheritdoc />
        public IRegion this[string regionName]
        {
            get
            {
                if (!_regions.TryGetValue(regionName, out var region))
                {
                    _regions.Add(regionName, region = new Region());
                }

                return region;
            }
        }

        private class Region : IRegion
        {
            public IEnumerable<object> ActiveViews { get; } = new ObservableCollection<object>();
        }
    }
}

namespace Microsoft.Practices.Prism.MefExtensions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Linq;
    using CommonServiceLocator;

    /// <summary>
    /// A service locator over a MEF container: an instance is the container's one export of the type.
    /// </summary>
    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="MefServiceLocatorAdapter"/> class.
        /// </summary>
        /// <param name="container">The container that holds the exports.</param>
        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            _container = container;
        }

        /// <inheritdoc />
        protected override object DoGetInstance(Type serviceType, string key) =>
            _container.GetExports(serviceType, null, key).Single().Value;

        /// <inheritdoc />
        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) =>
            _container.GetExports(serviceType, null, null).Select(export => export.Value);
    }
}
