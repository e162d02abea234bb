// The start: does the host's part of the ISOGEN Control Panel for the edit providers, and no more. It joins the
// plug-in and the stand-in host with MEF, loads the stand-in style, and shows in one window the view that each
// provider gives for the groups and options of the style.
namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Example
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.MefExtensions;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
    using Pelrenor.PersonalISOGEN.ProjectManagerNet.ProjectManagement;

    /// <summary>
    /// Starts the example.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // The host's container: the plug-in and the host's own parts, with the service locator set on it.
            var container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(BackingSheetAttributeManager).Assembly),
                new AssemblyCatalog(typeof(CurrentStyleService).Assembly)));
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));

            // The style, with the backing sheet settings pointed at the sample files.
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var style = StyleModel.Load(Path.Combine(folder, "Style.xml"));
            style.GetStyleProperty("DrawingFrame.TemplateFile").Value = Path.Combine(folder, "Samples", "BackingSheet.txt");
            style.ProjectManagerStyle.ConfigConnection.SystemPODPath = Path.Combine(folder, "Samples", "SystemPOD.xml");
            style.ProjectManagerStyle.Owner = new Project(Path.Combine(folder, "Samples", "Project"));
            ((CurrentStyleService)container.GetExportedValue<ICurrentStyleService>()).Current = style;

            var groupProviders = container.GetExports<IOptionGroupEditProvider, IDictionary<string, object>>().ToList();
            var genericProviders = container.GetExports<IGenericOptionGroupEditProvider, IDictionary<string, object>>()
                .OrderByDescending(x => (int)x.Metadata["Priority"]).Select(x => x.Value).ToList();
            var optionProviders = container.GetExports<IOptionEditProvider, IDictionary<string, object>>().ToList();

            // A tab for each group that a provider edits, and for each option that an option provider edits.
            var tabs = new TabControl();
            foreach (DisplayGroup group in style.Groups)
            {
                var groupProvider = groupProviders.FirstOrDefault(x => (string)x.Metadata["GroupId"] == group.Identifier)?.Value
                    ?? genericProviders.FirstOrDefault(x => x.Supports(group));
                if (groupProvider != null)
                {
                    tabs.Items.Add(new TabItem { Header = group.DisplayName, Content = groupProvider.GetViewInstance(group) });
                }

                foreach (Option option in group.Displayables)
                {
                    var optionProvider = optionProviders.FirstOrDefault(x => (string)x.Metadata["OptionId"] == option.Id)?.Value;
                    if (optionProvider != null)
                    {
                        tabs.Items.Add(new TabItem { Header = option.DisplayName, Content = optionProvider.GetViewInstance(option) });
                    }
                }
            }

            new Application().Run(new Window { Title = "ISOGEN Control Panel edit providers", Content = tabs, Width = 900, Height = 700 });
        }
    }
}
