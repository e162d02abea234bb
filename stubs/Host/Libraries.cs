// Stand-in for the host's libraries that the backing sheet attribute mapping calls: the backing sheet manager
// (reads the attribute tree of a backing sheet template), AliasPOD (reads the attributes of pipeline objects from
// POD templates) and the project manager's part of a style (project, configuration and attribute map).
namespace Pelrenor.PersonalISOGEN.BackingSheetManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// The attribute tree of a backing sheet template. The stand-in reads a plain text template: a node a line,
    /// nested under the line above by two more leading spaces (or one more tab).
    /// </summary>
    public class BackingSheetAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BackingSheetAttributes"/> class from a template file.
        /// </summary>
        /// <param name="templateFile">The template file.</param>
        public BackingSheetAttributes(string templateFile)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(templateFile);
            }
            catch (Exception e) when (e is IOException || e is ArgumentException || e is UnauthorizedAccessException || e is NotSupportedException)
            {
                IsError = true;
                return;
            }

            var parents = new List<BackingSheetNode>();
            foreach (var line in lines.Where(x => x.Trim().Length > 0))
            {
                var indent = line.Length - line.TrimStart().Length;
                var level = Math.Min(line.Substring(0, indent).Replace("\t", "  ").Length / 2, parents.Count);
                parents.RemoveRange(level, parents.Count - level);
                var parent = parents.LastOrDefault();
                var node = new BackingSheetNode(line.Trim(), parent);
                (parent == null ? Nodes : parent.Nodes).Add(node);
                parents.Add(node);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the template could not be read.
        /// </summary>
        public bool IsError { get; }

        /// <summary>
        /// Gets the top nodes of the template.
        /// </summary>
        public List<BackingSheetNode> Nodes { get; } = new List<BackingSheetNode>();
    }

    /// <summary>
    /// A node of a backing sheet template: a group of nodes, or an attribute that the drawing fills in.
    /// </summary>
    public class BackingSheetNode
    {
        /// <summary>
        /// Separates the names in a node name; a nested node's name holds it.
        /// </summary>
        private const string Separator = "»";

        internal BackingSheetNode(string name, BackingSheetNode parent)
        {
            Name = name;
            NodeName = parent == null ? name : parent.NodeName + Separator + name;
        }

        /// <summary>
        /// Gets the name of the node.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the full name of the node: the names from the top node down to this one.
        /// </summary>
        public string NodeName { get; }

        /// <summary>
        /// Gets the nodes nested in this one.
        /// </summary>
        public List<BackingSheetNode> Nodes { get; } = new List<BackingSheetNode>();

        /// <summary>
        /// Gets whether nodes are nested in this one.
        /// </summary>
        /// <returns>Whether they are.</returns>
        public bool HasNested() => Nodes.Count > 0;
    }
}

namespace AliasPOD
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// An attribute of an object type.
    /// </summary>
    public interface IAttribute
    {
        /// <summary>
        /// Gets the ISOGEN name of the attribute.
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// Reads the attributes of object types from POD templates: the system template, then a project's, which
    /// adds attributes. A template is XML: <c>&lt;Object Type="Pipeline"&gt;&lt;Attribute Name="..."/&gt;&lt;/Object&gt;</c>.
    /// </summary>
    public class AttributeManager
    {
        private readonly Dictionary<string, List<string>> _attributes = new Dictionary<string, List<string>>();

        /// <summary>
        /// Reads the system template.
        /// </summary>
        /// <param name="fileName">The template file.</param>
        public void LoadSystemTemplate(string fileName) => Load(fileName);

        /// <summary>
        /// Reads a project's template.
        /// </summary>
        /// <param name="fileName">The template file.</param>
        public void LoadProjectTemplate(string fileName) => Load(fileName);

        /// <summary>
        /// Creates the attributes of an object type.
        /// </summary>
        /// <param name="objectType">The object type, such as <c>Pipeline</c>.</param>
        /// <returns>The <see cref="IAttribute"/>s.</returns>
        public IEnumerable CreateAttributes(string objectType)
        {
            return _attributes.TryGetValue(objectType, out var names) ? names.Select(x => new PodAttribute(x)).ToList() : new List<PodAttribute>();
        }

        private void Load(string fileName)
        {
            foreach (var objectElement in XDocument.Load(fileName).Root.Elements("Object"))
            {
                var objectType = (string)objectElement.Attribute("Type");
                if (!_attributes.TryGetValue(objectType, out var names))
                {
                    _attributes.Add(objectType, names = new List<string>());
                }

                names.AddRange(objectElement.Elements("Attribute").Select(x => (string)x.Attribute("Name")).Where(x => !names.Contains(x)).ToList());
            }
        }

        private class PodAttribute : IAttribute
        {
            public PodAttribute(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }
}

namespace Pelrenor.PersonalISOGEN.ProjectManagerNet.ProjectManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A project of the project manager.
    /// </summary>
    public class Project
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        /// <param name="path">The folder of the project.</param>
        public Project(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Gets the folder of the project.
        /// </summary>
        public string Path { get; }
    }

    /// <summary>
    /// The project manager's part of a style.
    /// </summary>
    public class ProjectManagerStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectManagerStyle"/> class.
        /// </summary>
        /// <param name="attributeMap">The attribute map of the style.</param>
        public ProjectManagerStyle(AttributeMap attributeMap)
        {
            AttributeMap = attributeMap;
        }

        /// <summary>
        /// Gets the map between host and ISOGEN attribute names.
        /// </summary>
        public AttributeMap AttributeMap { get; }

        /// <summary>
        /// Gets the configuration that the style is read with.
        /// </summary>
        public ConfigConnection ConfigConnection { get; } = new ConfigConnection();

        /// <summary>
        /// Gets or sets the project that owns the style, or null.
        /// </summary>
        public Project Owner { get; set; }
    }

    /// <summary>
    /// The configuration that a style is read with.
    /// </summary>
    public class ConfigConnection
    {
        /// <summary>
        /// Gets or sets the system POD template file.
        /// </summary>
        public string SystemPODPath { get; set; }
    }

    /// <summary>
    /// Maps the attribute names of the host system to ISOGEN attribute names.
    /// </summary>
    public class AttributeMap
    {
        private readonly Dictionary<string, string> _hostByIsogen;
        private readonly Dictionary<string, string> _isogenByHost;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeMap"/> class.
        /// </summary>
        /// <param name="hostByIsogen">The host attribute name of each mapped ISOGEN attribute name.</param>
        public AttributeMap(IDictionary<string, string> hostByIsogen)
        {
            _hostByIsogen = new Dictionary<string, string>(hostByIsogen, StringComparer.OrdinalIgnoreCase);
            _isogenByHost = hostByIsogen.ToDictionary(x => x.Value, x => x.Key, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the ISOGEN attribute name that a host attribute name is mapped to.
        /// </summary>
        /// <param name="hostAttribute">The host attribute name.</param>
        /// <returns>The ISOGEN attribute name, or an empty string where the name is not mapped.</returns>
        public string GetIsogenAttribute(string hostAttribute) =>
            _isogenByHost.TryGetValue(hostAttribute, out var isogenAttribute) ? isogenAttribute : string.Empty;

        /// <summary>
        /// Gets the host attribute name that an ISOGEN attribute name is mapped from.
        /// </summary>
        /// <param name="isogenAttribute">The ISOGEN attribute name.</param>
        /// <returns>The host attribute name, or the ISOGEN name itself where it is not mapped.</returns>
        public string GetHostAttribute(string isogenAttribute) =>
            _hostByIsogen.TryGetValue(isogenAttribute, out var hostAttribute) ? hostAttribute : isogenAttribute;
    }
}
