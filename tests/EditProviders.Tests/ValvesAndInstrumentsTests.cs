/*
 * Checks that the valves view model's commands move the selected valve between the to-end and
 * to-centre lists and write its option: true when dimensioned to centre, false when dimensioned to
 * end.
 */
namespace EditProviders.Tests
{
    using System.Linq;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.Properties;
    using Xunit;

    public class ValvesAndInstrumentsTests
    {
        [Fact]
        public void TheCommandsMoveTheSelectedValveBetweenTheListsAndSetItsOption()
        {
            var host = new Host(typeof(ValvesAndInstrumentsGepVm));
            var viewModel = host.Get<ValvesAndInstrumentsGepVm>();
            viewModel.Group = host.Group("9");
            var flanged = host.Property("Drawing.Dimensions.ValveFL");

            Assert.Equal("Drawing.Dimensions.ValveLimit", Assert.Single(viewModel.ValveLimitOptions).Id);
            // Nothing is selected at first.
            Assert.False(viewModel.HasSelectedToEndItem);

            // Found by its resource display name, since the list holds display items rather than
            // properties.
            viewModel.SelectedToEndItem = viewModel.ToEndList.Single(x => x.Name == Resources.Valve_Name_Flanged);
            Assert.True(viewModel.HasSelectedToEndItem);
            viewModel.EndToCentreCommand.Execute(null);

            Assert.True((bool)flanged.Value);
            Assert.Contains(viewModel.ToCentreList, x => x.Property == flanged);
            Assert.DoesNotContain(viewModel.ToEndList, x => x.Property == flanged);

            viewModel.SelectedToCentreItem = viewModel.ToCentreList.Single(x => x.Property == flanged);
            viewModel.CentreToEndCommand.Execute(null);

            Assert.False((bool)flanged.Value);
            Assert.Contains(viewModel.ToEndList, x => x.Property == flanged);
            // Moving does not copy: the two lists still hold seven valves between them.
            Assert.Equal(7, viewModel.ToEndList.Count + viewModel.ToCentreList.Count);
        }
    }
}
