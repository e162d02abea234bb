/*
 * Exercises the backing-sheet attribute mapping view model against files written to a fresh
 * temporary folder: a text template whose indentation makes the tree, and a system and a project
 * pipeline POD that supply the attributes to choose from. Each test opens the view model on the
 * style's mapping collection, picks or removes an attribute on a leaf, and then reads the
 * collection straight from the style to see what was written. Mappings are kept per template
 * format, and an unreadable template must be reported rather than thrown.
 */
namespace EditProviders.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Properties;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
    using Pelrenor.PersonalISOGEN.ProjectManagerNet.ProjectManagement;
    using Xunit;

    public class BackingSheetAttributeManagerTests : IDisposable
    {
        private readonly Host _host = new Host(typeof(BackingSheetAttributeManagerVm));
        /// <summary>
        /// xUnit builds a new instance for each fact, so each test gets its own folder, and Dispose
        /// deletes it with everything in it.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public BackingSheetAttributeManagerTests()
        {
            var template = Path.Combine(_folder, "BackingSheet.txt");
            // Two-space indentation puts "Drawing number" and "Revision" under "Title block";
            // "Notes" stands alone at the top level.
            File.WriteAllText(template, "Title block\n  Drawing number\n  Revision\nNotes\n");
            var pod = Path.Combine(_folder, "System.xml");
            File.WriteAllText(pod, "<POD><Object Type=\"Pipeline\"><Attribute Name=\"PIPELINE-REFERENCE\" /><Attribute Name=\"REVISION\" /></Object></POD>");
            // Written into the folder that the Project below is built on; the first test expects
            // its ATTRIBUTE1 to be listed after the two system attributes.
            File.WriteAllText(Path.Combine(_folder, "ProjectPipeline.xml"), "<POD><Object Type=\"Pipeline\"><Attribute Name=\"ATTRIBUTE1\" /></Object></POD>");

            _host.Property("DrawingFrame.TemplateFile").Value = template;
            _host.Style.ProjectManagerStyle.ConfigConnection.SystemPODPath = pod;
            _host.Style.ProjectManagerStyle.Owner = new Project(_folder);
        }

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Looked up again on every read, so assertions see what the view model has written to the
        /// style by then.
        /// </summary>
        private StyleCollectionNode Mapped => (StyleCollectionNode)_host.Group("500").Displayables.Single(x => x.Id == "DrawingFrame.BackingSheetAttributes").DisplayableItem;

        /// <summary>
        /// MappedAttributes is set after the view model is taken; the tests expect the tree and
        /// each leaf's current choice to be there once it is set.
        /// </summary>
        private BackingSheetAttributeManagerVm Open()
        {
            var viewModel = _host.Get<BackingSheetAttributeManagerVm>();
            viewModel.MappedAttributes = Mapped;
            return viewModel;
        }

        [Fact]
        public void ChoosingAnAttributeForALeafMapsItAndRemoveMappingTakesItOut()
        {
            var viewModel = Open();

            Assert.Equal(new[] { "Title block", "Notes" }, viewModel.ChildItems.Select(x => x.Name));
            Assert.Equal(new[] { "Drawing number", "Revision" }, viewModel.ChildItems[0].Items.Select(x => x.Name));
            // Only the indented lines read as attributes; "Notes" has no children but still does
            // not.
            Assert.Equal(new[] { false, true, true, false }, new[] { viewModel.ChildItems[0], viewModel.ChildItems[0].Items[0], viewModel.ChildItems[0].Items[1], viewModel.ChildItems[1] }.Select(x => x.IsAttribute));
            // IsogenAttributes is read through the type rather than through an instance.
            Assert.Equal(new[] { "PIPELINE-REFERENCE", "REVISION", "ATTRIBUTE1" }, BackingSheetAttributeManagerVm.BackingSheetMapping.IsogenAttributes.Select(x => x.Name));

            var leaf = viewModel.ChildItems[0].Items[1];
            leaf.SelectedIsoAttribute = "REVISION";

            var member = Assert.Single(Mapped);
            // OutputAttribute joins parent and leaf with », so "Title block" and "Revision" give
            // "Title block»Revision"; the format written for this template is "DXF".
            Assert.Equal(new object[] { "REVISION", "Title block»Revision", "DXF" }, new[] { member["AttributeName"], member["OutputAttribute"], member["TemplateFormat"] });
            Assert.True(leaf.IsSet);

            leaf.RemoveMapping.Execute(null);

            Assert.Empty(Mapped);
            Assert.False(leaf.IsSet);
        }

        [Fact]
        public void AMappingOfARenamedAttributeShowsOnItsLeafWhenOpenedAgainAndChoosingAgainChangesIt()
        {
            var first = Open();
            // The shown name "HEAT-NUMBER" differs from the name, and the mapping stores the name
            // "ATTRIBUTE1".
            Assert.Equal("HEAT-NUMBER", BackingSheetAttributeManagerVm.BackingSheetMapping.IsogenAttributes.Single(x => x.Name == "ATTRIBUTE1").DisplayName);
            first.ChildItems[0].Items[0].SelectedIsoAttribute = "ATTRIBUTE1";
            Assert.Equal("ATTRIBUTE1", Assert.Single(Mapped)["AttributeName"]);

            // Opening again reads the stored member back onto the leaf; choosing again rewrites
            // that member, so a single member remains.
            var leaf = Open().ChildItems[0].Items[0];
            Assert.Equal("ATTRIBUTE1", leaf.SelectedIsoAttribute);
            Assert.True(leaf.IsSet);

            leaf.SelectedIsoAttribute = "PIPELINE-REFERENCE";

            Assert.Equal("PIPELINE-REFERENCE", Assert.Single(Mapped)["AttributeName"]);
        }

        [Fact]
        public void AMappingStoredForAnotherTemplateFormatLeavesTheLeafUnmappedAndChoosingMapsItForThisFormat()
        {
            // Add returns the new member's index, which the indexer then uses to fetch it.
            var stored = Mapped[Mapped.Add()];
            stored["AttributeName"] = "REVISION";
            stored["OutputAttribute"] = "Title block»Revision";
            stored["TemplateFormat"] = "DWG";

            var leaf = Open().ChildItems[0].Items[1];
            Assert.False(leaf.IsSet);

            leaf.SelectedIsoAttribute = "PIPELINE-REFERENCE";
            // The DWG member is left as it was, and a DXF member is appended after it.
            Assert.Equal(new object[] { "DWG", "DXF" }, Mapped.Select(x => x["TemplateFormat"]));

            leaf.RemoveMapping.Execute(null);
            // RemoveMapping takes out only this format's member; the DWG one remains as the same
            // object.
            Assert.Same(stored, Assert.Single(Mapped));
        }

        [Fact]
        public void AnUnreadableTemplateIsReportedAndLeavesNoTree()
        {
            _host.Property("DrawingFrame.TemplateFile").Value = Path.Combine(_folder, "missing.txt");

            // Opening does not throw; the single error goes to the message reporter instead.
            var viewModel = Open();

            var reporter = (MessageReporterService)_host.Container.GetExportedValue<IMessageReporterService>();
            var message = Assert.Single(reporter.Messages);
            Assert.Equal(ErrorLevel.Error, message.Level);
            Assert.Equal(Resources.BackingSheetAttributesError, message.Text);
            Assert.Null(viewModel.ChildItems);
        }
    }
}
