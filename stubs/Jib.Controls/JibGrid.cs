// Stand-in for the Jib.Controls library: JibGrid is Silverlight's DataGrid with nothing added, since
// every member that MainPage uses is DataGrid's own.
namespace Jib.Controls.DataGrid
{
    public class JibGrid : System.Windows.Controls.DataGrid
    {
    }
}
