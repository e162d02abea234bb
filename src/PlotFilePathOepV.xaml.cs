namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PlotFilePathOepV.xaml.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class PlotFilePathOepV : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotFilePathOepV"/> class.
        /// </summary>
        public PlotFilePathOepV()
        {
            // Loads this view's XAML, and must run before any named element in it is used.
            this.InitializeComponent();
        }

        #endregion
    }
}
