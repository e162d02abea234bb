/*
 * Code-behind for an exported WPF user control: whenever the feet-and-inches tolerance box becomes
 * enabled, it takes keyboard focus and selects all its text, so typing replaces the old value.
 */
using Pelrenor.PersonalISOGEN.ISOGENControlPanel.SharedComponents;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ImperialDimsAndCoordsGepV : UserControl
    {
        public ImperialDimsAndCoordsGepV()
        {
            InitializeComponent();
        }

        private void ftInToleranceTextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The same event fires when the box is disabled; returning early then leaves focus
            // where it is.
            if (!ftInToleranceTextBox.IsEnabled)
                return;

            ftInToleranceTextBox.Focus();
            ftInToleranceTextBox.SelectAll();
        }
    }
}
