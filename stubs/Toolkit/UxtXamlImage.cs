// Stand-in for UxtXamlImage of the maker's WPF toolkit (Pelrenor.UX.WPF.Toolkit), which draws a named
// vector icon. The icons cannot be had here: this one is a blank placeholder of icon size.
namespace Pelrenor.UX.WPF.Toolkit
{
    using System.Windows.Controls;

    /// <summary>
    /// A blank placeholder for a toolkit icon.
    /// </summary>
    public class UxtXamlImage : Image
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UxtXamlImage"/> class at icon size.
        /// </summary>
        public UxtXamlImage()
        {
            Width = 16;
            Height = 16;
        }
    }
}
