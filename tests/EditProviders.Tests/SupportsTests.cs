/*
 * Checks the supports view model on group "11": how its four states map onto the SuppFormat
 * option, how the cycle command walks them in a fixed order, how the string switch moves between
 * "String" and "Overall", and how a newly opened view model reads its state back from the style.
 */
namespace EditProviders.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders;
    using Xunit;

    public class SupportsTests
    {
        private readonly Host _host = new Host(typeof(PipingComponentsAndFeaturesSupportsGepVm));

        /// <summary>
        /// SuppFormat, SuppDimAsDim and SuppDimToCentre, read in that fixed order after each step.
        /// </summary>
        private object[] Written => new[] { "SuppFormat", "SuppDimAsDim", "SuppDimToCentre" }.Select(x => _host.Property("Drawing.Dimensions." + x).Value).ToArray();

        private PipingComponentsAndFeaturesSupportsGepVm Open()
        {
            var viewModel = _host.Get<PipingComponentsAndFeaturesSupportsGepVm>();
            viewModel.Group = _host.Group("11");
            return viewModel;
        }

        [Fact]
        public void CycleSupportsCommandWalksTheFourStatesAndWritesTheOptions()
        {
            var viewModel = Open();
            Assert.Equal(
                new[] { "SuppDimToCentre", "SuppStandOut", "SuppOptions", "SuppDimAsDim" }.Select(x => "Drawing.Dimensions." + x),
                viewModel.SupportOptions.Select(x => x.Id));
            // A new view model starts with no support dimensions.
            Assert.True(viewModel.NoSupportDimensions);
            // Set before cycling; the cycle must keep SuppDimAsDim true and SuppDimToCentre false
            // through every step.
            viewModel.SupportsSeparatelySameSide = true;
            viewModel.SupportsSeparatelyUseValveRules = true;
            var changed = Host.RecordChanges(viewModel);

            // After each step: the state that reads as chosen, then SuppFormat, SuppDimAsDim and SuppDimToCentre;
            // every state's flag is raised, so the one left no longer shows as chosen.
            foreach (var (state, format) in new (System.Func<bool>, string)[]
            {
                (() => viewModel.NoSupportsOrDimensions, "Suppress"),
                (() => viewModel.SupportsWithOtherComponents, "Included"),
                (() => viewModel.SupportsSeparately, "Overall"),
                (() => viewModel.NoSupportDimensions, "None"),
            })
            {
                // From no dimensions the cycle goes Suppress, Included, Overall, then back to
                // None.
                viewModel.CycleSupportsCommand.Execute(null);
                Assert.True(state());
                Assert.Equal(new object[] { format, true, false }, Written);
                // The recorded names are the superset here: all four flags must be among them, and
                // other names may be too.
                Assert.Subset(changed.ToHashSet(), new HashSet<string> { "NoSupportDimensions", "NoSupportsOrDimensions", "SupportsWithOtherComponents", "SupportsSeparately" });
                // Cleared so each step is checked on its own raises only.
                changed.Clear();
            }
        }

        [Fact]
        public void SupportsSeparatelyUsingStringSwitchesStringAndOverall()
        {
            var viewModel = Open();
            // The separate state without the string switch writes "Overall".
            viewModel.SupportsSeparately = true;
            Assert.Equal("Overall", Written[0]);

            viewModel.SupportsSeparatelyUsingString = true;
            Assert.Equal("String", Written[0]);

            // The toggle command inverts the switch, which writes "Overall" back.
            viewModel.ToggleSupportsSeparatelyUsingStringCommand.Execute(null);
            Assert.False(viewModel.SupportsSeparatelyUsingString);
            Assert.Equal("Overall", Written[0]);
        }

        [Fact]
        public void TheStateIsReadFromTheStyle()
        {
            _host.Property("Drawing.Dimensions.SuppDimAsDim").Value = true;
            _host.Property("Drawing.Dimensions.SuppDimToCentre").Value = false;
            var format = _host.Property("Drawing.Dimensions.SuppFormat");

            // The view model is opened again after each format change, so it reads the style anew.
            format.Value = "String";
            var viewModel = Open();
            Assert.True(viewModel.SupportsSeparately && viewModel.SupportsSeparatelyUsingString);
            Assert.True(viewModel.SupportsSeparatelySameSide && viewModel.SupportsSeparatelyUseValveRules);

            format.Value = "Overall";
            viewModel = Open();
            Assert.True(viewModel.SupportsSeparately && !viewModel.SupportsSeparatelyUsingString);

            format.Value = "Included";
            Assert.True(Open().SupportsWithOtherComponents);
            format.Value = "Suppress";
            Assert.True(Open().NoSupportsOrDimensions);
        }
    }
}
