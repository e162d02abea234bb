/*
 * Code-behind for the weld enclosures editing view; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    /// <summary>
    ///     Interaction logic for WeldEnclosuresControlV.xaml
    /// </summary>
    public partial class WeldEnclosuresControlV : UserControl
    {
        public WeldEnclosuresControlV()
        {
            InitializeComponent();
        }
    }
}
