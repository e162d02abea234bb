/*
 * Code-behind for the editor view. It is exported as NonShared, so MEF builds a new control for
 * every request.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
  [PartCreationPolicy(CreationPolicy.NonShared)]
  [Export]
  public partial class WeldEnclosuresGepV : UserControl
  {
    public WeldEnclosuresGepV()
    {
        InitializeComponent();
    }
  }
}
