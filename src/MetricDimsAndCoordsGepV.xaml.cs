namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MetricDimsAndCoordsGepV.xaml.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class MetricDimsAndCoordsGepV : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MetricDimsAndCoordsGepV"/> class.
        /// </summary>
        public MetricDimsAndCoordsGepV()
        {
            // Loads the XAML markup for this view, and must come before any use of its named
            // elements.
            this.InitializeComponent();
        }

        #endregion
    }
}
