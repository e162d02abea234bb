namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PipingComponentsAndFeaturesSupportsGepV.xaml.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class PipingComponentsAndFeaturesSupportsGepV : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PipingComponentsAndFeaturesSupportsGepV"/> class.
        /// </summary>
        public PipingComponentsAndFeaturesSupportsGepV()
        {
            // InitializeComponent builds the element tree from XAML, and named elements exist only
            // after this call.
            this.InitializeComponent();
        }

        #endregion
    }
}
