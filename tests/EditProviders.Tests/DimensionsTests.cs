/*
 * Checks the dimension view models: the imperial and metric samples rebuilt from their format
 * options with a single change raised, which groups and options the metric provider supports, and
 * how the units option sets the bore units and whether imperial or metric dimensions are in use.
 */
namespace EditProviders.Tests
{
    using System.Linq;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
    using Xunit;

    public class DimensionsTests
    {
        [Fact]
        public void TheImperialSampleFollowsTheFormatOption()
        {
            var host = new Host(typeof(ImperialDimsAndCoordsGepVm));
            var viewModel = host.Get<ImperialDimsAndCoordsGepVm>();
            viewModel.Group = host.Group("179");
            var changed = Host.RecordChanges(viewModel);

            // The default format; "Space Dash" adds a dash after the feet and a space before the
            // fraction, so 62'7.3/16" becomes 62'-7 3/16".
            Assert.Equal("62'7.3/16\"", viewModel.Sample);
            host.Property("Drawing.Dimensions.ImperialFormat").Value = "Space Dash";

            Assert.Equal("62'-7 3/16\"", viewModel.Sample);
            // One format change raises Sample exactly once.
            Assert.Equal(new[] { "Sample" }, changed);
        }

        [Fact]
        public void TheMetricSampleFollowsTheGroupsFormatOption()
        {
            var host = new Host(typeof(MetricDimsAndCoordsGepVm));
            var viewModel = host.Get<MetricDimsAndCoordsGepVm>();
            viewModel.Group = host.Group("181");
            var changed = Host.RecordChanges(viewModel);

            Assert.Equal("1234", viewModel.Sample);
            // The coordinates format leaves the sample as it is, so nothing is raised for it.
            host.Property("Drawing.Dimensions.MetresCoordinates").Value = "m";
            Assert.Equal("1234", viewModel.Sample);
            // "10th mm" adds one decimal place: 1234 becomes 1234.5, and this is the only change
            // raised.
            host.Property("Drawing.Dimensions.MetresDimensions").Value = "10th mm";

            Assert.Equal("1234.5", viewModel.Sample);
            Assert.Equal(new[] { "Sample" }, changed);
        }

        [Fact]
        public void TheMetricProviderSupportsGroups180And181Only()
        {
            var host = new Host();
            var provider = new MetricDimsAndCoordsGep();

            // Supports is checked against every group and every displayable of the style; only
            // these two of each must pass.
            Assert.Equal(new[] { "180", "181" }, host.Style.Groups.Where(provider.Supports).Select(x => x.Identifier));
            Assert.Equal(
                new[] { "Drawing.Dimensions.MetresCoordinates", "Drawing.Dimensions.MetresDimensions" },
                host.Style.Groups.SelectMany(x => x.Displayables).Where(provider.Supports).Select(x => x.Id));
        }

        [Fact]
        public void TheUnitsOptionDecidesBoreUnitsAndWhichDimensionsAreInUse()
        {
            // One container for all three view models, so they share one style and one service
            // locator.
            var host = new Host(typeof(ValvesAndInstrumentsGepVm), typeof(ImperialDimsAndCoordsGepVm), typeof(MetricDimsAndCoordsGepVm));
            var valves = host.Get<ValvesAndInstrumentsGepVm>();
            var imperial = host.Get<ImperialDimsAndCoordsGepVm>();
            var metric = host.Get<MetricDimsAndCoordsGepVm>();
            var changed = Host.RecordChanges(imperial, metric);
            var units = host.Property("Drawing.Controls.Units");

            // Units option value, then bore units, imperial dimensions in use, metric dimensions in use.
            var cases = new (string Units, string BoreUnits, bool Imperial)[]
            {
                ("Metric / MM", "mm", false),
                ("Metric / Inch", "in", false),
                ("Imperial / MM", "mm", true),
                ("Imperial / Inch", "in", true),
            };
            // The cases run in sequence on the same view models, each starting from the value the
            // previous case left.
            foreach (var (value, boreUnits, usingImperial) in cases)
            {
                units.Value = value;
                Assert.Equal(boreUnits, valves.BoreUnits);
                Assert.Equal(usingImperial, imperial.UsingImperialDims);
                Assert.Equal(!usingImperial, metric.UsingMetricDims);
            }

            // valves is not recorded, so BoreUnits cannot appear; only the two in-use flags may be
            // raised, possibly more than once each.
            Assert.Equal(new[] { "UsingImperialDims", "UsingMetricDims" }, changed.Distinct());
        }
    }
}
