// Stand-in for the ISOGEN Control Panel's shared components (Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents):
// the contracts that the host loads edit providers by, the option groups and options it shows, and its services
// (the current style, units, messages, search data and gallery images). The services are MEF exports.
namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Windows;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Search;

    /// <summary>
    /// Gives a view that edits one option.
    /// </summary>
    public interface IOptionEditProvider
    {
        /// <summary>
        /// Gets a view, joined to its view model, that edits <paramref name="option"/>.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <returns>The view.</returns>
        FrameworkElement GetViewInstance(IDisplayable option);
    }

    /// <summary>
    /// Gives a view that edits one option group.
    /// </summary>
    public interface IOptionGroupEditProvider
    {
        /// <summary>
        /// Gets a view, joined to its view model, that edits <paramref name="group"/>.
        /// </summary>
        /// <param name="group">The option group.</param>
        /// <returns>The view.</returns>
        FrameworkElement GetViewInstance(IDisplayGroup group);
    }

    /// <summary>
    /// Gives a view for any option group that it supports.
    /// </summary>
    public interface IGenericOptionGroupEditProvider : IOptionGroupEditProvider
    {
        /// <summary>
        /// Gets whether the provider edits <paramref name="group"/>.
        /// </summary>
        /// <param name="group">The option group.</param>
        /// <returns>Whether it does.</returns>
        bool Supports(IDisplayGroup group);

        /// <summary>
        /// Gets whether the provider edits <paramref name="option"/>.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <returns>Whether it does.</returns>
        bool Supports(IDisplayable option);

        /// <summary>
        /// Gets what the host's search finds <paramref name="group"/> by.
        /// </summary>
        /// <param name="group">The option group.</param>
        /// <returns>The search data.</returns>
        ISearchData GetSearchData(IDisplayGroup group);
    }

    /// <summary>
    /// Exports an <see cref="IOptionEditProvider"/> for one option.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class OptionEditProviderExportAttribute : ExportAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionEditProviderExportAttribute"/> class.
        /// </summary>
        /// <param name="optionId">The path of the option.</param>
        public OptionEditProviderExportAttribute(string optionId)
            : base(typeof(IOptionEditProvider))
        {
            OptionId = optionId;
        }

        /// <summary>
        /// Gets the path of the option.
        /// </summary>
        public string OptionId { get; }
    }

    /// <summary>
    /// Exports an <see cref="IOptionGroupEditProvider"/> for one option group.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class OptionGroupEditProviderExportAttribute : ExportAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionGroupEditProviderExportAttribute"/> class.
        /// </summary>
        /// <param name="groupId">The identifier of the option group.</param>
        /// <param name="optionIds">The paths of the options that the view edits.</param>
        public OptionGroupEditProviderExportAttribute(string groupId, params string[] optionIds)
            : this(groupId, optionIds, new string[0])
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionGroupEditProviderExportAttribute"/> class.
        /// </summary>
        /// <param name="groupId">The identifier of the option group.</param>
        /// <param name="optionIds">The paths of the options that the view edits.</param>
        /// <param name="searchResourceKeys">The names of the resource strings that the view shows besides them.</param>
        public OptionGroupEditProviderExportAttribute(string groupId, string[] optionIds, string[] searchResourceKeys)
            : base(typeof(IOptionGroupEditProvider))
        {
            GroupId = groupId;
            OptionIds = optionIds;
            SearchResourceKeys = searchResourceKeys;
        }

        /// <summary>
        /// Gets the identifier of the option group.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        /// Gets the paths of the options that the view edits.
        /// </summary>
        public string[] OptionIds { get; }

        /// <summary>
        /// Gets the names of the resource strings that the view shows besides the options.
        /// </summary>
        public string[] SearchResourceKeys { get; }
    }

    /// <summary>
    /// Exports an <see cref="IGenericOptionGroupEditProvider"/>.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class GenericOptionGroupEditProviderExportAttribute : ExportAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericOptionGroupEditProviderExportAttribute"/> class.
        /// </summary>
        /// <param name="priority">The priority of the provider among the generic providers.</param>
        public GenericOptionGroupEditProviderExportAttribute(int priority)
            : base(typeof(IGenericOptionGroupEditProvider))
        {
            Priority = priority;
        }

        /// <summary>
        /// Gets the priority of the provider among the generic providers.
        /// </summary>
        public int Priority { get; }
    }

    /// <summary>
    /// An option group that the host shows.
    /// </summary>
    public interface IDisplayGroup
    {
        /// <summary>
        /// Gets the identifier of the group.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Gets the options of the group.
        /// </summary>
        IList<IDisplayable> Displayables { get; }
    }

    /// <summary>
    /// An option group of a style.
    /// </summary>
    public class DisplayGroup : IDisplayGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayGroup"/> class.
        /// </summary>
        /// <param name="identifier">The identifier of the group.</param>
        /// <param name="displayName">The name that the user sees.</param>
        /// <param name="displayables">The options of the group.</param>
        public DisplayGroup(string identifier, string displayName, IList<IDisplayable> displayables)
        {
            Identifier = identifier;
            DisplayName = displayName;
            Displayables = displayables;
        }

        /// <inheritdoc />
        public string Identifier { get; }

        /// <summary>
        /// Gets the name that the user sees.
        /// </summary>
        public string DisplayName { get; }

        /// <inheritdoc />
        public IList<IDisplayable> Displayables { get; }
    }

    /// <summary>
    /// Holds the style that the user edits.
    /// </summary>
    public interface ICurrentStyleService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the current style.
        /// </summary>
        IStyleModel Current { get; }
    }

    /// <summary>
    /// The host's current style service.
    /// </summary>
    [Export(typeof(ICurrentStyleService))]
    public class CurrentStyleService : ICurrentStyleService
    {
        private IStyleModel _current;

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the current style.
        /// </summary>
        public IStyleModel Current
        {
            get => _current;
            set
            {
                _current = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Current)));
            }
        }
    }

    /// <summary>
    /// Shows values in the units that the user chose.
    /// </summary>
    public interface IUnitsService
    {
        /// <summary>
        /// Raised when the display format changes.
        /// </summary>
        event EventHandler DisplayFormatChanged;

        /// <summary>
        /// Gets the units that values of <paramref name="unitsType"/> show in.
        /// </summary>
        /// <param name="unitsType">The kind of units, such as <c>Length</c>.</param>
        /// <returns>The units, or an empty string.</returns>
        string GetUnits(string unitsType);

        /// <summary>
        /// Converts a value as the style holds it to the units it shows in.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unitsType">The kind of units, such as <c>Length</c>.</param>
        /// <returns>The value in the display units.</returns>
        double ConvertToDisplayUnits(double value, string unitsType);
    }

    /// <summary>
    /// The host's units service: a style holds lengths in millimetres, which show in millimetres or in inches.
    /// </summary>
    [Export(typeof(IUnitsService))]
    public class UnitsService : IUnitsService
    {
        private const string Length = "Length";
        private const double MillimetresPerInch = 25.4;
        private bool _showInches;

        /// <inheritdoc />
        public event EventHandler DisplayFormatChanged;

        /// <summary>
        /// Gets or sets a value indicating whether lengths show in inches rather than millimetres.
        /// </summary>
        public bool ShowInches
        {
            get => _showInches;
            set
            {
                _showInches = value;
                DisplayFormatChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        public string GetUnits(string unitsType) => unitsType != Length ? string.Empty : ShowInches ? "in" : "mm";

        /// <inheritdoc />
        public double ConvertToDisplayUnits(double value, string unitsType) => unitsType == Length && ShowInches ? value / MillimetresPerInch : value;
    }

    /// <summary>
    /// How grave a message is.
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>An error.</summary>
        Error
    }

    /// <summary>
    /// A message for the user.
    /// </summary>
    public class SimpleMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleMessage"/> class.
        /// </summary>
        /// <param name="level">How grave the message is.</param>
        /// <param name="text">The text of the message.</param>
        /// <param name="details">Details, or an empty string.</param>
        public SimpleMessage(ErrorLevel level, string text, string details)
        {
            Level = level;
            Text = text;
            Details = details;
        }

        /// <summary>
        /// Gets how grave the message is.
        /// </summary>
        public ErrorLevel Level { get; }

        /// <summary>
        /// Gets the text of the message.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the details.
        /// </summary>
        public string Details { get; }
    }

    /// <summary>
    /// Tells the user of a message.
    /// </summary>
    public interface IMessageReporterService
    {
        /// <summary>
        /// Reports a message.
        /// </summary>
        /// <param name="message">The message.</param>
        void ReportMessage(SimpleMessage message);
    }

    /// <summary>
    /// The host's message reporter: keeps the messages it is told and writes them to the trace.
    /// </summary>
    [Export(typeof(IMessageReporterService))]
    public class MessageReporterService : IMessageReporterService
    {
        /// <summary>
        /// Gets the messages reported so far.
        /// </summary>
        public IList<SimpleMessage> Messages { get; } = new List<SimpleMessage>();

        /// <inheritdoc />
        public void ReportMessage(SimpleMessage message)
        {
            Messages.Add(message);
            Trace.WriteLine($"{message.Level}: {message.Text} {message.Details}".TrimEnd());
        }
    }
}

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation
{
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;

    /// <summary>
    /// Something that the host shows in its navigation, such as an option.
    /// </summary>
    public interface IDisplayable
    {
        /// <summary>
        /// Gets the identifier: the path of what is shown.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets what is shown: a <see cref="StyleProperty"/> or a <see cref="StyleCollectionNode"/>.
        /// </summary>
        object DisplayableItem { get; }
    }

    /// <summary>
    /// An option that the host shows.
    /// </summary>
    public class Option : IDisplayable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Option"/> class.
        /// </summary>
        /// <param name="displayName">The name that the user sees.</param>
        /// <param name="displayableItem">The style property or style node that the option shows.</param>
        /// <param name="isAdvanced">Whether the host shows the option among the advanced ones; not read here.</param>
        /// <param name="parent">What the host shows the option under; not read here.</param>
        public Option(string displayName, object displayableItem, bool isAdvanced, object parent)
        {
            DisplayName = displayName;
            DisplayableItem = displayableItem;
        }

        /// <summary>
        /// Gets the path of the style property or style node that the option shows.
        /// </summary>
        public string Id => (DisplayableItem as StyleProperty)?.Path ?? ((StyleNode)DisplayableItem).Path;

        /// <summary>
        /// Gets the name that the user sees.
        /// </summary>
        public string DisplayName { get; }

        /// <inheritdoc />
        public object DisplayableItem { get; }
    }
}

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Search
{
    /// <summary>
    /// What the host's search finds an option group by.
    /// </summary>
    public interface ISearchData
    {
        /// <summary>
        /// Gets the option group.
        /// </summary>
        IDisplayGroup Group { get; }
    }

    /// <summary>
    /// Search data that finds a group by the names and the values of its options.
    /// </summary>
    public class SimpleSearchData : ISearchData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleSearchData"/> class.
        /// </summary>
        /// <param name="group">The option group.</param>
        /// <param name="searchNames">Whether the names of the options are searched.</param>
        /// <param name="searchValues">Whether the values of the options are searched.</param>
        public SimpleSearchData(IDisplayGroup group, bool searchNames, bool searchValues)
        {
            Group = group;
            SearchNames = searchNames;
            SearchValues = searchValues;
        }

        /// <inheritdoc />
        public IDisplayGroup Group { get; }

        /// <summary>
        /// Gets a value indicating whether the names of the options are searched.
        /// </summary>
        public bool SearchNames { get; }

        /// <summary>
        /// Gets a value indicating whether the values of the options are searched.
        /// </summary>
        public bool SearchValues { get; }
    }
}

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.GalleryImages
{
    using System.ComponentModel.Composition;
    using System.Windows.Media;

    /// <summary>
    /// Gives the gallery's images of option values.
    /// </summary>
    public interface IGalleryImageService
    {
        /// <summary>
        /// Gets the image of <paramref name="value"/> of the option at <paramref name="optionPath"/>.
        /// </summary>
        /// <param name="optionPath">The path of the option.</param>
        /// <param name="value">The value or the image name.</param>
        /// <returns>The image.</returns>
        Drawing GetOptionValueImage(string optionPath, string value);
    }

    /// <summary>
    /// The host's gallery. Its images cannot be had here: each is a blank placeholder.
    /// </summary>
    [Export(typeof(IGalleryImageService))]
    public class GalleryImageService : IGalleryImageService
    {
        /// <inheritdoc />
        public Drawing GetOptionValueImage(string optionPath, string value) => new DrawingGroup();
    }
}
