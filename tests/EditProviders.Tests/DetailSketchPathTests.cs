/*
 * Checks that the detail sketch path option's browse dialog type follows the file format option of
 * whichever style is current, switching along with the current style and raising one change each
 * time it moves.
 */
namespace EditProviders.Tests
{
    using System.Linq;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
    using Xunit;

    public class DetailSketchPathTests
    {
        private const string FileFormat = "Supplementary.DetailSketches.FileFormat";

        [Fact]
        public void BrowseDialogTypeFollowsTheFileFormatAlsoAfterTheCurrentStyleChanges()
        {
            var host = new Host(typeof(DetailSketchPathOepVm));
            var viewModel = host.Get<DetailSketchPathOepVm>();
            viewModel.Option = (Option)host.Group("600").Displayables.Single(x => x.Id == "Supplementary.DetailSketches.Path");
            var changed = Host.RecordChanges(viewModel);

            Assert.Equal("Folder", viewModel.BrowseDialogType);
            host.Property(FileFormat).Value = "CEL";
            // With "CEL" a file is opened; with the default format a folder is browsed.
            Assert.Equal("OpenFile", viewModel.BrowseDialogType);

            // A second style loaded from the same data, so its format starts again at the default.
            var other = Host.LoadStyle();
            host.StyleService.Current = other;
            Assert.Equal("Folder", viewModel.BrowseDialogType);

            other.GetStyleProperty(FileFormat).Value = "CEL";
            Assert.Equal("OpenFile", viewModel.BrowseDialogType);
            Assert.Equal(new[] { "BrowseDialogType", "BrowseDialogType", "BrowseDialogType" }, changed);

            // The style that is no longer current is no longer followed.
            host.Property(FileFormat).Value = "DXF";
            // Still three changes: the edit to the old style raised nothing.
            Assert.Equal(3, changed.Count);

            // With no current style at all the type falls back to "Folder".
            host.StyleService.Current = null;
            Assert.Equal("Folder", viewModel.BrowseDialogType);
        }
    }
}
