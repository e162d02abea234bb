// Stand-in for Telerik UI for WPF, which no registry here serves: RadTreeListView under Telerik's XAML namespace,
// as a plain tree control.
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// A tree of items: each item's template names the items below it.
    /// </summary>
    public class RadTreeListView : TreeView
    {
    }
}
