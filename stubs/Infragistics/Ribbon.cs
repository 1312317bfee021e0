// Stand-in for the Infragistics WPF ribbon's MenuTool (Infragistics.Windows.Ribbon, XAML namespace
// http://infragistics.com/Ribbon), which is not served here: a menu item whose drop-down opens and closes with IsOpen.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/Ribbon", "Infragistics.Windows.Ribbon")]

namespace Infragistics.Windows.Ribbon
{
    public class MenuTool : MenuItem
    {
        public bool IsOpen
        {
            get { return IsSubmenuOpen; }
            set { IsSubmenuOpen = value; }
        }
    }
}
