/*
 * Checks the weld enclosure view model on group "184" against the style's welds options and its
 * WeldEnclosures collection, whose members hold extended enclosures. Tests add, change and remove
 * enclosures through the shown control view models and then read the options or members back from
 * the style; others change the style first and check what opening it shows.
 */
namespace EditProviders.Tests
{
    using System.Linq;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.GalleryImages;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;
    using Xunit;

    public class WeldEnclosuresTests
    {
        private const string Welds = "Drawing.Welds.";

        /// <summary>
        /// The gallery image service joins the container beside the view model.
        /// </summary>
        private readonly Host _host = new Host(typeof(WeldEnclosuresGepVm), typeof(GalleryImageService));

        private WeldEnclosuresGepVm Open()
        {
            var viewModel = _host.Get<WeldEnclosuresGepVm>();
            viewModel.Group = _host.Group("184");
            return viewModel;
        }

        private object Value(string option) => _host.Property(Welds + option).Value;

        /// <summary>
        /// Read again on each use; members carry Category, AttributeName, EnclosureType and Width.
        /// </summary>
        private StyleCollectionNode Members => (StyleCollectionNode)_host.Style.GetStyleNode(Welds + "WeldEnclosures");

        [Fact]
        public void ANewEnclosureWritesItsTypeAndSizeForItsCategoryAndCanBeRemoved()
        {
            var viewModel = Open();
            Assert.Equal(2, viewModel.ShownWeldEnclosuresControlVMs.Count);

            // The new enclosure comes first and applies to no category; another cannot be added
            // until it applies to one.
            viewModel.NewEnclosureCommand.Execute(null);
            var enclosure = viewModel.ShownWeldEnclosuresControlVMs[0];
            Assert.True(enclosure.AppliesToNone);
            Assert.False(viewModel.CanAddNewEnclosure);

            enclosure.EnclosureType = enclosure.EnclosureTypes.Single(x => x.Value == "Round End");
            enclosure.SimpleEnclosureSize = "4 characters";
            enclosure.AppliesToFabricationPipe = true;

            // Only the fabrication pipe type and size change; the support ones keep "Default
            // Circle" and "Default (2)".
            Assert.Equal(new object[] { "Round End", "4 characters", "Default Circle", "Default (2)" }, new[] { "FabWeldEnclosure", "FabWeldEnclSize", "FabSupportWeldEnclosure", "FabSuppWeldEnclSize" }.Select(Value));
            // Exactly one shown enclosure applies to fabrication pipe after the choice.
            Assert.Single(viewModel.ShownWeldEnclosuresControlVMs, x => x.AppliesToFabricationPipe);
            Assert.True(viewModel.CanAddNewEnclosure);

            enclosure.RemoveEnclosureCommand.Execute(null);

            Assert.DoesNotContain(enclosure, viewModel.ShownWeldEnclosuresControlVMs);
        }

        [Fact]
        public void SimpleEnclosuresOfOneTypeButTwoSizesStayTwoAndKeepTheirSizes()
        {
            _host.Property(Welds + "FabWeldEnclosure").Value = "Round End";
            _host.Property(Welds + "FabWeldEnclSize").Value = "4 characters";
            _host.Property(Welds + "FabSupportWeldEnclosure").Value = "Round End";
            // Same type for fabrication pipe and support but different sizes, so they must not be
            // joined into one.
            _host.Property(Welds + "ErectSuppWeldEnclSize").Value = "3 characters";

            var viewModel = Open();

            var shown = viewModel.ShownWeldEnclosuresControlVMs;
            // Shown in the order erection, fabrication pipe, fabrication support, then one for
            // both offshore categories; fabrication pipe keeps its "4 characters".
            Assert.Equal(new[] { "Default (2)", "4 characters", "Default (2)", "Default (2)" }, shown.Select(x => x.SimpleEnclosureSize));
            Assert.Equal(new[] { "Erection", "Fabrication Pipe", "Fabrication Support", "Offshore Pipe, Offshore Support" }, shown.Select(x => string.Join(", ", x.AppliesToSummary)));

            // Off and on again makes the view model write; the fabrication sizes must come out
            // unchanged.
            viewModel.ShowErectionPipeWeldNos = false;
            viewModel.ShowErectionPipeWeldNos = true;

            Assert.Equal(new object[] { "4 characters", "Default (2)" }, new[] { "FabWeldEnclSize", "FabSuppWeldEnclSize" }.Select(Value));
        }

        [Fact]
        public void ACategoryWhoseFirstMemberHasASimpleTypeOpensWithTheExtendedEnclosureOfTheOthers()
        {
            // Only the first member is given a simple type.
            Members[0]["EnclosureType"] = "Default Circle";

            var erection = Open().ShownWeldEnclosuresControlVMs[0];

            Assert.Equal("Square", erection.EnclosureType.Value);
            // The other members' extended type "Square" is shown, with its single ATTRIBUTE1
            // segment.
            Assert.Equal("ATTRIBUTE1", Assert.Single(erection.ExtendedEnclosure).AttributeName);
        }

        [Fact]
        public void AnExtendedEnclosureForErectionPipeAloneWritesEachSegmentOnceAsItChanges()
        {
            // The higher index goes first so that index 0 still names the first member; the
            // collection ends empty.
            Members.Remove(1);
            Members.Remove(0);
            var viewModel = Open();
            viewModel.NewEnclosureCommand.Execute(null);
            var enclosure = viewModel.ShownWeldEnclosuresControlVMs[0];
            enclosure.EnclosureStyle = EnclosureStyle.Get(EnclosureStyleEnum.Extended);
            enclosure.AppliesToErectionPipe = true;
            // Choosing erection pipe does not bring erection support with it.
            Assert.False(enclosure.AppliesToErectionSupport);

            var segment = Assert.Single(enclosure.ExtendedEnclosure);
            segment.Width = 5;
            // Two width changes still leave one member holding the last width, 6: the segment is
            // written once and updated in place.
            segment.Width = 6;

            var member = Assert.Single(Members);
            Assert.Equal(new object[] { "Erection", segment.AttributeName, 6 }, new[] { member["Category"], member["AttributeName"], member["Width"] });
        }
    }
}
