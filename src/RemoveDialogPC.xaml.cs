/*
 * An information dialog. OK closes it, and unloading raises the static RemovePCWindowsUnloadEvent
 * so a subscriber can react.
 */
using System.Windows;

namespace MelleZo
{
    /// <summary>
    /// Tells that library files were removed; closing it has the library list reloaded.
    /// </summary>
    public partial class RemoveDialogPC : Window
    {
        public delegate void RemovePCWindowsUnload();
        public static event RemovePCWindowsUnload RemovePCWindowsUnloadEvent;

        public RemoveDialogPC()
        {
            InitializeComponent();
            Loaded += (sender, e) => info_lbl.Focus();
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed. Because the event
            // is static, subscribers stay attached across dialogs.
            if (RemovePCWindowsUnloadEvent != null)
            {
                RemovePCWindowsUnloadEvent();
            }
        }
    }
}
