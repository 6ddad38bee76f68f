/*
 * Code-behind of the packet window, which only loads its XAML content.
 */
using System.Windows.Controls;

namespace MavlinkDebugger.PacketViewer
{
    public partial class PacketView : ChildWindow
    {
        public PacketView()
        {
            InitializeComponent();
        }
    }
}
