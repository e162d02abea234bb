/*
 * Checks the drawing dimensions stand-out view model on group "3": how its options are split into
 * three lists, how the use-text-size switch writes zero to both stand-outs, and how the text size
 * label follows the format options and the units service's display setting.
 */
namespace EditProviders.Tests
{
    using System.Linq;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
    using Xunit;

    public class DrawingDimensionsStandoutTests
    {
        private readonly Host _host = new Host(typeof(DrawingDimensionsStandoutGepVm));

        /// <summary>
        /// Cast to the concrete service so that a test can set ShowInches.
        /// </summary>
        private UnitsService Units => (UnitsService)_host.Container.GetExportedValue<IUnitsService>();

        private DrawingDimensionsStandoutGepVm Open()
        {
            var viewModel = _host.Get<DrawingDimensionsStandoutGepVm>();
            viewModel.Group = _host.Group("3");
            return viewModel;
        }

        [Fact]
        public void UseTextSizeWritesZeroToBothStandOuts()
        {
            var composite = _host.Property("Drawing.Dimensions.StandOutComposite");
            var overall = _host.Property("Drawing.Dimensions.StandOutOverall");
            // Non-zero stand-outs, so UseTextSize reads as off when opened.
            composite.Value = 5.0;
            overall.Value = 7.0;
            var viewModel = Open();
            Assert.Equal(new[] { composite.Path }, viewModel.CompositeOptions.Select(x => x.Id));
            Assert.Equal(new[] { overall.Path }, viewModel.OverallOptions.Select(x => x.Id));
            Assert.Equal(new[] { "Drawing.Dimensions.StandOutDimension" }, viewModel.VerticalOptions.Select(x => x.Id));
            Assert.False(viewModel.UseTextSize);

            viewModel.UseTextSize = true;
            // Both stand-outs at zero is what reads as using text size; the values are compared as
            // boxed doubles.
            Assert.Equal(new object[] { 0.0, 0.0 }, new[] { composite.Value, overall.Value });
            Assert.True(viewModel.UseTextSize);

            // Unchecked, the stand-outs stay at zero but the view model no longer reads them as text size.
            viewModel.UseTextSize = false;
            Assert.False(viewModel.UseTextSize);
            Assert.Equal(new object[] { 0.0, 0.0 }, new[] { composite.Value, overall.Value });
        }

        [Fact]
        public void TextSizeShowsAUserTextSizeInTheDisplayUnits()
        {
            var viewModel = Open();
            // A named size is shown as it stands.
            Assert.Equal("Medium", viewModel.TextSize);

            _host.Property("Drawing.Format.TextSize").Value = "User";
            // A "User" size shows the user value with its unit: 127 mm, or in inches 127 / 25.4 =
            // 5 in.
            _host.Property("Drawing.Format.UserTextSize").Value = 127.0;
            Assert.Equal("127 mm", viewModel.TextSize);

            Units.ShowInches = true;
            Assert.Equal("5 in", viewModel.TextSize);
        }

        [Fact]
        public void AChangedDisplayFormatRaisesTextSize()
        {
            var viewModel = Open();
            var changed = Host.RecordChanges(viewModel);

            // The display unit alone changes here, with no style property touched, and TextSize is
            // still raised.
            Units.ShowInches = true;

            Assert.Equal(new[] { "TextSize" }, changed);
        }
    }
}
