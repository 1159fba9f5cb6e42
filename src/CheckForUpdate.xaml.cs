/*
 * Shows a window that places itself in the bottom-right corner of the screen's work area. The
 * window can be dragged by pressing the left mouse button on it, and the close icon changes image
 * while the pointer is over it. The OK button and the close menu item both end the whole process.
 * Building the window also limits the process's HTTP requests to TLS 1.2.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Input;
using System.Net.Sockets;
using System.Collections.Concurrent;
using System.Timers;
using System.Web.Script.Serialization;
using System.Data.SQLite;


namespace RPCDownloader
{
    /// <summary>
    /// Interaction logic for CheckForUpdate.xaml
    /// </summary>
    public partial class CheckForUpdate : Window
    {
        public CheckForUpdate()
        {
            InitializeComponent();
            // ServicePointManager applies to the whole process, so once this window is built,
            // every later request from the process uses only TLS 1.2, not just this window's
            // requests.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
            // Close only ends this window. Environment.Exit then stops the process with exit code
            // 0, even if other windows or threads are still running.
            Environment.Exit(0);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Get the working area which excludes the taskbar.
            Rect workingArea = SystemParameters.WorkArea;

            // Move to where we want to be.
            this.Left = workingArea.Right - this.Width;
            // For example, with a work area ending at 1920 by 1040 and a 400 by 200 window, Left
            // becomes 1520 and Top becomes 840, so the window sits flush in the corner.
            this.Top = workingArea.Bottom - this.Height;

        }


        private void CloseMenuStripItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
            Environment.Exit(0);
        }

        private void CloseMenuStripItem_MouseEnter(object sender, MouseEventArgs e)
        {
            this.CloseIcon.Source = new BitmapImage(new Uri("/windows_close-btn-hvr.png", UriKind.Relative));
        }

        private void CloseMenuStripItem_MouseLeave(object sender, MouseEventArgs e)
        {
            this.CloseIcon.Source = new BitmapImage(new Uri("/windows_close-btn.png", UriKind.Relative));
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the left button is no longer
                // down, and the empty catch makes such a press do nothing.
                this.DragMove();
            }
            catch (Exception)
            {

            }
        }
    }

}
