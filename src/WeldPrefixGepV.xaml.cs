namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WeldPrefixGepV.xaml.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class WeldPrefixGepV : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WeldPrefixGepV"/> class.
        /// </summary>
        public WeldPrefixGepV()
        {
            // Loads the markup from WeldPrefixGepV.xaml; without this call the control shows
            // nothing and its named elements stay null.
            this.InitializeComponent();
        }

        #endregion
    }
}
