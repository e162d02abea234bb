namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Interaction logic for BackingSheetAttributeManagerV.xaml.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class BackingSheetAttributeManagerV
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BackingSheetAttributeManagerV"/> class.
        /// </summary>
        public BackingSheetAttributeManagerV()
        {
            // The NonShared creation policy makes every container request build a fresh view, so
            // each caller gets its own control instance.
            this.InitializeComponent();
        }

        #endregion
    }
}
