/*
 * Builds an editable tree that maps a drawing template's backing-sheet nodes to pipeline
 * attributes, and keeps the resulting pairs in a style collection. Assigning a new
 * MappedAttributes reads the current style's drawing frame, loads the template's nodes and wraps
 * each one in a BackingSheetMapping, which builds its own children. The mappings share static
 * state (the collection, the attribute list, the template format and the style), so it must all be
 * set before any mapping is constructed. Choosing or clearing an attribute on a leaf mapping adds,
 * updates or removes the matching row in the shared collection. Load failures are reported through
 * the imported message reporter and do not throw.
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
using Microsoft.Practices.ServiceLocation;
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Properties;
using Pelrenor.PersonalISOGEN.BackingSheetManager;
using Pelrenor.PersonalISOGEN.ProjectManagerNet.ProjectManagement;


namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    /// <summary>
    /// NonShared means each MEF import gets its own view model, though the mappings' static state
    /// is shared by all of them.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class BackingSheetAttributeManagerVm : BindableBase
    {
        [Import(typeof(IMessageReporterService))]
        private IMessageReporterService MessageReporter { get; set; }

        private StyleCollectionNode _mappedAttributes;
        public StyleCollectionNode MappedAttributes
        {
            get { return _mappedAttributes; }
            set
            {
                // Assigning the same collection again is a no-op, so the template is not reloaded.
                if (_mappedAttributes != value)
                {
                    _mappedAttributes = value;
                    var service = ServiceLocator.Current.GetInstance<ICurrentStyleService>();
                    dynamic currentStyle = service.Current;
                    // The template path comes from the style's expanded DrawingFrame property, not
                    // from the Style property set in the constructor.
                    string templateFile = currentStyle.DrawingFrame.GetExpandedPropertyValue("TemplateFile");
                    try
                    {
                        _backingSheetAttributes = new BackingSheetAttributes(templateFile);
                        // On a load error this returns before ChildItems is replaced, so any
                        // earlier tree stays in place.
                        if (_backingSheetAttributes.IsError)
                        {
                            var message = new SimpleMessage(ErrorLevel.Error, Resources.BackingSheetAttributesError, "");
                            MessageReporter.ReportMessage(message);
                            return;
                        }



                        // The statics must be set before the loop below, because each
                        // BackingSheetMapping constructor reads MappedAttributes, IsogenAttributes
                        // and the template format to restore its current selection.
                        _childItems = new ObservableCollection<BackingSheetMapping>();
                        BackingSheetMapping.IsogenAttributes = new ObservableCollection<PipelineAttributeItem>(GetPODPipelineAttributes(currentStyle));
                        BackingSheetMapping.Style = Style;
                        BackingSheetMapping.MappedAttributes = MappedAttributes;
                        BackingSheetMapping.TemplateFormat = currentStyle.DrawingFrame.GetExpandedPropertyValue("TemplateFormat");
                        foreach (var node in _backingSheetAttributes.Nodes)
                            _childItems.Add(new BackingSheetMapping(node));
                    }
                    catch (Exception ex)
                    {
                        // Any exception from loading or from building the tree, including the
                        // Single lookup in a mapping constructor, ends up here and is reported
                        // with its message.
                        _backingSheetAttributes = null;
                        MessageReporter.ReportMessage(new SimpleMessage(ErrorLevel.Error, Resources.BackingSheetAttributesError, ex.Message));

                    }
                }
            }
        }

        /// <summary>
        /// Set in the constructor from the current style service, then copied into
        /// BackingSheetMapping.Style when the tree is built.
        /// </summary>
        public IStyleModel Style { get; internal set; }

        private BackingSheetAttributes _backingSheetAttributes;
        private ObservableCollection<BackingSheetMapping> _childItems;

        public ObservableCollection<BackingSheetMapping> ChildItems
        {
            get { return _childItems; }
            set { _childItems = value; }
        }

        public BackingSheetAttributeManagerVm()
        {
            var service = ServiceLocator.Current.GetInstance<ICurrentStyleService>();
            Style = service.Current;
        }

        /// <summary>
        /// One node of the backing-sheet tree. Leaf nodes map to one pipeline attribute, and group
        /// nodes hold child mappings in Items.
        /// </summary>
        public class BackingSheetMapping : BindableBase
        {
            /// <summary>
            /// These statics hold the values from the most recent MappedAttributes assignment and
            /// apply to every mapping instance.
            /// </summary>
            private static string _templateFormat;
            private static StyleCollectionNode _mappedAttributes;
            private static ObservableCollection<PipelineAttributeItem> _isogenAttributes;
            private readonly BackingSheetNode _bNode;
            private static dynamic _style;
            private string _selectedIsoAttribute;
            private StyleProperty _property;
            private string _name;
            private ObservableCollection<BackingSheetMapping> _items;
            private bool _isAttribute;
            private ICommand _removeMapping;
            private bool _isSet;

            public static string TemplateFormat
            {
                get { return _templateFormat; }
                set { _templateFormat = value; }
            }

            public static StyleCollectionNode MappedAttributes
            {
                get { return _mappedAttributes; }
                set { _mappedAttributes = value; }
            }

            public static ObservableCollection<PipelineAttributeItem> IsogenAttributes
            {
                get { return _isogenAttributes; }
                set { _isogenAttributes = value; }
            }

            public string SelectedIsoAttribute
            {
                get { return _selectedIsoAttribute; }
                set
                {
                    if (_selectedIsoAttribute != value)
                    {
                        // A blank previous value means no row exists yet, so a new row is added.
                        // For example, choosing a value for node X under format F adds
                        // {AttributeName=value, OutputAttribute=X, TemplateFormat=F}.
                        if (String.IsNullOrEmpty(_selectedIsoAttribute))
                        {
                            _selectedIsoAttribute = value;
                            int index = MappedAttributes.Add();
                            
                            MappedAttributes[index]["AttributeName"] = _selectedIsoAttribute;
                            MappedAttributes[index]["OutputAttribute"] = _bNode.NodeName; 
                            MappedAttributes[index]["TemplateFormat"] = _templateFormat;
                            IsSet = true;
                        }
                        else
                        {
                            // Otherwise the existing row is found by output node name together
                            // with template format, so one node name can hold different attributes
                            // under different formats.
                            _selectedIsoAttribute = value;
                            OnPropertyChanged(() => SelectedIsoAttribute);
                            foreach (var styleNode in MappedAttributes)
                            {
                                if (styleNode["OutputAttribute"].ToString() == _bNode.NodeName && styleNode["TemplateFormat"].ToString() == _templateFormat)
                                {
                                    // Clearing the selection (for example through RemoveMapping)
                                    // deletes the row. Any other value overwrites its
                                    // AttributeName.
                                    if (string.IsNullOrEmpty(_selectedIsoAttribute))
                                    {
                                        if (styleNode["OutputAttribute"].ToString() == _bNode.NodeName && styleNode["TemplateFormat"].ToString() == _templateFormat)
                                        {
                                            // The loop breaks right after Remove, so the
                                            // collection is not enumerated after it has changed.
                                            MappedAttributes.Remove(styleNode);
                                            IsSet = false;
                                            break;
                                        }

                                    }
                                    else
                                    {
                                        styleNode["AttributeName"] = _selectedIsoAttribute;
                                        IsSet = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            public StyleProperty Property
            {
                get { return _property; }
                set { _property = value; }
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public ObservableCollection<BackingSheetMapping> Items
            {
                get { return _items; }
                set { _items = value; }
            }

            public bool IsAttribute
            {
                get { return _isAttribute; }
                set { _isAttribute = value; }
            }

            public static IStyleModel Style
            {
                get { return _style; }
                set { _style = value; }
            }
            /// <summary>
            /// Returns the names of WPF Visibility values as strings, so only attribute leaves show
            /// their mapping controls.
            /// </summary>
            public string IsVisible
            {
                get
                {
                    if (IsAttribute)
                        return "Visible";
                    return "Hidden";
                }
            }

            public ICommand RemoveMapping
            {
                // The command is created on first access. Its can-execute check is always true.
                get { return _removeMapping ?? (_removeMapping = new DelegateCommand(() =>{ RemoveThisMapping();}, Removeable)); }
                set { _removeMapping = value; }
            }

            public bool IsSet
            {
                get { return _isSet; }
                // The assigned value is ignored, and the flag is recomputed from whether an
                // attribute is selected. Each set also raises change notification.
                set
                {
                    if (String.IsNullOrEmpty(_selectedIsoAttribute))
                        _isSet = false;
                    else
                        _isSet = true;
                    OnPropertyChanged(() => IsSet);
                }
            }

            private bool Removeable()
            {
                return true;
            }

            public BackingSheetMapping(BackingSheetNode bNode)
            {
                _bNode = bNode;
                Name = _bNode.Name;

                // A node is a leaf attribute only when it has no nested nodes and its NodeName
                // contains the » marker. Every other node becomes a group.
                if (!bNode.HasNested() && bNode.NodeName.Contains("»"))
                    IsAttribute = true;
                else
                    IsAttribute = false;

                Items = new ObservableCollection<BackingSheetMapping>();
                if (!IsAttribute)
                {
                    // Group nodes recurse through the constructor, so the whole subtree is built
                    // at once.
                    var nodes = _bNode.Nodes;
                    foreach (var node in nodes)
                    {
                        Items.Add(new BackingSheetMapping(node));
                    }
                    // Groups start with an empty selection. Leaves with no stored row keep null,
                    // which the setter and IsSet treat the same as empty.
                    _selectedIsoAttribute = "";
                }
                else
                {
                    // Restores a saved mapping by matching the node name and the current template
                    // format.
                    foreach (var styleNode in MappedAttributes)
                    {
                        if (styleNode["OutputAttribute"].ToString() == _bNode.NodeName && styleNode["TemplateFormat"].ToString() == _templateFormat)
                        {
                            // Single throws if the stored attribute name matches no item or more
                            // than one item in IsogenAttributes.
                            _selectedIsoAttribute = IsogenAttributes
                                .Single(x => x.Name == styleNode["AttributeName"].ToString()).Name;
                            IsSet = true;
                            // The scan does not stop at a match, so if several rows match, the
                            // last one wins.
                            continue;
                        }
                    }

                }
            }

            private void RemoveThisMapping()
            {
                // Routes through the property setter, so the matching row is removed and IsSet is
                // cleared.
                SelectedIsoAttribute = null;
            }
        }

        /// <summary>
        /// One selectable pipeline attribute. Name is what gets stored in the mapping rows.
        /// </summary>
        public class PipelineAttributeItem
        {
            public string Name { get; set; }
            public string DisplayName { get; set; }

            public PipelineAttributeItem(string name, string displayName)
            {
                Name = name;
                DisplayName = displayName;
            }
        }

        /// <summary>
        /// Loads the system pipeline definition first. The project's ProjectPipeline.xml is loaded
        /// only when the style has an owning project and the file exists.
        /// </summary>
        public static List<PipelineAttributeItem> GetPODPipelineAttributes(dynamic style)
        {

            var pod = new AliasPOD.AttributeManager();
            pod.LoadSystemTemplate(style.ProjectManagerStyle.ConfigConnection.SystemPODPath);

            Project project = style.ProjectManagerStyle.Owner;
            if (project != null)
            {
                var projectTemplate = System.IO.Path.Combine(project.Path, "ProjectPipeline.xml");
                if (System.IO.File.Exists(projectTemplate))
                    pod.LoadProjectTemplate(projectTemplate);
            }

            // Only attributes of the "Pipeline" object are offered.
            var attributes = pod.CreateAttributes("Pipeline");

            List<PipelineAttributeItem> pipeline = new List<PipelineAttributeItem>();

            // OfType skips entries that are not IAttribute. Each DisplayName comes from the
            // style's attribute map for that name.
            pipeline.AddRange(attributes.OfType<AliasPOD.IAttribute>().Select(x => new PipelineAttributeItem(x.Name, style.ProjectManagerStyle.AttributeMap.GetHostAttribute(x.Name)))
                .ToList());
            return pipeline;
        }


    }
}
