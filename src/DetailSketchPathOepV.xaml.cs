namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using Pelrenor.PersonalISOGEN.ISOGENControlPanel.Models;

    /// <summary>
    /// Interaction logic for DetailSketchPathOepV.xaml.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class DetailSketchPathOepV : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DetailSketchPathOepV"/> class.
        /// </summary>
        public DetailSketchPathOepV()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the dialog that <see cref="DetailSketchPathOepVm.BrowseDialogType"/> names and writes the chosen path into the option.
        /// </summary>
        /// <param name="sender">The browse button.</param>
        /// <param name="e">The event arguments.</param>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // DataContext must be the DetailSketchPathOepVm set by
            // DetailSketchPathOep.GetViewInstance, and the option's DisplayableItem must be a
            // StyleProperty. Otherwise the casts throw.
            var viewModel = (DetailSketchPathOepVm)this.DataContext;
            var property = (StyleProperty)viewModel.Option.DisplayableItem;

            // Must match the string BrowseDialogType returns. Any other value opens the folder
            // dialog.
            if (viewModel.BrowseDialogType == "OpenFile")
            {
                // Starts from the current path. A cancelled dialog leaves the property untouched.
                var dialog = new Microsoft.Win32.OpenFileDialog { FileName = (string)property.Value };
                if (dialog.ShowDialog() == true)
                {
                    property.Value = dialog.FileName;
                }
            }
            else
            {
                // The Windows Forms folder dialog is disposable, hence the using block.
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = (string)property.Value })
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        property.Value = dialog.SelectedPath;
                    }
                }
            }
        }

        #endregion
    }
}
