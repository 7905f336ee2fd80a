/*
 * Runs a two-pane file transfer window: Listview_PCFile shows FileManager's local list, and
 * Listview_BIFile shows the device file list that FCPControler returns. Window_Loaded starts the
 * path, database, translation, connection and FCP singletons and subscribes this window to their
 * events. fcpEvents is the hub for device protocol events: it drives the connect sequence, keeps
 * buttons and labels in step, counts finished transfers and then passes every event on to the
 * copy, remove and file-list dialogs. Menu, keyboard, context-menu and drag-and-drop handlers use
 * currentcolumn to pick a pane, then call Copy, Remove, RenameFile or Details, which act on the
 * marked files in SelItemPCList or SelItemBIList and fall back to the highlighted row. Many bool
 * fields carry mouse, drag and focus state from one handler to the next, so the drop handlers can
 * tell a drag between panes from files dropped in from outside the window.
 */
using MelleZo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WinForms = System.Windows.Forms;
using System.Windows.Shapes;
using System.Drawing;
using System.Windows.Data;
using System.Threading;
using FCPLibrary;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;

namespace MelleZo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private ListBox dragSource = null;
        /// <summary>
        /// Files marked in the PC pane with Space, Insert, the select menu or select-all. Copy and
        /// Remove fall back to the highlighted row when this list is empty. Save, clipboard copy
        /// and drag need it to be non-empty. ReloadSourcePCList, WindowsEND and sorting empty it.
        /// Open-with-transfer and drops on the device pane replace it with the files they just
        /// imported.
        /// </summary>
        private List<InterialFile> SelItemPCList = new List<InterialFile>();
        /// <summary>
        /// Files marked in the device pane. The same handlers use it as SelItemPCList, and it is
        /// also emptied on port disconnect, after a successful rename and after each device-side
        /// delete.
        /// </summary>
        private List<InterialFile> SelItemBIList = new List<InterialFile>();

        /// <summary>
        /// Set true only in Window_Loaded and cleared by the first successful file list, so the
        /// low-memory check in fcpEvents runs at most once per run.
        /// </summary>
        bool checkmemoryspace;

        /// <summary>
        /// When true, the next time the PC list gets focus every row is reset for the screen
        /// reader, and then the flag is cleared. Only Window_Loaded sets it.
        /// </summary>
        bool setpcitemforscreenreader;
        /// <summary>
        /// Same one-shot reset for the device list. It is set again after every successful file
        /// list, so fresh device items are reset the next time that list gets focus.
        /// </summary>
        bool setbiitemforscreenreader;

        private const string appVersion = "0.1.21";

        /// <summary>
        /// Port name last reported by deviceStateEvent. The connect button and the connect shortcut
        /// pass it to manualConnect.
        /// </summary>
        private string portName = "";
        /// <summary>
        /// Highlighted PC row remembered for focus restore. Listview_PCFile_SelectionChanged
        /// updates it only for indexes above 0. Selecting row 0 or clearing the selection keeps the
        /// old value, unless Remove resets it to 0 itself.
        /// </summary>
        private int IndexPCItem;
        private int IndexBIItem;
        private bool portState = false;
        /// <summary>
        /// True from the moment the file-list error dialog is requested until its unload event, so
        /// repeated list failures open only one dialog.
        /// </summary>
        private bool getFileListDialogOpen;
        /// <summary>
        /// Armed by et_Aborted. Together with setfocuscounter it restores focus to the device list
        /// after the second successful file list that follows an abort.
        /// </summary>
        private bool setfocus;
        /// <summary>
        /// Set by Copy from the PC pane before any checks are made. It stays true until WindowsEND
        /// or AfterDeleteFilesOnDevice runs with currentcolumn 1. While it is true, DropBI ignores
        /// files dropped in from outside.
        /// </summary>
        private bool copyoperation;
        /// <summary>
        /// Counts successful file lists while setfocus is armed. The value 2 triggers the focus
        /// restore and resets it to 0.
        /// </summary>
        private int setfocuscounter;
        /// <summary>
        /// PC row that was highlighted when Copy started. WindowsEND selects it again after the
        /// copy dialog closes.
        /// </summary>
        private int selectedindexforcopy;
        /// <summary>
        /// Mirrors the last device state event. et_PortOpenError enables Connect again only when
        /// this is true, meaning a port is still present.
        /// </summary>
        private bool portExist;

        /// <summary>
        /// True between connection-state true and false events. File-list errors are retried or
        /// reported only while it is set.
        /// </summary>
        private bool deviceconnected;
        /// <summary>
        /// Same connection state as deviceconnected. DeviceInfo_Click reads it to choose between
        /// the info box and the not-connected warning.
        /// </summary>
        private bool deviceState;
        /// <summary>
        /// Holds a default instance until et_GetDeviceInfoOK replaces it with FCPControler's data.
        /// The device info box and labels read its version and serial.
        /// </summary>
        DeviceInfo deviceInfo = new DeviceInfo();
        /// <summary>
        /// Counts consecutive file-list failures. It is reset to 0 by a successful list and after
        /// the error dialog is opened. Being a byte, it wraps from 255 to 0.
        /// </summary>
        private byte e_GetFileListError;

        /// <summary>
        /// Transfer results counted toward CopyDialog.OperationListLength.
        /// </summary>
        private int operationCount;

        /// <summary>
        /// Downloads that have been requested but not yet confirmed. GetFile adds to it, and
        /// AddDownloadedFile takes an entry out by GUID when et_DownloadFileOK arrives.
        /// </summary>
        private List<InterialFile> downloaded = new List<InterialFile>();
        /// <summary>
        /// Set by et_ChangeFileOK. While it is true, every successful file list moves focus and
        /// selection back to the device list. Only the Tab branch of Keyboard_Fun clears it.
        /// </summary>
        private bool waitForListAfterRename;
        /// <summary>
        /// Also set by et_ChangeFileOK. The first key press in the device list consumes it to focus
        /// the container of the selected row.
        /// </summary>
        private bool waitForListAfterRenameForSetFocus;

        /// <summary>
        /// While true, pressing the mouse in the PC list does not start a drag. Mouse up in that
        /// list resets it to false.
        /// </summary>
        bool sortpc;
        /// <summary>
        /// Drag guard for the device list, reset by that list's mouse-up handler.
        /// </summary>
        bool sortbi;

        /// <summary>
        /// Set by Copy just before it calls CopyFromPCToReader. That method does nothing unless
        /// this is true.
        /// </summary>
        private bool allowCopyToReader;
        /// <summary>
        /// Tells CopyFromPCToReader to add the highlighted PC row to the batch for one run and
        /// remove it again afterwards, used when nothing is marked.
        /// </summary>
        private bool copySelectedPC;

        /// <summary>
        /// Gate for CopyFromReaderToPC, set by Copy right before the call.
        /// </summary>
        private bool allowCopyToPC;
        /// <summary>
        /// Like copySelectedPC, but for the highlighted device row.
        /// </summary>
        private bool copySelectedReader;

        /// <summary>
        /// Set when files were just imported through open-with-transfer or a drop on the device
        /// list. Copy then skips the multi-file confirmation, and CopyFromPCToReader empties
        /// SelItemPCList once it has queued the batch.
        /// </summary>
        bool addedToReaderFromMenu;

        /// <summary>
        /// Set once the user confirms exit, so the device-disconnected message box is not shown
        /// while the port is closing.
        /// </summary>
        bool windowclosing;

        /// <summary>
        /// True from a left press in the PC list until the drag code returns or a key is released
        /// there. DropBI reads it to tell a drag from the PC pane apart from an outside drop.
        /// </summary>
        bool clickonpc;
        /// <summary>
        /// Counterpart of clickonpc for the device list, read by DropPC.
        /// </summary>
        bool clickonbi;

        /// <summary>
        /// DropPC requires it for outside drops. It starts true and the device list's mouse-leave
        /// handler sets it.
        /// </summary>
        bool mouseBIleave = true;

        /// <summary>
        /// Set when a drag leaves the device list. DropPC needs it to treat the drop as a
        /// device-to-PC copy.
        /// </summary>
        bool leavebi;
        /// <summary>
        /// Set when a drag leaves the PC list. DropBI and the PC drag code read it.
        /// </summary>
        bool leavepc;

        /// <summary>
        /// Mouse-up seen in the PC list (mouseup) or the device list (bimouseup). After a drag
        /// returns, the drag code needs it together with the leave flag before it clears the marks
        /// and refreshes.
        /// </summary>
        bool mouseup, bimouseup;
        /// <summary>
        /// Set by mouse movement over each list. The drop handlers require movement in the source
        /// list before treating a drop as an internal copy.
        /// </summary>
        bool mouseBImove, mousePCmove;

        /// <summary>
        /// Active pane: 1 after the PC list gets focus, 2 after the device list does, and 0 before
        /// either has. With 0, Copy, Remove, Details, RenameFile and the sort commands do nothing.
        /// </summary>
        int currentcolumn;

        /// <summary>
        /// Left press and release inside the device list. Either one blocks DropBI's outside-drop
        /// branch, and DropBI clears both at its end.
        /// </summary>
        bool pressedInBI, releasedInBI;

        /// <summary>
        /// Set when a drag enters the device list. DropBI's outside-drop branch requires it and
        /// clears it.
        /// </summary>
        bool dragEnterBI;
        bool dragEnterPC;

        bool mousebienter;

        bool mousedownbi;

        public MainWindow()
        {
            // The saved UI culture is applied before InitializeComponent, so localized text loaded
            // with the window uses that culture.
            SettingLanguage l = new SettingLanguage();

            try
            {
                // A missing setting or an unknown culture name throws here. The empty catch then
                // keeps the system's UI culture.
                string value = l.GetDeserializeCulture().CountryCode;                
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(value);                
            }
            catch
            {

            }
            
            InitializeComponent();
        }

        /// <summary>
        /// Main window window loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Paths
            PathManager.init();

            // File Manager init
            DBManager.getInstance().init();
            
            // Translation dictionaries are initialised before the local file list is built and
            // before any translate mode is read.
            TranslationDicManager.getInstance().init();

            // The database's file list seeds FileManager. The PC list then binds to FileManager's
            // list rather than to this copy, so later changes show only after ReloadSourcePCList
            // rebinds.
            List<InterialFile> pcList = DBManager.getInstance().getFileList();
            FileManager.getInstance().init(pcList);
            Listview_PCFile.Items.Clear();
            Listview_PCFile.ItemsSource = FileManager.getInstance().getLocalList();

            // Connection init
            ConnectionControler.getInstance().init();
            // Connection and device-state events come from ConnectionControler. Their handlers
            // touch controls only through Dispatcher.BeginInvoke.
            ConnectionControler.getInstance().connectionStateEvent += MainWindow_connectionStateEvent;
            ConnectionControler.getInstance().deviceStateEvent += MainWindow_deviceStateEvent;

            // Init BI List
            Listview_BIFile.Items.Clear();

            // Init FCP Control
            FCPControler.getInstance().fcpLibEvent += fcpEvents;
            // fcpEvents is subscribed before init, so events raised during FCP start-up already
            // reach this window.
            FCPControler.getInstance().init();

            // The PC pane starts focused with row 0 highlighted. Its GotFocus handler sets
            // currentcolumn to 1.
            Keyboard.Focus(Listview_PCFile);
            Listview_PCFile.SelectedIndex = 0;

            Listview_PCFile.Focusable = true;

            // Item containers are created after the items, so this hook focuses the container at
            // IndexPCItem once generation has finished.
            Listview_PCFile.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChangedPC;

            // Copy Dialog manager init
            CopyDialog.CopyWindowsUnloadEvent += WindowsEND;

            // When the device delete dialog unloads, AfterDeleteFilesOnDevice clears the device
            // marks and restores focus.
            RemoveDialog.RemoveWindowsUnloadEvent += AfterDeleteFilesOnDevice;

            // Both handlers run when the file-list error dialog unloads: WindowsEND restores focus
            // and getFileListDialogClosed lets a new error dialog open later.
            getFileListDialog.getFileListDialogWindowsUnloadEvent += WindowsEND;
            getFileListDialog.getFileListDialogWindowsUnloadEvent += getFileListDialogClosed;

            // When the PC delete dialog unloads, the PC list is rebound so removed files
            // disappear.
            RemoveDialogPC.RemovePCWindowsUnloadEvent += ReloadSourcePCList;

            // The settings dialog raises this when a change needs a restart, such as a new
            // language.
            Settings.SettingsDialogWindowsUnloadAppRestartEvent += ApplicationRestart;

            TmpDirClear.Clear();

            try
            {
                // Loads the saved translate mode. Any exception in this block, such as a missing
                // or unreadable file, falls through to the conversion dialog.
                TranslateModeSerializer.getInstance().Deserialize();

                int method = TranslateModeSerializer.getInstance().getSaveMethod();
                int table = TranslateModeSerializer.getInstance().getSaveTable();
                int tag = TranslateModeSerializer.getInstance().getSaveTag();

                bool always = TranslateModeSerializer.getInstance().getAlwaysAsk();

                // The saved ints are narrowed to byte, ushort and byte. In the default unchecked
                // context, out-of-range values wrap, so a saved method of 300 becomes 44.
                TranslationDicManager.DefaultID = new TranslatorID((byte)method, (ushort)table, (byte)tag);                

                // The saved "always ask" choice decides whether drops from outside show the
                // conversion dialog first.
                ShowTranslateModeDialog.getInstance().SetAlways(always);

            }
            catch
            {         
                // With no usable saved mode the user picks one now. The modal call returns only
                // after the dialog has closed.
                ShowConversionDialog();
                // A cancel in this start-up dialog is cleared so the next outside drop is not
                // treated as cancelled.
                TranslateMode.resignation = false;
            }

            // Arms the one-time low-memory warning checked on the first successful device file
            // list.
            checkmemoryspace = true;

            // Arms the one-time screen-reader reset for the PC list's first focus.
            setpcitemforscreenreader = true;

            // Shows appVersion, prefixed with "v ", in the status area.
            version_lbl.Content = "v " + appVersion;
        }

        private void getFileListDialogClosed()
        {
            // Lets the next double file-list failure open the error dialog again.
            getFileListDialogOpen = false;
        }

        /// <summary>
        /// Copy operation end method
        /// </summary>
        private void WindowsEND()
        {
            // Marks in both panes are dropped once a copy finishes, because the lists are about to
            // be refreshed.
            SelItemPCList.Clear();
            SelItemBIList.Clear();            

            // Focus goes back to the pane that was active: 1 is the PC list, 2 the device list.
            if (currentcolumn == 1)
            {
                Listview_PCFile.Focus();
                Keyboard.Focus(Listview_PCFile);
                // After a copy, the row highlighted when Copy started is selected. Otherwise the
                // last recorded PC selection is used.
                if (copyoperation)
                {
                    Listview_PCFile.SelectedIndex = selectedindexforcopy;

                    copyoperation = false;
                }
                else
                {
                    Listview_PCFile.SelectedIndex = lastSelectedPC;
                }
                // Moves keyboard focus forward from the list to the first focusable element inside
                // it.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                // Both lists are reset for the screen reader after the operation.
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_PCFile, 1);
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_BIFile, 2);
            }
            else if (currentcolumn == 2)
            {
                Listview_BIFile.Focus();
                Keyboard.Focus(Listview_BIFile);

                Listview_BIFile.SelectedIndex = lastSelectedBI;
                // The container for the row may not exist yet after a refresh, and
                // ContainerFromIndex then returns null. The same call is queued again below to
                // retry after pending dispatcher work.
                setFocusOnSelItem(Listview_BIFile);

                this.Dispatcher.BeginInvoke(new Action(() => {
                    setFocusOnSelItem(Listview_BIFile);
                }));

                // Moves keyboard focus backward, mirroring the Next traversal used for the PC
                // pane.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_BIFile, 2);
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_PCFile, 1);
            }                    
        }

        /// <summary>
        /// After delete files in reader operation
        /// </summary>
        private void AfterDeleteFilesOnDevice()
        {
            // Only the device marks are dropped. PC marks survive a device-side delete. Focus is
            // then restored exactly as in WindowsEND.
            SelItemBIList.Clear();

            if (currentcolumn == 1)
            {
                Listview_PCFile.Focus();
                Keyboard.Focus(Listview_PCFile);
                if (copyoperation)
                {
                    // Restores the row highlighted when the last Copy from the PC pane started,
                    // and clears copyoperation.
                    Listview_PCFile.SelectedIndex = selectedindexforcopy;

                    copyoperation = false;
                }
                else
                {
                    Listview_PCFile.SelectedIndex = lastSelectedPC;
                }
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_PCFile, 1);
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_BIFile, 2);
            }
            else if (currentcolumn == 2)
            {
                Listview_BIFile.Focus();
                Keyboard.Focus(Listview_BIFile);

                Listview_BIFile.SelectedIndex = lastSelectedBI;
                // The immediate focus attempt can miss containers that are not yet generated, so
                // it is queued again below.
                setFocusOnSelItem(Listview_BIFile);

                this.Dispatcher.BeginInvoke(new Action(() => {
                    setFocusOnSelItem(Listview_BIFile);
                }));

                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_BIFile, 2);
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_PCFile, 1);
            }
        }

        /// <summary>
        /// Restart aplication after change language
        /// </summary>
        private void ApplicationRestart()
        {
            // Starts a new instance of this executable before the current process shuts down its
            // connection.
            System.Diagnostics.Process.Start(Application.ResourceAssembly.Location);

            // The FCP session, the library and the port are closed in this order, with 100 ms
            // pauses between steps.
            FCPControler.getInstance().closeFCP();
            Thread.Sleep(100);
            FCPControler.getInstance().close();
            Thread.Sleep(100);
            FCPControler.getInstance().closePort();
            Thread.Sleep(100);

            ConnectionControler.getInstance().close();

            // Ends the process at once with exit code 0. Window closing handlers do not run.
            Environment.Exit(0);

            Application.Current.Shutdown();
        }

        /// <summary>
        /// Reload source Local List method
        /// </summary>
        private void ReloadSourcePCList()
        {
            // Marked count taken before clearing. With nothing highlighted, it decides whether the
            // last row or IndexPCItem is selected.
            int count = SelItemPCList.Count;

            SelItemPCList.Clear();

            // ItemsSource is set to null first, so WPF rebinds even when getLocalList returns the
            // same list object.
            Listview_PCFile.ItemsSource = null;
            Listview_PCFile.ItemsSource = FileManager.getInstance().getLocalList();
                        
            // Refreshing the default view re-applies any sort the user set on the new items.
            CollectionViewSource.GetDefaultView(Listview_PCFile.ItemsSource).Refresh();

            // With no highlighted row (-1, for example after the highlighted file was removed),
            // selection is rebuilt. Focus, keyboard focus, selection and traversal are queued one
            // by one so they run in order after the rebind.
            if(lastSelectedPC == -1)
            {
                // If at least as many files were marked as the list now holds, the last row is
                // selected. For example, 3 marked and 2 left selects row 1. With 2 marked and 5
                // left, IndexPCItem is used, or row 0 if it is negative.
                if (count >= Listview_PCFile.Items.Count)
                {
                    count = 0;

                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Listview_PCFile.Focus();
                    }));

                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Keyboard.Focus(Listview_PCFile);
                    }));

                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Listview_PCFile.SelectedIndex = Listview_PCFile.Items.Count - 1;
                    }));

                    this.Dispatcher.BeginInvoke(new Action(() => {
                        this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Listview_PCFile.Focus();
                    }));

                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Keyboard.Focus(Listview_PCFile);
                    }));

                    if (IndexPCItem >= 0)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            Listview_PCFile.SelectedIndex = IndexPCItem;
                        }));                        
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            Listview_PCFile.SelectedIndex = 0;
                        }));
                    }

                    this.Dispatcher.BeginInvoke(new Action(() => {
                        this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }));
                }
                
            }
            else
            {
                // With a row still highlighted, selection jumps straight to the last row. An empty
                // list gives -1, which clears the selection.
                Listview_PCFile.SelectedIndex = Listview_PCFile.Items.Count - 1;
            }
            
        }

        /// <summary>
        /// Method return device state, if true - exist, false - not
        /// </summary>
        /// <param name="state"></param>
        /// <param name="port"></param>
        private void MainWindow_deviceStateEvent(bool state, string port)
        {
            // Stores the port's presence and name. portName feeds the connect commands.
            portState = state;
            portName = port;

            FCPControler.getInstance().log("deviceStateEvent " + state.ToString() + port.ToString());

            // Connect and its menu item are enabled only while a port is present. The change is
            // queued to each control's dispatcher.
            if (!state)
            {
                connect_btn.Dispatcher.BeginInvoke(new Action(() => {
                    connect_btn.IsEnabled = false;
                }));

                connect_menu.Dispatcher.BeginInvoke(new Action(() => {
                    connect_menu.IsEnabled = false;
                }));

                portExist = false;
            }
            else if (state)
            {
                connect_btn.Dispatcher.BeginInvoke(new Action(() => {
                    connect_btn.IsEnabled = true;
                }));

                connect_menu.Dispatcher.BeginInvoke(new Action(() => {
                    connect_menu.IsEnabled = true;
                }));
                portExist = true;
            }
        }
        
        /// <summary>
        /// Method return connection state
        /// </summary>
        /// <param name="state"></param>
        private void MainWindow_connectionStateEvent(bool state)
        {
            FCPControler.getInstance().log("connectionStateEvent " + state.ToString());

            // On connect the status label, icon, device list and open-with-transfer menu item are
            // updated. Connect and disconnect are switched later in fcpEvents, once device info
            // has been fetched.
            if (state == true)
            {
                deviceState = true;

                lblconnected.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lblconnected.Content = Lang.ConnectedLabel;
                }));
                lblconnected.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lblconnected.Foreground = System.Windows.Media.Brushes.Green;
                }));

                Image_device.Dispatcher.BeginInvoke(new Action(() => {
                    Image_device.Source = new BitmapImage(new Uri("/Media/CDevice.png", UriKind.Relative));
                }));

                Listview_BIFile.Dispatcher.BeginInvoke(new Action(() => {
                    Listview_BIFile.IsEnabled = true;
                }));
                
                Openwithtransftopmenu.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Openwithtransftopmenu.IsEnabled = true;
                }));

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The modal box is queued, so this handler returns without waiting for the
                    // user.
                    ShowMessageDialog(Lang.DeviceConnectedMB,Lang.ConnectedTitleMB,false,SystemIcons.Information);
                }));

                deviceconnected = true;
            }
            else
            {
                // show info not connect            

                if (state == false)
                    deviceState = false;

                // On disconnect the label, icon and device list are reset, and both connect and
                // disconnect are disabled. et_PortDisconnected in fcpEvents enables Connect again.
                lblconnected.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lblconnected.Content = Lang.NotConnectedLabel;
                }));
                lblconnected.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lblconnected.Foreground = System.Windows.Media.Brushes.Red;
                }));

                Image_device.Dispatcher.BeginInvoke(new Action(() => {
                    Image_device.Source = new BitmapImage(new Uri("/Media/NCDevice.png", UriKind.Relative));
                }));

                Listview_BIFile.Dispatcher.BeginInvoke(new Action(() => {
                    Listview_BIFile.IsEnabled = false;
                }));

                Listview_BIFile.Dispatcher.BeginInvoke(new Action(() => {
                    // Unbinding removes the stale device files from view. The next successful file
                    // list binds a fresh list.
                    Listview_BIFile.ItemsSource = null;
                }));

                connect_btn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    connect_btn.IsEnabled = false;
                }));
                disconnect_btn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    disconnect_btn.IsEnabled = false;
                }));

                connect_menu.Dispatcher.BeginInvoke(new Action(() =>
                {
                    connect_menu.IsEnabled = false;
                }));
                disconnect_menu.Dispatcher.BeginInvoke(new Action(() =>
                {
                    disconnect_menu.IsEnabled = false;
                }));
                Openwithtransftopmenu.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Openwithtransftopmenu.IsEnabled = false;
                }));

                // During shutdown the disconnected box is skipped, because tab_Closing has already
                // asked the user.
                if (!windowclosing)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowMessageDialog(Lang.DeviceDisconnectedMB, Lang.NotConnectedTitleMB, false, SystemIcons.Information);
                    }));
                }
                
                deviceconnected = false;
            }
        }

        /// <summary>
        /// Show Copy windows
        /// </summary>
        private void ShowCopyDialog()
        {
            // The window is created now, but ShowDialog is queued, so callers go on to start
            // transfers and the modal dialog opens after the current handler finishes.
            CopyDialog wnd = new CopyDialog();
            wnd.Owner = Window.GetWindow(this);
            this.Dispatcher.BeginInvoke(new Action(() => {
                wnd.ShowDialog();
            }));
        }

        /// <summary>
        /// Show Conversion Windows
        /// </summary>
        private void ShowConversionDialog()
        {
            // Shown synchronously, so callers can read TranslateMode.resignation and onlybrffiles
            // right after it closes.
            TranslateMode wnd = new TranslateMode();
            wnd.Owner = Window.GetWindow(this);

            wnd.ShowDialog();
        }

        /// <summary>
        /// Show Remove Windows
        /// </summary>
        private void ShowDeletingDialog()
        {
            // ShowDialog is queued, so Remove can start RemoveFiles before the dialog opens.
            RemoveDialog wnd = new RemoveDialog();
            wnd.Owner = Window.GetWindow(this);

            this.Dispatcher.BeginInvoke(new Action(() => {
                wnd.ShowDialog();
            }));
        }

        /// <summary>
        /// Show Remove PC file Windows
        /// </summary>
        private void ShowDeletingPCDialog()
        {
            // Modal and synchronous. Its unload event reloads the PC list through
            // ReloadSourcePCList.
            RemoveDialogPC wnd = new RemoveDialogPC();
            wnd.Owner = Window.GetWindow(this);

            wnd.ShowDialog();
        }

        /// <summary>
        /// Show getFileList Error Windows
        /// </summary>
        private void ShowgetFileListErrorDialog()
        {
            // The flag below is set straight away rather than when the dialog appears, so error
            // events that arrive in between cannot queue a second dialog.
            getFileListDialog wnd = new getFileListDialog();
            wnd.Owner = Window.GetWindow(this);

            this.Dispatcher.BeginInvoke(new Action(() => {
                wnd.ShowDialog();
            }));

            getFileListDialogOpen = true;
        }

        /// <summary>
        /// Massage Dialog Window Method
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="DialogTitle"></param>
        /// <param name="YesNoButtons"></param>
        /// <param name="ImageIcon"></param>
        /// <returns></returns>
        private int ShowMessageDialog(string Message, string DialogTitle, bool YesNoButtons, Icon ImageIcon)
        {
            // The manager is built before the dialog with the text, title, button mode and icon.
            // Its GetResult is read once the modal dialog has closed.
            MessageDialogManager manager = new MessageDialogManager(Message, DialogTitle, YesNoButtons, ImageIcon);

            MessageDialog messageDialog = new MessageDialog();
            messageDialog.Owner = Window.GetWindow(this);
            messageDialog.ShowDialog();

            // Callers treat 1 as yes. tab_Closing also treats 2 and -1 as no.
            return manager.GetResult();
        }

        /// <summary>
        /// fcp Events
        /// </summary>
        /// <param name="fcp_event"></param>
        private void fcpEvents(FCPEvent fcp_event)
        {
            // ConnectionControler sees each event before this window reacts. After the branch
            // below, the three dialog classes receive the same event.
            FCPControler.getInstance().log("fcpEvents " + fcp_event.Type.ToString());

            // Connection sequence as driven here: et_StartFCPOK requests device info, either
            // device-info result requests the file list and swaps the connect and disconnect
            // controls, and et_GetFileListOK binds the device list.
            ConnectionControler.getInstance().fcpAction(fcp_event);

            if (fcp_event.Type == FCPEvent.EventType.et_PortOpened)
            {

            }
            else if (fcp_event.Type == FCPEvent.EventType.et_PortDisconnected)
            {
                // After a port loss the PC list is rebound, Connect is enabled, Disconnect and
                // open-with-transfer are disabled, and device marks are dropped.
                this.Dispatcher.BeginInvoke(new Action(() => {
                    ReloadSourcePCList();
                }));

                connect_btn.Dispatcher.BeginInvoke(new Action(() => {
                    connect_btn.IsEnabled = true;
                }));
                connect_menu.Dispatcher.BeginInvoke(new Action(() => {
                    connect_menu.IsEnabled = true;
                }));

                disconnect_btn.Dispatcher.BeginInvoke(new Action(() => {
                    disconnect_btn.IsEnabled = false;
                }));
                disconnect_menu.Dispatcher.BeginInvoke(new Action(() => {
                    disconnect_menu.IsEnabled = false;
                }));

                Openwithtransftopmenu.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Openwithtransftopmenu.IsEnabled = false;
                }));

                SelItemBIList.Clear();                
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_PortOpenError)
            {
                // A failed open enables Connect again only if a port is still known to exist.
                if (portExist)
                {
                    connect_btn.Dispatcher.BeginInvoke(new Action(() => {
                        connect_btn.IsEnabled = true;
                    }));

                    connect_menu.Dispatcher.BeginInvoke(new Action(() => {
                        connect_menu.IsEnabled = true;
                    }));
                }                
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_StartFCPOK)
            {
                FCPControler.getInstance().getDeviceInfoData();     
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_StartFCPError)
            {
                
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_StopFCPOK)
            {
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_StopFCPError)
            {             

                // If the FCP session fails to stop, the port is closed directly.
                FCPControler.getInstance().closePort();
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_GetDeviceInfoErr)
            {
                // A device-info failure still goes on to the file list and swaps the buttons. The
                // info labels and the open-with-transfer item keep their previous state.
                FCPControler.getInstance().getFileList();

                connect_btn.Dispatcher.BeginInvoke(new Action(() => {
                    connect_btn.IsEnabled = false;
                }));
                connect_menu.Dispatcher.BeginInvoke(new Action(() => {
                    connect_menu.IsEnabled = false;
                }));

                disconnect_btn.Dispatcher.BeginInvoke(new Action(() => {
                    disconnect_btn.IsEnabled = true;
                }));
                disconnect_menu.Dispatcher.BeginInvoke(new Action(() => {
                    disconnect_menu.IsEnabled = true;
                }));
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_GetDeviceInfoOK)
            {
                // The info labels use fixed English text rather than Lang resources.
                deviceInfo = FCPControler.getInstance().getDeviceInfo();

                
                deviceinfo_lbl.Dispatcher.BeginInvoke(new Action(() => {
                    deviceinfo_lbl.Content = "Device Info: ";
                }));
                devicever_lbl.Dispatcher.BeginInvoke(new Action(() => {
                    devicever_lbl.Content = "version: " + deviceInfo.getVersion();
                }));
                devicesn_lbl.Dispatcher.BeginInvoke(new Action(() => {
                    devicesn_lbl.Content = "S/N: " + deviceInfo.getSerial();
                }));
                

                // The file list is requested only after device info arrives. Its result comes back
                // as et_GetFileListOK or et_GetFileListError.
                FCPControler.getInstance().getFileList();

                connect_btn.Dispatcher.BeginInvoke(new Action(() => {
                    connect_btn.IsEnabled = false;
                }));
                connect_menu.Dispatcher.BeginInvoke(new Action(() => {
                    connect_menu.IsEnabled = false;
                }));

                disconnect_btn.Dispatcher.BeginInvoke(new Action(() => {
                    disconnect_btn.IsEnabled = true;
                }));
                disconnect_menu.Dispatcher.BeginInvoke(new Action(() => {
                    disconnect_menu.IsEnabled = true;
                }));

                Openwithtransftopmenu.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Openwithtransftopmenu.IsEnabled = true;
                }));
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_GetFileListOK)
            {
                // The result is read now, so the queued assignment binds the list fetched for this
                // event.
                List<InterialFile> filelist = FCPControler.getInstance().getFileListResult();
                
                Listview_BIFile.Dispatcher.BeginInvoke(new Action(() => {
                    Listview_BIFile.ItemsSource = filelist;
                }));

                // A success ends any run of failures, so the next error retries once again.
                e_GetFileListError = 0;

                if (checkmemoryspace)
                {
                    // Runs only on the first successful list after start-up, because
                    // checkmemoryspace is cleared right after.
                    if (CheckMemorySpaceInDevice.getInstance().Warning())
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => ShowMessageDialog(Lang.MemoryLowMB, Lang.MemoryLowTitleMB, false, SystemIcons.Warning)));
                    }
                    checkmemoryspace = false;
                }

                // et_Aborted asks for the list twice. The first success brings the counter to 1,
                // and the second brings it to 2, which focuses the device list at lastSelectedBI
                // and disarms the flag.
                if (setfocus)
                {
                    setfocuscounter++;

                    if(setfocuscounter > 1)
                    {
                        setfocuscounter = 0;
                        setfocus = false;

                        this.Dispatcher.BeginInvoke(new Action(() => {
                            Listview_BIFile.Focus();
                        }));
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            Keyboard.Focus(Listview_BIFile);
                        }));
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            Listview_BIFile.SelectedIndex = lastSelectedBI;
                        }));
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }));
                    }
                }
                setbiitemforscreenreader = true;

                /*
                * check if get list after rename method
                * if true then set focus on BI list
                */
                if (waitForListAfterRename)
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Listview_BIFile.Focusable = true;
                    }));
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Listview_BIFile.Focus();
                    }));
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Keyboard.Focus(Listview_BIFile);
                    }));
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Listview_BIFile.SelectedIndex = lastSelectedBI;
                    }));
                }
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_GetFileListError)
            {
                // Failures matter only while connected. The first failure (counter 1) silently
                // requests the list again. The second (counter 2) opens the error dialog if none
                // is open and resets the counter to 0.
                if (deviceconnected)
                {
                    e_GetFileListError++;
                    if (e_GetFileListError <= 1)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            FCPControler.getInstance().getFileList();
                        }));
                    }
                    else
                    {
                        if (!getFileListDialogOpen)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() => {
                                ShowgetFileListErrorDialog();
                            }));
                            e_GetFileListError = 0;
                        }
                    }
                }
                
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_UploadFileOK)
            {
                // Counts this upload result toward the batch size CopyDialog.OperationListLength
                // holds.
                operationCount++;

                // Every upload result, success or failure, counts toward the batch. The PC list is
                // reloaded once the count reaches the batch length that
                // CopyDialog.OperationListLength was given. For example, with a batch of 3 and one
                // failure, the third event (OK or error) brings the count to 3 and triggers the
                // reload.
                if (operationCount >= CopyDialog.OperationListLength)
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        ReloadSourcePCList();
                    }));
                }
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_UploadFileError)
            {
                // Failed uploads count toward the batch just as successes do, so a batch with
                // errors still reaches its total.
                operationCount++;
                
                if (operationCount >= CopyDialog.OperationListLength)
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        ReloadSourcePCList();
                    }));
                }
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_DownloadFileOK)
            {
                // The finished file is moved from downloaded into FileManager before it is
                // counted, so the reload at the end of the batch includes it.
                AddDownloadedFile(FCPControler.getInstance().lastDownloadedGuid);
                operationCount++;

                if (operationCount >= CopyDialog.OperationListLength)
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        ReloadSourcePCList();
                    }));
                }
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_DownloadFileError)
            {
                // Failed downloads also count, so the final reload still happens. The failed file
                // stays in downloaded.
                operationCount++;

                if (operationCount >= CopyDialog.OperationListLength)
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        ReloadSourcePCList();
                    }));
                }
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_DeleteFileOK)
            {
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_DeleteFileError)
            {
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_ChangeFileOK)
            {
                // A successful rename arms both rename focus flags and asks for a fresh device
                // list. The old marks no longer match the renamed entries, so they are dropped.
                waitForListAfterRename = true;
                waitForListAfterRenameForSetFocus = true;
                FCPControler.getInstance().getFileList();
                SelItemBIList.Clear();
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_ChangeFileError)
            {
                // A failed rename only reports the error. The device list is left as it is.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ShowMessageDialog(MelleZo.Languages.Lang.ChangeFileNameErrorMB, MelleZo.Languages.Lang.ChangeFileNameErrorTitleMB, false, SystemIcons.Error);
                }));
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_Aborted)
            {
                // After an abort, focus is restored on the second successful list. Two list
                // requests are queued to match, followed by a PC reload.
                setfocus = true;
                setfocuscounter = 0;

                this.Dispatcher.BeginInvoke(new Action(() => {
                    FCPControler.getInstance().getFileList();
                }));
                this.Dispatcher.BeginInvoke(new Action(() => {
                    FCPControler.getInstance().getFileList();
                }));
                this.Dispatcher.BeginInvoke(new Action(() => {
                    ReloadSourcePCList();
                }));
            }

            // The dialogs receive every event last, after this window has updated its own state.
            // Actions queued above may still be pending.
            CopyDialog.fcpEventsstatic(fcp_event);

            RemoveDialog.fcpEventsstatic(fcp_event);

            getFileListDialog.fcpEventsstatic(fcp_event);

        }

        /// <summary>
        /// Clearing selected Items List after sorting operation
        /// </summary>
        /// <param name="list"></param>
        public void ClearListAfterSort(List<InterialFile> list, bool setsort)
        {
            // Sorting moves items, so marks made by position are dropped.
            list.Clear();

            setsort = true;
        }

        /// <summary>
        /// Sorting method for PC list view with arrows. After sorting clearing selected items list and setting focus on last i list.
        /// Use header buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void headernamepc_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // After a header sort, the last row of the local list is highlighted. With an empty
            // list, Count - 1 is -1 and clears the selection.
            SortList.getInstance().SortListBy(Listview_PCFile, sender);
            ClearListAfterSort(SelItemPCList, sortpc);

            Listview_PCFile.SelectedIndex = FileManager.getInstance().getLocalList().Count - 1;
        }
        private void headerextpc_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SortList.getInstance().SortListBy(Listview_PCFile, sender);
            ClearListAfterSort(SelItemPCList, sortpc);

            Listview_PCFile.SelectedIndex = FileManager.getInstance().getLocalList().Count - 1;
        }

        private void headersizepc_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SortList.getInstance().SortListBy(Listview_PCFile, sender);
            ClearListAfterSort(SelItemPCList, sortpc);

            Listview_PCFile.SelectedIndex = FileManager.getInstance().getLocalList().Count - 1;
        }

        private void headerlastmodpc_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SortList.getInstance().SortListBy(Listview_PCFile, sender);
            ClearListAfterSort(SelItemPCList, sortpc);

            Listview_PCFile.SelectedIndex = FileManager.getInstance().getLocalList().Count - 1;
        }

        /// <summary>
        /// Sorting method for BI list view. After sorting clearing selected items list.
        /// Use header buttons
        /// </summary>
        private void headernamebi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Device header sorts drop the device marks but leave the highlighted row alone.
            SortList.getInstance().SortListBy(Listview_BIFile, sender);
            ClearListAfterSort(SelItemBIList, sortbi);
        }

        private void headerextbi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SortList.getInstance().SortListBy(Listview_BIFile, sender);
            ClearListAfterSort(SelItemBIList, sortbi);
        }

        private void headersizebi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SortList.getInstance().SortListBy(Listview_BIFile, sender);
            ClearListAfterSort(SelItemBIList, sortbi);
        }

        private void headerlastmodbi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SortList.getInstance().SortListBy(Listview_BIFile, sender);
            ClearListAfterSort(SelItemBIList, sortbi);
        }

        /// <summary>
        /// Method change focus when use arrows on top button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemContainerGenerator_StatusChangedPC(object sender, EventArgs e)
        {
            // Containers exist only once generation is complete. The container at IndexPCItem can
            // still be null if it was not generated.
            if (this.Listview_PCFile.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                if (IndexPCItem >= 0)
                {
                    ListViewItem item = this.Listview_PCFile.ItemContainerGenerator.ContainerFromIndex(this.IndexPCItem) as ListViewItem;

                    if (item != null)
                    {
                        item.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Set focus on last item when list lost him
        /// </summary>
        /// <param name="listview"></param>
        /// <param name="lastselectedindex"></param>
        private void SetFocusWhenLost(ListView listview, int lastselectedindex)
        {
            // Acts only when no row is recorded (a negative index). It then focuses and highlights
            // the last row, if that row's container exists.
            if(lastselectedindex < 0)
            {
                ListViewItem item = listview.ItemContainerGenerator.ContainerFromIndex(listview.Items.Count - 1) as ListViewItem;

                if (item != null)
                {
                    item.Focus();
                    Keyboard.Focus(item);

                    listview.SelectedIndex = listview.Items.Count - 1;
                }
            }
            
        }

        /// <summary>
        /// ListView setfocus method
        /// </summary>
        /// <param name="listView"></param>
        private void setFocusOnSelItem(ListView listView)
        {
            try
            {
                // Out-of-range indexes are reset to 0 first. With 5 items, an index of 7 or -1
                // becomes 0. An index of exactly 5 passes this test and is only logged by the next
                // one. On an empty list the index becomes 0, and the next test logs it.
                if (listView.SelectedIndex > listView.Items.Count || listView.SelectedIndex < 0)
                {
                    listView.SelectedIndex = 0;
                    Console.WriteLine("Changed selected index on 0");
                }
                if (listView.SelectedIndex >= listView.Items.Count)
                {
                    Console.WriteLine("Selected index > items count");
                }
                else
                {
                    // Focuses the item container rather than the list itself. A null container,
                    // because it has not been generated, is skipped without effect.
                    ListViewItem item = listView.ItemContainerGenerator.ContainerFromIndex(listView.SelectedIndex) as ListViewItem;

                    if (item != null)
                    {
                        item.Focus();
                        Console.WriteLine("focus set");
                    }
                }
            }
            catch
            {
                Console.WriteLine("setFocusOnSelItem() CATCH");
            }
            
        }

        #region Menu,Buttons,Keyboard shortcuts
        /// <summary>
        /// Show selected items list (button method)
        /// </summary>
        private void SelectedItemsList(object sender, RoutedEventArgs e)
        {
            // Shows the marked files of the active pane in a non-modal window. The F2 key in
            // Keyboard_Fun shows the same list modally.
            if (currentcolumn == 1)
            {
                if (SelItemPCList.Count < 1)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowMessageDialog(Lang.NoItemSelectedMB, Lang.NoItemSelectedTitleMB, false, SystemIcons.Warning);
                    }));
                }
                else if (SelItemPCList.Count >= 1)
                {
                    Showselecteditems_list wnd = new Showselecteditems_list();
                    wnd.Setlist(SelItemPCList);
                    wnd.Show();
                }
            }
            if (currentcolumn == 2)
            {
                if (SelItemBIList.Count < 1)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowMessageDialog(Lang.NoItemSelectedMB, Lang.NoItemSelectedTitleMB, false, SystemIcons.Warning);
                    }));
                }
                else if (SelItemBIList.Count >= 1)
                {
                    Showselecteditems_list wnd = new Showselecteditems_list();
                    wnd.Setlist(SelItemBIList);
                    wnd.Show();
                }
            }
        }

        /// <summary>
        /// Preview method (button method)
        /// </summary>
        private void Preview(object sender, RoutedEventArgs e)
        {
            // Preview works only in the PC pane and reads the stored file as text.
            if (currentcolumn == 1)
            {
                if (SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile) != null)
                {                   
                    try
                    {
                        // The stored copy is located by the file's GUID through PathManager, not
                        // by its display name.
                        String path = PathManager.interialFile(SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile).getGuid());

                        string content = File.ReadAllText(path);

                        String filename = SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile).Name;

                        Preview wnd = new Preview();
                        wnd.Read(content, filename);
                        wnd.ShowDialog();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Copy method from PC to BI
        /// </summary>
        private void CopyFromPCToReader()
        {
            // Does nothing unless Copy has just set allowCopyToReader. The flag is not cleared
            // here. Copy resets it at the start of each run.
            if (allowCopyToReader)
            {
                int choose = 0;
                bool replaced = false;
                List<InterialFile> ListTmp = new List<InterialFile>();
                List<InterialFile> ListWithNewName = new List<InterialFile>();

                InterialFile copysingle = null;
                // With nothing marked, the highlighted row is added for this run only and removed
                // again after the conflict checks.
                if (copySelectedPC)
                {
                    copysingle = SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile);
                    SelItemPCList.Add(copysingle);
                    copySelectedPC = false;
                }
                foreach (InterialFile file in SelItemPCList)
                {
                    # region isGuidOnReader
                    // A file whose GUID already exists on the device only triggers an
                    // informational dialog and is left out of the batch. The dialog also names the
                    // device copy when its name differs.
                    if (isGuidOnReader.getInstance().isGuid(file) == true)
                    {
                        IDExist wnd = new IDExist();
                        IDExist.filename = file.Name;

                        if (file.Name != isGuidOnReader.getInstance().existingGuidName())
                        {
                            IDExist.filenameondestinationlist = isGuidOnReader.getInstance().existingGuidName();
                        }
                        else
                        {
                            IDExist.filenameondestinationlist = null;
                        }
                        wnd.Owner = Window.GetWindow(this);
                        wnd.ShowDialog();
                    }
                    #endregion
                    #region isName

                    else if (isNameOnReader.getInstance().isName(file.Name) == true)
                    {
                        FileExist.filename = file.Name;
                        FileExist.copytoreader = true;
                        FileExist wnd = new FileExist()
                        {
                            Owner = Window.GetWindow(this),
                            result = 0
                        };

                        wnd.ShowDialog();
                        choose = wnd.result;

                        // replaced is one flag for the whole batch. Once any file picks 1, every
                        // file in ListTmp goes through DeleteExistNameFromReader before it is
                        // sent.
                        if (choose == 1)
                        {
                            replaced = true;
                            ListTmp.Add(file);

                        }
                        if (choose == 2)
                        {
                            ListWithNewName.Add(file);
                            CopyDialog.OperationListLength = 2;

                            Rename wnd2 = new Rename();
                            wnd2.Owner = Window.GetWindow(this);
                            // The rename dialog gets the current device list and mode 3. A
                            // cancelled rename takes the file back out of ListWithNewName.
                            wnd2.SetDataToRename(FCPControler.getInstance().getFileListResult(), file, 3);
                            wnd2.ShowDialog();

                            if (wnd2.Resignation)
                            {
                                ListWithNewName.Remove(file);
                            }

                        }
                        if (choose == 3)
                        {                           
                        }
                    }
                    #endregion
                    else
                    {
                        // Files with no GUID or name clash are sent as they are.
                        ListTmp.Add(file);
                    }
                }

                if (copysingle != null)
                {
                    SelItemPCList.Remove(copysingle);
                }

                // Files imported from the menu or a drop were marked only for this transfer, so
                // the marks are emptied.
                if (addedToReaderFromMenu)
                {
                    addedToReaderFromMenu = false;
                    SelItemPCList.Clear();
                }
                // The batch size must be set and the counter reset before any transfer starts, so
                // that the upload events counted in fcpEvents trigger the reload after the last
                // one. For example, 3 plain files and 1 renamed file give 4.
                int ol = ListTmp.Count + ListWithNewName.Count;
                CopyDialog.OperationListLength = ol;
                operationCount = 0;

                if (ol > 0)
                {
                    ShowCopyDialog();
                }
                // Plain and replacing files go through AddtoBI, which checks device memory before
                // each send.
                if (ListTmp.Count > 0)
                {
                    foreach (InterialFile file in ListTmp)
                    {
                        if (replaced)
                        {
                            FileExistDIalogResult.getInstance().DeleteExistNameFromReader(file);
                        }
                        AddtoBI(file);
                    }
                    ListTmp.Clear();
                }
                if (ListWithNewName.Count > 0)
                {
                    // Renamed files are sent by sendFileWithDifferentName, then the device list is
                    // requested once so the new names appear.
                    foreach (InterialFile file in ListWithNewName)
                    {
                        FCPControler.getInstance().sendFileWithDifferentName(file);
                    }
                    FCPControler.getInstance().getFileList();
                    ListWithNewName.Clear();
                }
            }
        }

        /// <summary>
        /// Copy method from BI to PC
        /// </summary>
        private void CopyFromReaderToPC()
        {
            // Does nothing unless Copy has just set allowCopyToPC.
            if (allowCopyToPC)
            {
                int choose = 0;
                bool replaced = false;
                List<InterialFile> ListTmp = new List<InterialFile>();
                List<InterialFile> ListWithNewName = new List<InterialFile>();

                InterialFile copysingle = null;
                // With nothing marked, the highlighted device row is used for this run only.
                if (copySelectedReader)
                {
                    copysingle = SingleSelectedItem.getInstance().SelectedItem(Listview_BIFile);
                    SelItemBIList.Add(copysingle);
                    copySelectedReader = false;
                }                
                foreach (InterialFile file in SelItemBIList)
                {
                    // A file whose GUID is already in the PC list only triggers an informational
                    // dialog and is left out of the batch.
                    if (FileManager.getInstance().isGuidOnList(file))
                    {
                        IDExist wnd = new IDExist();
                        IDExist.filename = file.Name;

                        if (file.Name != FileManager.getInstance().getExistingGuidName())
                        {                            
                            IDExist.filenameondestinationlist = FileManager.getInstance().getExistingGuidName();
                        }
                        else
                        {
                            IDExist.filenameondestinationlist = null;
                        }                        
                        wnd.Owner = Window.GetWindow(this);
                        wnd.ShowDialog();
                    }
                    else if (FileManager.getInstance().checkFileNameExist(file.Name))
                    {
                        FileExist.filename = file.Name;
                        FileExist.copytopc = true;
                        FileExist.copytoreader = false;
                        FileExist wnd = new FileExist()
                        {
                            Owner = Window.GetWindow(this),
                            result = 0
                        };

                        wnd.ShowDialog();
                        choose = wnd.result;

                        // As with uploads, one replace choice makes every file in ListTmp go
                        // through DeleteExistNameFromPC.
                        if (choose == 1)
                        {
                            replaced = true;
                            ListTmp.Add(file);

                        }
                        if (choose == 2)
                        {
                            ListWithNewName.Add(file);
                        }
                        if (choose == 3)
                        {
                            
                        } 
                    }
                    else
                    {
                        ListTmp.Add(file);
                    }
                }
                if (copysingle != null)
                {
                    SelItemBIList.Remove(copysingle);
                }

                // Only ListTmp is counted. The download events in fcpEvents compare their count
                // against it.
                int ol = ListTmp.Count;

                CopyDialog.OperationListLength = ol;
                operationCount = 0;

                if (ol > 0)
                {
                    ShowCopyDialog();
                }
                if (ListTmp.Count > 0)
                {                    
                    foreach (InterialFile file in ListTmp)
                    {
                        if (replaced)
                        {
                            FileExistDIalogResult.getInstance().DeleteExistNameFromPC(file);

                            // Pauses the UI thread for 200 ms after each delete, so 5 replaced
                            // files add about 1 s.
                            System.Threading.Thread.Sleep(200);
                        }
                        // GetFile records the file as pending before the download request, so
                        // et_DownloadFileOK can match it by GUID.
                        GetFile(file);
                    }
                    ListTmp.Clear();
                }
                if (ListWithNewName.Count > 0)
                {
                    foreach (InterialFile file in ListWithNewName)
                    {
                        
                    }
                    ListWithNewName.Clear();
                }
            }
        }

        /// <summary>
        /// Copy Method
        /// </summary>
        private void Copy()
        {
            if (currentcolumn == 1)
            {
                // Records the highlighted PC row for WindowsEND before any check, so copyoperation
                // is set even when no copy follows.
                copyoperation = true;
                selectedindexforcopy = Listview_PCFile.SelectedIndex;
                lastSelectedPC = Listview_PCFile.SelectedIndex;
                allowCopyToReader = false;

                // A disabled device list means no connection. The user is told and nothing is
                // copied.
                if (!Listview_BIFile.IsEnabled)
                {
                    ShowMessageDialog(Lang.DeviceNotConnectedMB, Lang.CopyToReaderTitleMB, false, SystemIcons.Warning);
                }
                else if (SelItemPCList.Count == 1)
                {
                    allowCopyToReader = true;
                    CopyFromPCToReader();
                }
                else if (SelItemPCList.Count == 0 && SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile) != null)
                {
                    allowCopyToReader = true;
                    copySelectedPC = true;
                    CopyFromPCToReader();
                }
                else if (SelItemPCList.Count > 1 && (addedToReaderFromMenu || ShowMessageDialog(Lang.MultipleFilesCopyMB, Lang.CopyToReaderTitleMB, true, SystemIcons.Question) == 1))
                {
                    allowCopyToReader = true;
                    addedToReaderFromMenu = false;
                    CopyFromPCToReader();
                }
            }
            else if (currentcolumn == 2)
            {
                // The device pane has no connection check here. The list is disabled while
                // disconnected, so it cannot gain focus.
                lastSelectedBI = Listview_BIFile.SelectedIndex;

                allowCopyToPC = false;
                if (SelItemBIList.Count == 1)
                {
                    allowCopyToPC = true;
                    CopyFromReaderToPC();
                }
                else if (SelItemBIList.Count == 0 && SingleSelectedItem.getInstance().SelectedItem(Listview_BIFile) != null)
                {
                    allowCopyToPC = true;
                    copySelectedReader = true;
                    CopyFromReaderToPC();
                }
                else if (SelItemBIList.Count > 1 && ShowMessageDialog(Lang.MultipleFilesCopyMB, Lang.CopyToPCTitleMB, true, SystemIcons.Question) == 1)
                {
                    allowCopyToPC = true;
                    CopyFromReaderToPC();
                }
            }
        }

        /// <summary>
        /// Copy method inside Top Menu (button method)
        /// </summary>
        private void Copymenu(object sender, RoutedEventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// Context menu Copy (to reader) (button method)
        /// </summary>
        private void CopytoBI_contextmenu(object sender, RoutedEventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// Context menu Copy (to PC) (button method)
        /// </summary>
        private void CopytoPC_contextmenu(object sender, RoutedEventArgs e)
        {            
            Copy();            
        }

        /// <summary>
        /// Remove Method
        /// </summary>
        private void Remove()
        {
            if (currentcolumn == 1)
            {
                // The highlighted row is recorded so ReloadSourcePCList, which runs after the
                // delete dialog, can decide where selection lands.
                lastSelectedPC = Listview_PCFile.SelectedIndex;

                if (SelItemPCList.Count == 1)
                {
                    if (ShowMessageDialog(Lang.AreYouSureMB, Lang.DeleteTitleMB, true, SystemIcons.Question) == 1)
                    {
                        // Marked PC files are queued for removal and the modal PC delete dialog
                        // follows. The marks themselves are cleared when that dialog's unload
                        // reloads the list.
                        RemoveFilesOperation.getInstance().RemoveFiles(SelItemPCList, currentcolumn);
                        ShowDeletingPCDialog();
                    }
                }
                else if (SelItemPCList.Count > 1)
                {
                    if (ShowMessageDialog(Lang.MultipleFilesDeleteMB, Lang.DeleteTitleMB, true, SystemIcons.Question) == 1)
                    {
                        RemoveFilesOperation.getInstance().RemoveFiles(SelItemPCList, currentcolumn);
                        ShowDeletingPCDialog();
                    }
                }
                else if (SelItemPCList.Count == 0)
                {
                    if (SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile) != null)
                    {
                        if (ShowMessageDialog(Lang.AreYouSureMB, Lang.DeleteTitleMB, true, SystemIcons.Question) == 1)
                        {
                            // A single highlighted file is removed directly through FileManager
                            // rather than RemoveFilesOperation.
                            FileManager.getInstance().removeFile(SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile));
                            ShowDeletingPCDialog();
                        }
                    }
                    else
                    {
                        ShowMessageDialog(Lang.NoItemSelectedMB, Lang.DeleteTitleMB, false, SystemIcons.Warning);
                    }
                }
                // Selection changes ignore row 0 for IndexPCItem, so it is set to 0 explicitly
                // here.
                if(Listview_PCFile.SelectedIndex == 0)
                {
                    IndexPCItem = 0;
                    Listview_PCFile.SelectedIndex = 0;
                }
                

            }
            if (currentcolumn == 2)
            {
                lastSelectedBI = Listview_BIFile.SelectedIndex;

                if (SelItemBIList.Count == 1)
                {
                    if (ShowMessageDialog(Lang.AreYouSureMB, Lang.DeleteTitleMB, true, SystemIcons.Question) == 1)
                    {
                        // The dialog is queued before RemoveFiles runs, so it opens after the
                        // delete has started. The device marks are cleared right after.
                        ShowDeletingDialog();
                        RemoveFilesOperation.getInstance().RemoveFiles(SelItemBIList, currentcolumn);
                        SelItemBIList.Clear();
                    }
                }
                else if (SelItemBIList.Count > 1)
                {
                    if (ShowMessageDialog(Lang.MultipleFilesDeleteMB, Lang.DeleteTitleMB, true, SystemIcons.Question) == 1)
                    {
                        ShowDeletingDialog();
                        RemoveFilesOperation.getInstance().RemoveFiles(SelItemBIList, currentcolumn);
                        SelItemBIList.Clear();
                    }
                }
                else if (SelItemBIList.Count == 0)
                {
                    if (SingleSelectedItem.getInstance().SelectedItem(Listview_BIFile) != null)
                    {
                        if (ShowMessageDialog(Lang.AreYouSureMB, Lang.DeleteTitleMB, true, SystemIcons.Question) == 1)
                        {
                            ShowDeletingDialog();
                            // The highlighted row is wrapped in the mark list so
                            // RemoveFilesOperation receives a list in every case.
                            SelItemBIList.Add(SingleSelectedItem.getInstance().SelectedItem(Listview_BIFile));
                            RemoveFilesOperation.getInstance().RemoveFiles(SelItemBIList, currentcolumn);
                            SelItemBIList.Clear();
                        }
                        SelItemBIList.Clear();
                    }
                    else
                    {
                        ShowMessageDialog(Lang.NoItemSelectedMB, Lang.DeleteTitleMB, false, SystemIcons.Warning);
                    }
                }

                // If the deleted row was the last one, the saved index is set to -1. With 5 items
                // and lastSelectedBI 4, 4 >= 4 gives -1. Count is taken before the device list is
                // refreshed.
                if (lastSelectedBI >= Listview_BIFile.Items.Count - 1)
                {
                    lastSelectedBI = -1;
                }
            }
        }
        
        /// <summary>
        /// Context menu Remove (button method)
        /// </summary>
        private void Deletecontextmenu_Click(object sender, RoutedEventArgs e)
        {
            Remove();
        }

        /// <summary>
        /// Remove inside Top Menu (button method)
        /// </summary>
        private void Remove_menu(object sender, RoutedEventArgs e)
        {
            Remove();
        }

        /// <summary>
        /// Selected/Deselected inside Top Menu (button method)
        /// </summary>
        private void SelectItems(object sender, RoutedEventArgs e)
        {
            if (currentcolumn == 1)
            {
                // Toggles the mark on the highlighted row of the active pane.
                SelectItemsForOperations.getInstance().Select(Listview_PCFile, SelItemPCList);
            }
            if (currentcolumn == 2)
            {
                SelectItemsForOperations.getInstance().Select(Listview_BIFile, SelItemBIList);
            }
        }

        /// <summary>
        /// Select/Deselect ALL Items on list (Top Menu) (button method)
        /// </summary>
        private void SelectallItems(object sender, RoutedEventArgs e)
        {
            int select = 0;
            if (currentcolumn == 1)
            {
                // changeAllSelected returns 1 when it marked every row and 2 when it cleared them.
                // Any other value shows nothing.
                select = SelectAllItems.getInstance().changeAllSelected(Listview_PCFile, SelItemPCList);

                if (select == 1)
                {
                    setAllItemsforScreenReader.getInstance().SetAllSelected(Listview_PCFile, 1);

                    ShowMessageDialog(Lang.SelectedAllFilesMB, Lang.SelectedTitleMB, false, SystemIcons.Information);
                }
                else if (select == 2)
                {
                    setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_PCFile, 1);

                    ShowMessageDialog(Lang.DeselectedAllFilesMB, Lang.DeselectedTitleMB, false, SystemIcons.Information);
                }
            }
            else if (currentcolumn == 2)
            {
                select = SelectAllItems.getInstance().changeAllSelected(Listview_BIFile, SelItemBIList);

                if (select == 1)
                {
                    setAllItemsforScreenReader.getInstance().SetAllSelected(Listview_BIFile, 2);

                    ShowMessageDialog(Lang.SelectedAllFilesMB, Lang.SelectedTitleMB, false, SystemIcons.Information);
                }
                else if (select == 2)
                {
                    setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_BIFile, 2);

                    ShowMessageDialog(Lang.DeselectedAllFilesMB, Lang.DeselectedTitleMB, false, SystemIcons.Information);
                }
            }            
        }

        /// <summary>
        /// Details method (button method)
        /// </summary>
        private void Details()
        {
            if (currentcolumn == 1)
            {
                // FileDetails reads the highlighted row of the active pane.
                FileDetails.getInstance().Details(Listview_PCFile);
            }
            else if (currentcolumn == 2)
            {
                FileDetails.getInstance().Details(Listview_BIFile);
            }
        }

        /// <summary>
        /// Details inside Top Menu (button method)
        /// </summary>
        private void Detailsmenu(object sender, RoutedEventArgs e)
        {
            Details();
        }

        /// <summary>
        /// Context menu details
        /// </summary>
        private void Details_contextmenu(object sender, RoutedEventArgs e)
        {
            Details();
        }

        /// <summary>
        /// Rename File method (button method)
        /// </summary>
        private void RenameFile()
        {
            if (currentcolumn == 1)
            {
                // The index is taken before the dialog, because ReloadSourcePCList below rebinds
                // the list and resets the selection.
                int index = Listview_PCFile.SelectedIndex;

                Rename wnd = new Rename();
                wnd.Owner = Window.GetWindow(this);
                // Mode 1 renames within the local list. The modal call returns once the rename is
                // done or cancelled.
                wnd.SetDataToRename(FileManager.getInstance().getLocalList(), SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile), 1);
                wnd.ShowDialog();

                ReloadSourcePCList();

                // Selection and IndexPCItem are set to the pre-rename row, then that row's
                // container is focused.
                lastSelectedPC = index;

                Listview_PCFile.SelectedIndex = lastSelectedPC;
                IndexPCItem = lastSelectedPC;

                setFocusOnSelItem(Listview_PCFile);
            }
            else if (currentcolumn == 2)
            {
                lastSelectedBI = Listview_BIFile.SelectedIndex;

                Rename wnd = new Rename();
                wnd.Owner = Window.GetWindow(this);
                // Mode 2 renames on the device. The outcome arrives later as et_ChangeFileOK or
                // et_ChangeFileError.
                wnd.SetDataToRename(FCPControler.getInstance().getFileListResult(), SingleSelectedItem.getInstance().SelectedItem(Listview_BIFile), 2);
                wnd.ShowDialog();
            }
        }

        /// <summary>
        /// Rename File method inside Top Menu (button method)
        /// </summary>
        private void RenameFilemenu(object sender, RoutedEventArgs e)
        {
            RenameFile();
        }

        /// <summary>
        /// Rename File method inside context menu (button method)
        /// </summary>
        private void RenameFilecontextmenu(object sender, RoutedEventArgs e)
        {
            RenameFile();
        }

        /// <summary>
        /// Open Item on horizontal menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menu_open(object sender, RoutedEventArgs e)
        {
            // The record of files added by the previous import is cleared before a new import
            // dialog opens.
            FileExistDIalogResult.allAddedFilesToPC.Clear();
            AddtoPCPanelDialog.getInstance().AddtoPC();

            ReloadSourcePCList();            
        }

        /// <summary>
        /// Open with transfer methond (button method)
        /// </summary>
        private void menu_openwithtransfer(object sender, RoutedEventArgs e)
        {
            // Only available while connected. Files just added to the PC become the marks,
            // replacing any earlier ones, and are copied to the device with no confirmation.
            if (Listview_BIFile.IsEnabled)
            {
                FileExistDIalogResult.allAddedFilesToPC.Clear();
                AddtoPCPanelDialog.getInstance().AddtoPC();

                SelItemPCList = AddtoPCPanelDialog.getInstance().listAddedFiles();

                // The copy runs only when the dialog reports success and the user did not cancel.
                // currentcolumn is forced to 1 so Copy takes the PC branch.
                if (AddtoPCPanelDialog.resultok && AddtoPCPanelDialog.getInstance().ResignationStatus() == false)
                {
                    addedToReaderFromMenu = true;

                    currentcolumn = 1;
                    Copy();                    
                }
            }
            // Rebinds the PC list whether or not anything was imported or copied.
            ReloadSourcePCList();            
        }

        /// <summary>
        /// Save methond (button method)
        /// </summary>
        private void menu_save(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            fbd.Description = "Select folder where you want save selected files.";

            // Save needs marked files. The highlighted row alone is not enough.
            if (SelItemPCList.Count == 0)
            {
                ShowMessageDialog(Lang.PleaseSelectAnItemMB, Lang.SaveFileTitleMB, false, SystemIcons.Warning);
            }
            else
            {
                SaveFileDialog.getInstance().Save(SelItemPCList);
                ReloadSourcePCList();
            }
        }

        /// <summary>
        /// Translate method (button method)
        /// </summary>
        private void menu_translatemode(object sender, RoutedEventArgs e)
        {
            // Clears the .brf-only flag so the dialog opened from the menu is not limited to the
            // state a drop left behind.
            TranslateMode.onlybrffiles = false;
            ShowConversionDialog();
            // A cancel in the menu dialog must not make the next drop skip its import.
            TranslateMode.resignation = false;
        }

        /// <summary>
        /// Exit method (button method)
        /// </summary>
        private void menu_exit(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Close main window method (button method)
        /// </summary>
        private void tab_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Results 2 and -1 cancel the close. Any other result shuts the connection down and
            // ends the process.
            int result = ShowMessageDialog(Lang.AreYouSureMB, Lang.ExitTitleMB, true, SystemIcons.Question);
            if (result == 2 || result == -1)
            {
                e.Cancel = true;
            }
            else
            {
                // Set before the port closes, so the disconnected event this may raise shows no
                // message box.
                windowclosing = true;

                // Same shutdown order as ApplicationRestart: close the FCP session, the library,
                // then the port, with 100 ms pauses, then the connection controller.
                FCPControler.getInstance().closeFCP();
                Thread.Sleep(100);
                FCPControler.getInstance().close();
                Thread.Sleep(100);
                FCPControler.getInstance().closePort();
                Thread.Sleep(100);

                ConnectionControler.getInstance().close();

                // Ends the process directly, so WPF's normal window shutdown does not continue
                // after this handler.
                Environment.Exit(0);

                
            }
            
        }

        /// <summary>
        /// How to use methond inside Top Menu (button method)
        /// </summary>
        private void menu_howtouse(object sender, RoutedEventArgs e)
        {
            // Shows the keyboard shortcut list in an information box.
            this.ShowMessageDialog("Keyboard shortcuts:" + Environment.NewLine + Environment.NewLine + "Spacebar - Select\\Deselect" + Environment.NewLine + "F2 - Selected Items list" + Environment.NewLine + "F3 - Preview" + Environment.NewLine + "F5 - Copy" + Environment.NewLine + "F8 - Delete" + Environment.NewLine + "Alt +Enter - Details" + Environment.NewLine + "Ctrl +T - Connect" + Environment.NewLine + "Ctrl +S - Disconnect" + Environment.NewLine + "Ctrl +F3 - Sort by Name" + Environment.NewLine + "Ctrl +F4 - Sort by Extension" + Environment.NewLine + "Ctrl +F5 - Sort by Modification Date" + Environment.NewLine + "Ctrl +F6 - Sort by File Size", "Help", false, SystemIcons.Information);
        }

        /// <summary>
        /// About inside Top Menu (button method)
        /// </summary>
        private void menu_about(object sender, RoutedEventArgs e)
        {
            // The about text is built from appVersion and shown in a modal window.
            string text = "Braille Trail Reader LE File Transfer\n" + "Version: " + appVersion;
            string address = "Sample Devices Ltd." + "\n1 Example Street\n00 - 000 Sample City\nExample Country";

            MenuAbout wnd = new MenuAbout();
            wnd.content_lbl.Content = text;
            wnd.content_lbl2.Content = address;
            wnd.Owner = Window.GetWindow(this);
            wnd.ShowDialog();
        }

        /// <summary>
        /// Copy file to clipboard (button method)
        /// </summary>
        private void CopytoClipboard(object sender, RoutedEventArgs e)
        {
            // Only marked PC files are copied to the clipboard. The highlighted row alone copies
            // nothing.
            if (SelItemPCList.Count >= 1)
            {
                ClipboardCopyFromPCFile.getInstance().Copy(SelItemPCList);
            }
        }

        /// <summary>
        /// Paste file from clipboard (button method)
        /// </summary>
        private void PasteFromClipboard(object sender, RoutedEventArgs e)
        {
            // Files pasted from the clipboard go into the local list, and the PC list is rebound
            // to show them.
            ClipboardPastetoPCFileFromExplorer.getInstance().Paste();

            ReloadSourcePCList();
        }

        /// <summary>
        /// Device Info methond (button method)
        /// </summary>
        private void DeviceInfo_Click(object sender, RoutedEventArgs e)
        {
            if (deviceState)
            {
                // The available-memory figure is shown followed by a % sign, next to the version
                // and serial from the last device-info result.
                string mem = CheckMemorySpaceInDevice.getInstance().Availablememory();

                ShowMessageDialog("Device Info:" + Environment.NewLine + "version: " + deviceInfo.getVersion() + Environment.NewLine + "S/N: " + deviceInfo.getSerial() + Environment.NewLine + Environment.NewLine + "Available memory: " + mem + " %", "Device Info", false, SystemIcons.Information);
            }
            else
            {
                ShowMessageDialog(Lang.DeviceNotConnectedMB, "Device Info", false, SystemIcons.Warning);
            }

        }

        /// <summary>
        /// Add to PC method
        /// </summary>
        private void AddtoPC(string filePath)
        {
            // New local files take the default translation set at start-up from the saved mode, or
            // as the conversion dialog last left it.
            TranslatorID id = TranslationDicManager.DefaultID;
            FileManager.getInstance().addNewFile(filePath, id, "");
        }

        /// <summary>
        /// Add to BI method
        /// </summary>
        private void AddtoBI(InterialFile file)
        {
            // A full device stops the transfer with an error message and an abort. Otherwise the
            // file is sent.
            if (CheckMemorySpaceInDevice.getInstance().FullUsage())
            {
                ShowMessageDialog(Lang.MemoryFullMB, Lang.MemoryLowTitleMB, false, SystemIcons.Error);
                FCPControler.getInstance().abort();
            }
            else
            {
                FCPControler.getInstance().sendFile(file);
            }
        }

        /// <summary>
        /// Method for download file from device
        /// </summary>
        /// <param name="file"></param>
        private void GetFile(InterialFile file)
        {
            // Recorded before the request, so an OK event that arrives quickly still finds the
            // file.
            downloaded.Add(file);

            FCPControler.getInstance().downloadFile(file);
        }

        /// <summary>
        /// Find file by GUID (method for download)
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private int findFileByGuid(String guid)
        {
            // Linear search with a case-insensitive GUID comparison. Returns the first matching
            // index, or -1.
            for (int i = 0; i < downloaded.Count; i++)
            {
                if (String.Compare(guid, downloaded[i].getGuid(), true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Add downloaded file (method for download)
        /// </summary>
        /// <param name="guid"></param>
        private void AddDownloadedFile(String guid)
        {
            int index = findFileByGuid(guid);

            // A GUID that is not pending is ignored. Removing the entry means a repeated OK event
            // for the same GUID does not add the file twice.
            if (index < 0)
            {
                return;
            }
            InterialFile file = downloaded[index];
            downloaded.RemoveAt(index);
            FileManager.getInstance().addDeviceFile(file);
        }

        /// <summary>
        /// Delete Device file method (button method)
        /// </summary>
        /// <param name="file"></param>
        private void deleteDeviceFile(InterialFile file)
        {
            // Sends a single delete request for one device file straight to FCPControler.
            FCPControler.getInstance().deleteFile(file);
        }

        /// <summary>
        /// Check if mouse is up on list box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Records the mouse-up that the drag code needs in order to clear marks after a drag.
            // It also re-enables drags after a sort.
            mouseup = true;
            sortpc = false;
        }

        /// <summary>
        /// Drag and Drop PC Item method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_PreviewMouseLeftButtonDownPC(object sender, MouseButtonEventArgs e)
        {
            // A PC press cancels any earlier device-list mouse-up.
            bimouseup = false;

            // Stays true while DoDragDrop below runs. Drop events fire inside that call, so DropBI
            // sees this as a drag from the PC pane.
            clickonpc = true;

            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                if (!sortpc)
                {
                    if (SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile) != null)
                    {
                        string path = PathManager.interialFile(SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile).getGuid());

                        DataObject data = new DataObject();

                        try
                        {
                            // One drag is started per marked file. Each carries a temporary copy's
                            // path as a file drop, plus the file object itself. DoDragDrop blocks
                            // until that drop ends.
                            foreach (InterialFile o in SelItemPCList)
                            {
                                string tmpFile = FileManager.getInstance().createTmpFile(o);

                                StringCollection strColl = new StringCollection();
                                strColl.Add(tmpFile);
                                data.SetFileDropList(strColl);
                                data.SetData(o);

                                DragDrop.DoDragDrop(element, data, DragDropEffects.Copy);
                            }
                            

                            // Once the drag has left the PC list and a mouse-up has been seen, the
                            // PC list is rebound and the marks are cleared.
                            if (leavepc && mouseup )
                            {
                                ReloadSourcePCList();
                                SelItemPCList.Clear();

                                leavepc = false;
                                mouseup = false;
                            }
                        }
                        catch { }
                    }                    
                    clickonpc = false;
                }
            }
        }
        
        /// <summary>
        /// Deselect all items on BIList with right mouse button method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right press in the PC list clears the device list's highlight.
            Listview_BIFile.SelectedIndex = -1;
        }
        
        /// <summary>
        /// Drag and Drop BI Item method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_PreviewMouseLeftButtonDownBI(object sender, MouseButtonEventArgs e)
        {
            // Blocks DropBI's outside-drop branch until the next drop resets it.
            pressedInBI = true;
            clickonbi = true;

            // Dragging from the device list needs a highlighted row and at least one marked file.
            // One blocking drag is started per marked file.
            if (Listview_BIFile.SelectedItem != null)
            {
                if (!sortbi)
                {
                    if (SelItemBIList.Count != 0)
                    {
                        FrameworkElement element = sender as FrameworkElement;
                        if (element != null)
                        {
                            if (!sortbi)
                            {
                                DataObject data = new DataObject();

                                foreach (InterialFile o in SelItemBIList)
                                {
                                    string tmpFile = FileManager.getInstance().createTmpFile(o);

                                    StringCollection strColl = new StringCollection();
                                    strColl.Add(tmpFile);
                                    data.SetFileDropList(strColl);
                                    data.SetData(o);

                                    DragDrop.DoDragDrop(element, data, DragDropEffects.Copy);
                                }
                                // After a drag that left the device list and ended with a
                                // mouse-up, the marks are dropped and the device list is requested
                                // again.
                                if (leavebi && bimouseup )
                                {
                                    SelItemBIList.Clear();
                                    bimouseup = false;
                                    FCPControler.getInstance().getFileList();
                                }
                            }
                        }
                    }                
                    clickonbi = false;
                }
            }
        }
        
        /// <summary>
        /// Deselect all items on PCList with right mouse button method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right press in the device list clears the PC list's highlight.
            Listview_PCFile.SelectedIndex = -1;
            mousedownbi = true;
        }
        
        /// <summary>
        /// Check if mouse is moved in listbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_MouseMove(object sender, MouseEventArgs e)
        {
            mousePCmove = true;
        }

        /// <summary>
        /// Check if mouse is moved in listbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_MouseMove(object sender, MouseEventArgs e)
        {
            mouseBImove = true;
        }

        /// <summary>
        /// Drop PC method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DropPC(object sender, DragEventArgs e)
        {
            // A drag from the device list is in progress when the press flag, leave flag, movement
            // and marks are all present. The marked files are then downloaded through Copy with
            // the device pane forced active.
            if (clickonbi && leavebi && mouseBImove && SelItemBIList.Count > 0)
            {
                currentcolumn = 2;
                Copy();

                leavebi = false;
                mouseBImove = false;
                pressedInBI = false;
                releasedInBI = false;
            }
            else if (!clickonpc && !clickonbi && mouseBIleave)
            {
                string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);

                if (fileNames != null)
                {
                    // Only the first file's directory is tested. If it equals the string
                    // PathManager.interialFile("") returns, the whole drop is ignored.
                    FileInfo info = new FileInfo(fileNames[0]);

                    string pathdir = info.DirectoryName;

                    string tmpdir = PathManager.interialFile("");

                    if (pathdir != tmpdir)
                    {
                        // With "always ask" on, onlybrffiles is recomputed for the conversion
                        // dialog. It ends true only if every name ends in exactly ".brf". For
                        // a.brf, b.txt, c.brf the count is 2 of 3, so it is false.
                        if (ShowTranslateModeDialog.getInstance().GetAlways() == true)
                        {
                            int brfCount = 0;

                            foreach (string file in fileNames)
                            {
                                string extension = System.IO.Path.GetExtension(file);
                                if (extension == ".brf")
                                {
                                    brfCount++;
                                }
                                if (fileNames.Length == brfCount)
                                {
                                    TranslateMode.onlybrffiles = true;
                                }
                                else
                                {
                                    TranslateMode.onlybrffiles = false;
                                }
                            }

                            ShowConversionDialog();
                        }

                        // A cancelled conversion dialog skips the whole import, and the flag is
                        // cleared for next time.
                        if (TranslateMode.resignation)
                        {
                            TranslateMode.resignation = false;
                        }
                        else
                        {
                            foreach (string filePath in fileNames)
                            {

                                string extension = System.IO.Path.GetExtension(filePath);

                                // Extensions are compared case-sensitively, so only ".txt" and
                                // ".brf" pass. "A.TXT" is reported and skipped.
                                if (extension != ".txt" && extension != ".brf")
                                {
                                    ShowMessageDialog(filePath + " " + Lang.ExtensionIncorrectMB, Lang.UnacceptableFileFormatTitleMB, false, SystemIcons.Error);
                                    continue;
                                }
                                // A name already in the local list opens the clash dialog. The
                                // choice and full path go to FileExistDIalogResult, which acts on
                                // them.
                                if (FileManager.getInstance().checkFileNameExist(System.IO.Path.GetFileName(filePath)))
                                {
                                    FileExist.fullpath = System.IO.Path.GetFullPath(filePath);

                                    FileExist.filename = System.IO.Path.GetFileName(filePath);

                                    FileExist wnd = new FileExist();
                                    wnd.Owner = Window.GetWindow(this);
                                    wnd.result = 0;
                                    wnd.ShowDialog();

                                    int choose = wnd.result;

                                    FileExistDIalogResult.getInstance().Result(false, choose, System.IO.Path.GetFullPath(filePath));                                    
                                }
                                else if (FileManager.getInstance().checkFileNameExist(System.IO.Path.GetFileName(filePath)) == false)
                                {
                                    AddtoPC(filePath);
                                }
                            }
                        }
                        // Rebinds the PC list after any outside drop that was not ignored.
                        ReloadSourcePCList();

                    }
                }

            }
        }
        
        /// <summary>
        /// Drag and Drop leave method for BI list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_DragLeave(object sender, DragEventArgs e)
        {
            leavebi = true;
        }
        
        /// <summary>
        /// Drag and Drop leave method for PC list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragLeavePC(object sender, DragEventArgs e)
        {
            leavepc = true;
        }

        

        /// <summary>
        /// PC row to restore when the PC list regains focus or a dialog closes. It is -1 when
        /// nothing is highlighted.
        /// </summary>
        private int lastSelectedPC { get; set; }

        /// <summary>
        /// Device row to restore on focus, after dialogs and after file-list refreshes. Remove sets
        /// it to -1 when the last row was deleted.
        /// </summary>
        private int lastSelectedBI { get; set; }

        /// <summary>
        /// Check when PC list get focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_GotFocus(object sender, RoutedEventArgs e)
        {
            // Marks the PC pane as active for the shared operations and enables Save, which
            // applies only to PC files.
            currentcolumn = 1;

            // The list container stops taking focus once it has it. Only Window_Loaded sets it
            // back to true.
            Listview_PCFile.Focusable = false;

            // Focus entering the list puts the highlight back on the remembered row.
            Listview_PCFile.SelectedIndex = lastSelectedPC;

            if (setpcitemforscreenreader)
            {
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_PCFile, 1);

                setpcitemforscreenreader = false;
            }

            menusave_btn.IsEnabled = true;
        }

         /// <summary>
        /// Check when BI list get focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_GotFocus(object sender, RoutedEventArgs e)
        {
            // Marks the device pane as active and disables Save.
            currentcolumn = 2;

            Listview_BIFile.SelectedIndex = lastSelectedBI;

            if (setbiitemforscreenreader)
            {
                setAllItemsforScreenReader.getInstance().SetAllNotSelected(Listview_BIFile, 2);

                setbiitemforscreenreader = false;
            }

            menusave_btn.IsEnabled = false;
        }

        /// <summary>
        /// Check SelectionChanged in PC list method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Row 0 is not stored in IndexPCItem, so selecting row 0 keeps the previous value, for
            // example 4. lastSelectedPC tracks every change, including -1.
            if (Listview_PCFile.SelectedIndex > 0)
            {
                IndexPCItem = Listview_PCFile.SelectedIndex;
            }

            lastSelectedPC = Listview_PCFile.SelectedIndex;
        }
        
        /// <summary>
        /// Check SelectionChanged in BI list method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Listview_BIFile.SelectedIndex > 0)
            {
                IndexBIItem = Listview_BIFile.SelectedIndex;
            }
        }
        
        /// <summary>
        /// Drag and Drop on BI list method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DropBI(object sender, DragEventArgs e)
        {
            // Decides between a drag from the PC pane, which uploads the marked files, and files
            // dropped from outside, which are imported to the PC and then uploaded.
            bool draggedFromPC = false;

            // clickonpc is still true here because the PC press handler is blocked in DoDragDrop.
            // The drop copies the marks with the PC pane active, and the copy dialog is then told
            // the batch came from drag-and-drop.
            if (clickonpc && leavepc && mousePCmove && SelItemPCList.Count > 0)
            {
                draggedFromPC = true;

                leavepc = false;
                mousePCmove = false;

                Copy();

                CopyDialog.startdraganddrop = true;
            }
            else if (!draggedFromPC && dragEnterBI && !copyoperation && !pressedInBI && !releasedInBI)
            {
                dragEnterBI = false;

                string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);

                if (fileNames != null)
                {
                    if (draggedFromPC == false)
                    {
                        FileInfo info = new FileInfo(fileNames[0]);

                        string pathdir = info.DirectoryName;

                        string tmpdir = PathManager.interialFile("");

                        // The directory test guards only the conversion prompt. The import below
                        // runs either way unless that prompt was cancelled.
                        if (pathdir != tmpdir)
                        {
                            if (ShowTranslateModeDialog.getInstance().GetAlways() == true)
                            {
                                int brfCount = 0;

                                foreach (string file in fileNames)
                                {
                                    string extension = System.IO.Path.GetExtension(file);
                                    if (extension == ".brf")
                                    {
                                        brfCount++;
                                    }
                                    if (fileNames.Length == brfCount)
                                    {
                                        TranslateMode.onlybrffiles = true;
                                    }
                                    else
                                    {
                                        TranslateMode.onlybrffiles = false;
                                    }
                                }

                                ShowConversionDialog();
                            }
                        }

                        if (TranslateMode.resignation)
                        {
                            TranslateMode.resignation = false;
                        }
                        else
                        {
                            foreach (string filePath in fileNames)
                            {

                                string extension = System.IO.Path.GetExtension(filePath);

                                if (extension != ".txt" && extension != ".brf")
                                {
                                    ShowMessageDialog(filePath + " " + MelleZo.Languages.Lang.ExtensionIncorrectMB, Lang.UnacceptableFileFormatTitleMB, false, SystemIcons.Error);
                                }
                            }

                            // Files with clashing names, on the PC or the device, are listed
                            // before new ones. Dropping new.txt, old.brf and x.doc, where old.brf
                            // exists, gives old.brf then new.txt. x.doc is reported and left out.
                            List<string> files = new List<string>();

                            foreach (string filePath in fileNames)
                            {
                                string extension = System.IO.Path.GetExtension(filePath);

                                if (extension == ".txt" || extension == ".brf")
                                {
                                    if (FileManager.getInstance().checkFileNameExist(System.IO.Path.GetFileName(filePath)) || isNameOnReader.getInstance().isName(System.IO.Path.GetFileName(filePath)))
                                    {
                                        files.Add(filePath);
                                    }
                                }
                            }

                            foreach (string filePath in fileNames)
                            {
                                string extension = System.IO.Path.GetExtension(filePath);

                                if (extension == ".txt" || extension == ".brf")
                                {
                                    if ((!FileManager.getInstance().checkFileNameExist(System.IO.Path.GetFileName(filePath)) && !isNameOnReader.getInstance().isName(System.IO.Path.GetFileName(filePath))))
                                    {
                                        files.Add(filePath);
                                    }
                                }
                            }

                            if(files != null)
                            {
                                FileExistDIalogResult.allAddedFilesToPC.Clear();

                                // The imported files become the PC marks, replacing earlier ones,
                                // and are uploaded without confirmation with the PC pane forced
                                // active.
                                AddtoPCPanelDialog.getInstance().AddtoPCfromDraganddrop(files);

                                SelItemPCList = AddtoPCPanelDialog.getInstance().listAddedFiles();

                                // With nothing imported, Copy would fall back to the highlighted
                                // PC row.
                                if (SelItemPCList.Count > 0)
                                {
                                    addedToReaderFromMenu = true;

                                    currentcolumn = 1;
                                    Copy();
                                }

                                // Clears the temporary list of accepted paths once the import and
                                // the upload request have run.
                                files.Clear();
                            }
                        }
                        ReloadSourcePCList();
                    }
                }
            }
            // Both device press flags are cleared after every drop, whichever branch ran.
            pressedInBI = false;
            releasedInBI = false;
        }

        /// <summary>
        /// Check if mouse is up on list box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Records the device mouse-up needed to clear marks after a drag, and re-enables
            // device drags after a sort.
            bimouseup = true;
            sortbi = false;
            mousedownbi = false;
        }

        /// <summary>
        /// Keyboard shortcuts
        /// </summary>
        private void Keyboard_Fun(object sender, KeyEventArgs e)
        {
            var itemPC = Listview_PCFile.ItemContainerGenerator.ContainerFromItem(Listview_PCFile.SelectedItem) as ListBoxItem;
            var itemBI = Listview_BIFile.ItemContainerGenerator.ContainerFromItem(Listview_BIFile.SelectedItem) as ListBoxItem;

            // F2
            if (Keyboard.IsKeyDown(Key.F2))
            {
                if (currentcolumn == 1)
                {
                    if (SelItemPCList.Count < 1)
                    {
                        ShowMessageDialog(Lang.NoItemSelectedMB, Lang.SelectedItemsListTitleMB, false, SystemIcons.Warning);
                    }
                    else if (SelItemPCList.Count >= 1)
                    {
                        Showselecteditems_list wnd = new Showselecteditems_list();
                        wnd.Setlist(SelItemPCList);
                        wnd.ShowDialog();
                    }
                }
                else if (currentcolumn == 2)
                {
                    if (SelItemBIList.Count < 1)
                    {
                        ShowMessageDialog(Lang.NoItemSelectedMB, Lang.SelectedItemsListTitleMB, false, SystemIcons.Warning);
                    }
                    else if (SelItemBIList.Count >= 1)
                    {
                        Showselecteditems_list wnd = new Showselecteditems_list();
                        wnd.Setlist(SelItemBIList);
                        wnd.ShowDialog();
                    }
                }
            }

            // F3
            if (Keyboard.IsKeyDown(Key.F3))
            {
                // F3 previews only when a PC row is highlighted, and Preview itself acts only
                // while the PC pane is active.
                if (SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile) != null)
                {
                    Preview(SingleSelectedItem.getInstance().SelectedItem(Listview_PCFile), e);
                }
            }

            // F5
            if (Keyboard.IsKeyDown(Key.F5))
            {
                Copy();
            }

            //F6
            if (Keyboard.IsKeyDown(Key.F6))
            {
                RenameFile();
            }

            // F8
            if (Keyboard.IsKeyDown(Key.F8))
            {
                Remove();
            }

            //INSERT
            if (Keyboard.IsKeyDown(Key.Insert))
            {
                // Insert toggles the mark on the highlighted row, moves the highlight down one row
                // and focuses that row's container.
                if (currentcolumn == 1)
                {
                    SelectItemsForOperations.getInstance().Select(Listview_PCFile, SelItemPCList);
                    Listview_PCFile.SelectedIndex = Listview_PCFile.SelectedIndex + 1;

                    setFocusOnSelItem(Listview_PCFile);
                }
                else if (currentcolumn == 2)
                {
                    SelectItemsForOperations.getInstance().Select(Listview_BIFile, SelItemBIList);
                    Listview_BIFile.SelectedIndex = Listview_BIFile.SelectedIndex + 1;

                    setFocusOnSelItem(Listview_BIFile);
                }
            }

            // TAB
            if (Keyboard.IsKeyDown(Key.Tab))
            {
                // Tab ends the post-rename focus mode: the device list becomes non-focusable again
                // and focus moves on.
                if (waitForListAfterRename)
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        Listview_BIFile.Focusable = false;
                    }));
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }));
                    waitForListAfterRename = false;
                }
                // Saves the current pane's row and pre-selects the other pane's remembered row, so
                // Tab arrives on it.
                if (currentcolumn == 1)
                {
                    lastSelectedPC = Listview_PCFile.SelectedIndex;

                    Listview_BIFile.SelectedIndex = lastSelectedBI;
                    setFocusOnSelItem(Listview_BIFile);
                }
                else
                {
                    if (currentcolumn == 2)
                    {
                        lastSelectedBI = Listview_BIFile.SelectedIndex;

                        Listview_PCFile.SelectedIndex = lastSelectedPC;
                        setFocusOnSelItem(Listview_PCFile);
                    }
                }
            }

            // ALT + ENTER
            if ((Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.Return)) || (Keyboard.IsKeyDown(Key.RightAlt) && Keyboard.IsKeyDown(Key.Return)))
            {
                // Alt+Enter with either Alt key shows details of the highlighted file.
                Details();
            }
        }
        
        /// <summary>
        /// Enter method in BI list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_DragEnter(object sender, DragEventArgs e)
        {
            // DropBI's outside-drop branch requires this and clears it.
            dragEnterBI = true;
        }

        /// <summary>
        /// Enter method in PC list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_DragEnter(object sender, DragEventArgs e)
        {
            dragEnterPC = true;
        }

        /// <summary>
        /// Check if mouse is out of list 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the device list cancels a pending device mouse-up, so a later drag does not
            // clear marks on a stale release.
            mouseBIleave = true;
            bimouseup = false;
        }

        /// <summary>
        /// Check if mouse enter in listbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_MouseEnter(object sender, MouseEventArgs e)
        {
            mousebienter = true;
        }

        private void tab_MouseLeave(object sender, MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// Check MouseDown event in BI list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Listview_BIFile_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Check left mouse button up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Blocks DropBI's outside-drop branch until the next drop resets it.
            releasedInBI = true;

        }

        /// <summary>
        /// Settings window (button method)
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Settings opens non-modally. A restart request from it goes through
            // ApplicationRestart.
            Settings wnd = new Settings();
            wnd.Owner = Window.GetWindow(this);
            wnd.Show();
        }

        /// <summary>
        /// Check Key Up event in PC list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_KeyUp(object sender, KeyEventArgs e)
        {
            // Any key release in the PC list clears the press flag, so a later drop is not taken
            // as a drag from this list.
            clickonpc = false;                
        }

        /// <summary>
        /// Check drag over in BI list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_DragOver(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Check Key down event in main window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // CnA SelectAll
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.A)) || (Keyboard.IsKeyDown(Key.RightCtrl) && Keyboard.IsKeyDown(Key.A)))
            {
                // Ctrl+A toggles marking all rows in the active pane, with the same messages as
                // the menu.
                SelectallItems(sender, e);
            }
        }

        /// <summary>
        /// Check Key Up event in BI list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_KeyUp(object sender, KeyEventArgs e)
        {
            // A key release in the device list clears its press flag for the drop logic.
            clickonbi = false;
        }

        /// <summary>
        /// Keyboard navigation in PC list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key name is lower-cased, so Key.D becomes "d" and Key.D1 becomes "d1".
            string key = e.Key.ToString().ToLower();

            {
                // First-letter navigation runs only while neither Ctrl key is held.
                if (Keyboard.IsKeyUp(Key.LeftCtrl) && Keyboard.IsKeyUp(Key.RightCtrl))
                {
                    FirstLetterNavigation.getInstance().SetFocus(Listview_PCFile, key);
                }

                // SPACEBAR
                if (Keyboard.IsKeyDown(Key.Space))
                {
                    SelectItemsForOperations.getInstance().Select(Listview_PCFile, SelItemPCList);
                }
            }
        }

        /// <summary>
        /// Keyboard navigation in BI list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_BIFile_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string key = e.Key.ToString().ToLower();

            // First-letter navigation here also skips the arrow keys and the Apps key, so they
            // keep their normal behaviour.
            if (Keyboard.IsKeyUp(Key.LeftCtrl) && Keyboard.IsKeyUp(Key.RightCtrl) && Keyboard.IsKeyUp(Key.Up) && Keyboard.IsKeyUp(Key.Down) && Keyboard.IsKeyUp(Key.Left) && Keyboard.IsKeyUp(Key.Right) && Keyboard.IsKeyUp(Key.Apps))
            {
                FirstLetterNavigation.getInstance().SetFocus(Listview_BIFile, key);
            }

            // SPACEBAR
            if (Keyboard.IsKeyDown(Key.Space))
            {
                SelectItemsForOperations.getInstance().Select(Listview_BIFile, SelItemBIList);
            }

            // The first key press after a rename focuses the selected row's container, then the
            // flag is consumed.
            if (waitForListAfterRenameForSetFocus)
            {
                waitForListAfterRenameForSetFocus = false;

                ListViewItem item = this.Listview_BIFile.ItemContainerGenerator.ContainerFromIndex(this.Listview_BIFile.SelectedIndex) as ListViewItem;

                if (item != null)
                {
                    item.Focus();
                }
            }
        }

        /// <summary>
        /// Paste from clipboard in PC list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Listview_PCFile_KeyDown(object sender, KeyEventArgs e)
        {
            // CnV Paste
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.V)) || (Keyboard.IsKeyDown(Key.RightCtrl) && Keyboard.IsKeyDown(Key.V)))
            {
                // Ctrl+V pastes files from the clipboard into the local list and rebinds the PC
                // list.
                ClipboardPastetoPCFileFromExplorer.getInstance().Paste();

                ReloadSourcePCList();
            }

            // CnC Copytoclipoard
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.C)) || (Keyboard.IsKeyDown(Key.RightCtrl) && Keyboard.IsKeyDown(Key.C)))
            {
                // Ctrl+C copies only the marked PC files.
                if (SelItemPCList.Count >= 1)
                {
                    ClipboardCopyFromPCFile.getInstance().Copy(SelItemPCList);
                }
            }

        }

        #region Connect menu
        /// <summary>
        /// Connect port method (button method)
        /// </summary>
        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            // Connects to the last reported port, disables Connect to prevent a second attempt,
            // and moves focus off the disabled button.
            ConnectionControler.getInstance().manualConnect(portName);

            connect_btn.IsEnabled = false;

            connect_btn.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Disconnect port method (button method)
        /// </summary>
        private void Disconnect_Click(object sender, RoutedEventArgs e)
        {
            // Asks the connection controller to close and blanks the device info labels. The
            // resulting events reset the rest of the UI.
            ConnectionControler.getInstance().manualClose();

            devicever_lbl.Dispatcher.BeginInvoke(new Action(() => {
                devicever_lbl.Content = "";
            }));
            devicesn_lbl.Dispatcher.BeginInvoke(new Action(() => {
                devicesn_lbl.Content = "";
            }));
            deviceinfo_lbl.Dispatcher.BeginInvoke(new Action(() => {
                deviceinfo_lbl.Content = "";
            }));
        }
        #endregion

        /// <summary>
        /// Shortcut Connect method
        /// </summary>
        public void ShortcutConnectCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Same as the connect button, but Connect stays enabled until events change it.
            ConnectionControler.getInstance().manualConnect(portName);
        }

        /// <summary>
        /// Shortcut Disconnect Method
        /// </summary>
        public void ShortcutDisconnectCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Same as the disconnect button: close the connection and blank the device info
            // labels.
            ConnectionControler.getInstance().manualClose();

            devicever_lbl.Dispatcher.BeginInvoke(new Action(() => {
                devicever_lbl.Content = "";
            }));
            devicesn_lbl.Dispatcher.BeginInvoke(new Action(() => {
                devicesn_lbl.Content = "";
            }));
            deviceinfo_lbl.Dispatcher.BeginInvoke(new Action(() => {
                deviceinfo_lbl.Content = "";
            }));
        }

        /// <summary>
        /// Set Focus after sort list on top button
        /// </summary>
        private void setFocusAfterSortBI()
        {
            // Focuses the last row's container, if it has been generated, then the list, and
            // highlights the last row.
            ListViewItem item = this.Listview_BIFile.ItemContainerGenerator.ContainerFromIndex(Listview_BIFile.Items.Count - 1) as ListViewItem;

            if (item != null)
            {
                item.Focus();
            }

            Keyboard.Focus(Listview_BIFile);
            Listview_BIFile.Focus();
            Listview_BIFile.SelectedIndex = Listview_BIFile.Items.Count - 1;
        }

        /// <summary>
        /// Shortcut Sort By Name Command
        /// </summary>
        public void SortbyNameCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Sort shortcuts act on the active pane: the PC pane highlights and records its last
            // row, and the device pane refocuses its last row.
            if (currentcolumn == 1)
            {
                SortList.getInstance().SortListBy(Listview_PCFile, headernamepc);
                ClearListAfterSort(SelItemPCList, sortpc);

                Listview_PCFile.SelectedIndex = FileManager.getInstance().getLocalList().Count - 1;

                lastSelectedPC = Listview_PCFile.SelectedIndex;

            }
            else if (currentcolumn == 2)
            {
                SortList.getInstance().SortListBy(Listview_BIFile, headernamebi);
                ClearListAfterSort(SelItemBIList, sortbi);

                // Invoke at ContextIdle waits while higher-priority work such as layout runs, so
                // containers for the sorted order exist before focus is set.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    setFocusAfterSortBI();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Shortcut Sort By Ext Command
        /// </summary>
        public void SortbyExtCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (currentcolumn == 1)
            {
                SortList.getInstance().SortListBy(Listview_PCFile, headerextpc);
                ClearListAfterSort(SelItemPCList, sortpc);

                Listview_PCFile.SelectedIndex = FileManager.getInstance().getLocalList().Count - 1;
                lastSelectedPC = Listview_PCFile.SelectedIndex;

            }
            else if (currentcolumn == 2)
            {
                SortList.getInstance().SortListBy(Listview_BIFile, headerextbi);
                ClearListAfterSort(SelItemBIList, sortbi);

                this.Dispatcher.Invoke((Action)(() =>
                {
                    setFocusAfterSortBI();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Shortcut Sort By Size Command
        /// </summary>
        public void SortbySizeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (currentcolumn == 1)
            {
                SortList.getInstance().SortListBy(Listview_PCFile, headersizepc);
                ClearListAfterSort(SelItemPCList, sortpc);

                Listview_PCFile.SelectedIndex = FileManager.getInstance().getLocalList().Count - 1;
                lastSelectedPC = Listview_PCFile.SelectedIndex;

            }
            else if (currentcolumn == 2)
            {
                SortList.getInstance().SortListBy(Listview_BIFile, headersizebi);
                ClearListAfterSort(SelItemBIList, sortbi);

                this.Dispatcher.Invoke((Action)(() =>
                {
                    setFocusAfterSortBI();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Shortcut Sort By Date Command
        /// </summary>
        public void SortbyDateCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (currentcolumn == 1)
            {
                SortList.getInstance().SortListBy(Listview_PCFile, headerlastmodpc);
                ClearListAfterSort(SelItemPCList, sortpc);

                Listview_PCFile.SelectedIndex = FileManager.getInstance().getLocalList().Count - 1;
                lastSelectedPC = Listview_PCFile.SelectedIndex;

            }
            else if (currentcolumn == 2)
            {
                SortList.getInstance().SortListBy(Listview_BIFile, headerlastmodbi);
                ClearListAfterSort(SelItemBIList, sortbi);

                this.Dispatcher.Invoke((Action)(() =>
                {
                    setFocusAfterSortBI();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Shortcut File Delete Command
        /// </summary>
        public void FileDeleteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The delete shortcut runs the same Remove path as the menus.
            Remove();
        }

        #endregion
    }
}
