/*
 * Dialog window that offers to retry fetching the file list or to cancel. On load it removes the
 * system menu from its native window style. When unloaded it raises a static event so other code
 * can react, then clears the static instance reference set in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using FCPLibrary;

namespace MelleZo
{
    /// <summary>
    /// Logika interakcji dla klasy getFileListDialog.xaml
    /// </summary>
    public partial class getFileListDialog : Window
    {
        public delegate void getFileListDialogWindowsUnload();
        public static event getFileListDialogWindowsUnload getFileListDialogWindowsUnloadEvent;

        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private static getFileListDialog _instance;
        private bool windowopen;

        public getFileListDialog()
        {
            InitializeComponent();
            // Holds this window only while it lives; Window_Unloaded sets it back to null.
            _instance = this;
            this.Loaded += new System.Windows.RoutedEventHandler(ToolWindow_Loaded);
        }

        void ToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper((Window)this).Handle;
            // Clearing the WS_SYSMENU bit in the GWL_STYLE value hides the title-bar system menu
            // and close button, so the dialog's own buttons are used to dismiss it.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
            info_lbl.Focus ();
        }

        public static void fcpEventsstatic(FCPEvent fcp_event)
        {
        }

        private void cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Listeners are notified before the instance is cleared; the null check skips the call
            // when nothing has subscribed.
            if (getFileListDialogWindowsUnloadEvent != null)
                getFileListDialogWindowsUnloadEvent();
            _instance = null;
        }

        private void tryagain_btn_Click(object sender, RoutedEventArgs e)
        {
            // The retry is issued first, so the unload event from Close fires only after
            // getFileList has returned.
            FCPControler.getInstance().getFileList();
            tryagain_btn.IsEnabled = false;
            this.Close();
        }
    }
}
