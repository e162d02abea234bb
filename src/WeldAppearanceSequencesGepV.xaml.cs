namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WeldAppearanceSequencesGepV.xaml.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class WeldAppearanceSequencesGepV : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WeldAppearanceSequencesGepV"/> class.
        /// </summary>
        public WeldAppearanceSequencesGepV()
        {
            // Loads the controls declared in the XAML. Named elements stay null until this runs,
            // so it must come before any code that touches them.
            this.InitializeComponent();
        }

        #endregion
    }
}
