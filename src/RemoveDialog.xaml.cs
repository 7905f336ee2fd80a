/*
 * Shows progress while reader files are deleted. The controller's events reach the open dialog
 * through the static fcpEventsstatic, which forwards them to the instance stored by the
 * constructor. Labels change through the Dispatcher, so the update runs on the window's thread
 * whichever thread raised the event. On unload the dialog drops that instance and raises
 * RemoveWindowsUnloadEvent.
 */
using System;
using System.Windows;
using MelleZo.Languages;

namespace MelleZo
{
    /// <summary>
    /// Follows the deletion of reader files through the controller's et_DeleteFile* events.
    /// </summary>
    public partial class RemoveDialog : Window
    {
        public delegate void RemoveWindowsUnload();
        public static event RemoveWindowsUnload RemoveWindowsUnloadEvent;

        /// <summary>
        /// The open dialog, reached by the static forwarder; null once it is unloaded.
        /// </summary>
        static RemoveDialog _instance;
        int errors = 0;

        public RemoveDialog()
        {
            InitializeComponent();
            _instance = this;
            Loaded += (sender, e) => info_lbl.Focus();
        }

        public static void fcpEventsstatic(FCPEvent fcp_event)
        {
            if (_instance != null)
            {
                _instance.fcpEvents(fcp_event);
            }
        }

        private void fcpEvents(FCPEvent fcp_event)
        {
            // Success is shown only while no error has been counted, so a later success does not
            // hide earlier failures.
            if (fcp_event.Type == FCPEvent.EventType.et_DeleteFileOK && errors == 0)
            {
                Dispatcher.BeginInvoke(new Action(() => { info_lbl.Content = Lang.RemoveDialogDeleteSuccessful; }));
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_DeleteFileError)
            {
                errors++;
                // errors is read inside the queued action, so the label shows the count at the
                // moment the action runs.
                Dispatcher.BeginInvoke(new Action(() => { info_lbl.Content = Lang.RemoveDIalogDeleteError + " (" + errors + ")"; }));
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_PortDisconnected)
            {
                Dispatcher.BeginInvoke(new Action(() => { Close(); }));
            }
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            _instance = null;
            if (RemoveWindowsUnloadEvent != null)
            {
                RemoveWindowsUnloadEvent();
            }
        }
    }
}
