/*
 * Main view, backed by a MavlinkDebuggerVm set as its DataContext. The open button passes the
 * chosen .tlog file and the format radio state to ProcessLogFile. Row handlers tint rows for
 * failed-CRC and unused-byte items. Selection changes enable the buttons that open a BytesView of
 * the selected item or a PacketView of its MessageObject.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MavlinkDebugger;
using Jib.Controls.DataGrid;

namespace MavlinkPacketViewer
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();
            DataContext = new MavlinkDebuggerVm();
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();

            // Filter out all but the mavlink transfer files
            dlg.Filter = "Transmission Log Files (.tlog)|*.tlog"; 
            var result = dlg.ShowDialog();


            // ShowDialog returns a nullable bool, and only true means a file was picked.
            if(result.HasValue && result.Value)
            {
                // The stream goes to the view model and is not closed in this method.
                var inputStream = dlg.File.OpenRead();
                (DataContext as MavlinkDebuggerVm).ProcessLogFile(inputStream, rdoMavlinkFormat.IsChecked);
            }
        }

        private void MavlinkItemsDataGridLoadingRow(object sender, DataGridRowEventArgs e)
        {
            MavlinkItem mavlinkRow = e.Row.DataContext as MavlinkItem;
            
            // No idea why I can't just do System.Windows.Media.Colors.Orange, but it just 
            // doesn't let me so I have to do it this way.
            var orangeish = System.Windows.Media.Colors.Orange;
            // Alpha 64 of 255 makes the orange about a quarter opaque, lighter than the
            // half-opaque red (alpha 128) used for CRC failures.
            orangeish.A = 64;

            // Rows of any other item type keep the grid's default background.
            if(mavlinkRow.ItemType == MavlinkItem.MavlinkItemType.FailedCRC)
                e.Row.Background = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            if (mavlinkRow.ItemType == MavlinkItem.MavlinkItemType.UnusedBytes)
                e.Row.Background = new SolidColorBrush(orangeish);
        }

        private void MavlinkItemsDataGridUnloadingRow(object sender, DataGridRowEventArgs e)
        {
            MavlinkItem mavlinkRow = e.Row.DataContext as MavlinkItem;
            // Clearing the tint on unload stops a reused row object from carrying a red or orange
            // background to an item that should not have one.
            if (mavlinkRow.ItemType == MavlinkItem.MavlinkItemType.FailedCRC || mavlinkRow.ItemType == MavlinkItem.MavlinkItemType.UnusedBytes )
            {
                e.Row.ClearValue(BackgroundProperty);
            }
        }

        private void ViewSelectedBytes(object sender, RoutedEventArgs e)
        {
            // The button is enabled only when exactly one item is selected, so SelectedItem is
            // that item.
            var bytesView = new BytesView()
                                {
                                    DataContext = mavlinkItemsDataGrid.SelectedItem
                                };
            bytesView.Show();
        }

        private void ViewPacket(object sender, RoutedEventArgs e)
        {
            var selected = mavlinkItemsDataGrid.SelectedItem as MavlinkItem;
            // btnShowPacket is enabled only when the selected item has a non-null MessageObject.
            var packetView = new MavlinkDebugger.PacketViewer.PacketView()
            {
                DataContext = selected.MessageObject
            };
            packetView.Show();
        }

        private void MavlinkItemsDataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as JibGrid;
            if (dataGrid == null) return;
            if(dataGrid.SelectedItems.Count != 1)
            {
                // Can't see raw bytes when multiple or no items are selected
                btnShowBytes.IsEnabled = false;

                // Can only view individual packets when one is selected
                btnShowPacket.IsEnabled = false;
            }
            else
            {
                btnShowBytes.IsEnabled = true;

                // Check if the packet can be viewed. Only defined packets can.
                var item = dataGrid.SelectedItem as MavlinkItem;
                if (item == null) return;
                // Items without a MessageObject can still show their raw bytes, but not a packet
                // view.
                btnShowPacket.IsEnabled = item.MessageObject != null;
            }
        }
    }
}
