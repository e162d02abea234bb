namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DrawingDimensionsStandoutGepV.xaml.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class DrawingDimensionsStandoutGepV : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingDimensionsStandoutGepV"/> class.
        /// </summary>
        public DrawingDimensionsStandoutGepV()
        {
            // InitializeComponent loads the XAML markup and must run before any named element of
            // the view is touched.
            this.InitializeComponent();
        }

        #endregion
    }
}
