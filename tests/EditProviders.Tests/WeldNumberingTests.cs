/*
 * Checks the weld numbering view models: the five numbering schemes of group "183", each writing
 * three switch options and changing which start number options are shown, how a shared start
 * number is named, and the six prefix options of group "455" with a converter that finds each
 * prefix's show switch.
 */
namespace EditProviders.Tests
{
    using System;
    using System.Linq;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Properties;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents.Navigation;
    using Xunit;

    public class WeldNumberingTests
    {
        private const string Welds = "Drawing.Welds.";

        [Fact]
        public void EachSchemeWritesItsThreeSwitchesAndChangesTheStartNumbers()
        {
            var host = new Host(typeof(WeldAppearanceSequencesGepVm));
            var viewModel = host.Get<WeldAppearanceSequencesGepVm>();
            viewModel.Group = host.Group("183");
            var changed = Host.RecordChanges(viewModel);
            // In the same order as each scheme's Switches array.
            var switches = new[] { "SupportWeldTypeNos", "TypeSequenceNumbers", "SupportWeldNumbers" }.Select(x => host.Property(Welds + x)).ToList();

            // Each scheme: how it is chosen, whether it then reads as chosen, the three switches, the start numbers shown.
            var schemes = new (Action Choose, Func<bool> IsChosen, bool[] Switches, string[] StartNumbers)[]
            {
                (() => viewModel.ThreeForPipeThreeForSupport = true, () => viewModel.ThreeForPipeThreeForSupport, new[] { true, true, true },
                    new[] { "FabWeldStartNo", "ErectWeldStartNo", "OffShoreWeldStartNo", "FabSupportWeldStartNo", "ErectSupportWeldStartNo", "OffShoreSupportWeldStartNo" }),
                (() => viewModel.ThreeForAll = true, () => viewModel.ThreeForAll, new[] { true, true, false },
                    new[] { "FabWeldStartNo", "ErectWeldStartNo", "OffShoreWeldStartNo" }),
                (() => viewModel.OneForPipeOneForSupport = true, () => viewModel.OneForPipeOneForSupport, new[] { false, false, true },
                    new[] { "FabWeldStartNo", "FabSupportWeldStartNo" }),
                (() => viewModel.ThreeForPipeOneForSupport = true, () => viewModel.ThreeForPipeOneForSupport, new[] { false, true, true },
                    new[] { "FabWeldStartNo", "ErectWeldStartNo", "OffShoreWeldStartNo", "FabSupportWeldStartNo" }),
                (() => viewModel.OneForAll = true, () => viewModel.OneForAll, new[] { false, false, false },
                    new[] { "FabWeldStartNo" }),
            };

            // The schemes are chosen in sequence on one view model, each switching from the one
            // before.
            foreach (var scheme in schemes)
            {
                // Cleared so each step records only what its own choice raises.
                changed.Clear();
                scheme.Choose();

                Assert.True(scheme.IsChosen());
                Assert.Equal(scheme.Switches, switches.Select(x => (bool)x.Value));
                // Only StartNumbers is raised, not the scheme flags.
                Assert.Equal(new[] { "StartNumbers" }, changed);
                // For example, OneForPipeOneForSupport writes false, false, true and shows
                // FabWeldStartNo and FabSupportWeldStartNo; OneForAll writes all false and shows
                // FabWeldStartNo alone.
                Assert.Equal(scheme.StartNumbers.Select(x => Welds + x), viewModel.StartNumbers.Select(x => x.Id));
            }
        }

        [Fact]
        public void AStartNumberSharedByACategoryIsNamedForTheSequence()
        {
            var host = new Host(typeof(WeldAppearanceSequencesGepVm));
            var viewModel = host.Get<WeldAppearanceSequencesGepVm>();
            viewModel.Group = host.Group("183");

            viewModel.OneForPipeOneForSupport = true;
            // A start number shared by a whole category takes the sequence's resource name instead
            // of its own display name.
            Assert.Equal(new[] { Resources.Welds_Start_Number, Resources.Support_Welds_Start_Number }, viewModel.StartNumbers.Cast<Option>().Select(x => x.DisplayName));

            viewModel.ThreeForPipeThreeForSupport = true;
            // With separate numbers per category, the group's own displayable is shown, as the
            // same object.
            Assert.Same(host.Group("183").Displayables.Single(x => x.Id == Welds + "FabWeldStartNo"), viewModel.StartNumbers[0]);
            // Options holds the three remaining numbering options, in this order.
            Assert.Equal(new[] { "WeldNumberSequence", "SupportWeldSeq", "SpoolMatchesPipe" }.Select(x => Welds + x), viewModel.Options.Select(x => x.Id));
        }

        [Fact]
        public void PreficesGivesTheSixPrefixOptionsInOrderEachWithItsShowSwitch()
        {
            var host = new Host(typeof(WeldPrefixGepVm));
            var viewModel = host.Get<WeldPrefixGepVm>();
            var group = host.Group("455");
            viewModel.Group = group;

            Assert.Equal(
                new[] { "FabPrefix", "ErectPrefix", "OffShorePrefix", "FabSupportPrefix", "ErectSupportPrefix", "OffShoreSupportPrefix" }.Select(x => Welds + x),
                viewModel.Prefices.Select(x => x.Id));
            // Each prefix is one of the group's own displayables.
            Assert.All(viewModel.Prefices, x => Assert.Contains(x, group.Displayables));

            var converter = new WeldPrefixToShowWeldPrefixConverter();
            // Convert is given only the value, with null for the other arguments, and returns the
            // matching show switch, compared here by path.
            Assert.Equal(
                new[] { "ShowFabWeldPrefix", "ShowErectWeldPrefix", "ShowOffshoreWeldPrefix", "ShowFabSupportWeldPrefix", "ShowErectSupportWeldPrefix", "ShowOffshoreSupportWeldPrefix" }.Select(x => Welds + x),
                viewModel.Prefices.Select(x => ((StyleProperty)converter.Convert(x, null, null, null)).Path));
        }
    }
}
