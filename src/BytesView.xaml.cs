/*
 * Code-behind of a child window that only loads its XAML content.
 */
using System.Windows.Controls;

namespace MavlinkDebugger
{
    public partial class BytesView : ChildWindow
    {
        public BytesView()
        {
            InitializeComponent();
        }
    }
}
