/*
 * Shows the progress of a batch of uploads or downloads run by the FCPControler singleton, and
 * lets the user confirm or abort it. The constructor stores the window as the static _instance and
 * subscribes to the controller's progress events, and the static forwarders pass controller events
 * to that instance while it exists. Progress handlers work out the current file number from how
 * many files remain, then update the labels and the bar. fcpEvents counts successes and errors
 * against OperationListLength, which a caller sets before the transfer, and enables OK once the
 * batch ends. Unloading resets the counters, unsubscribes, raises CopyWindowsUnloadEvent and
 * clears _instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using MelleZo.Languages;

namespace MelleZo
{
	public partial class CopyDialog : Window
	{
		/// <summary>
		/// Handlers for CopyWindowsUnloadEvent take no arguments.
		/// </summary>
		public delegate void CopyWindowsUnload();

		/// <summary>
		/// Raised from Window_Unloaded after the counters are reset and the controller events are
		/// removed; because it is static, subscribers stay attached across dialog instances.
		/// </summary>
		public static event CopyWindowsUnload CopyWindowsUnloadEvent;

		/// <summary>
		/// Window-style index and system-menu flag, read and written in ToolWindow_Loaded through
		/// GetWindowLong and SetWindowLong.
		/// </summary>
		private const Int32 GWL_STYLE = (-16);
		private const Int32 WS_SYSMENU = 0x80000;


		[DllImport("user32.dll", SetLastError = true)]
		static extern Int32 GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll")]
		static extern Int32 SetWindowLong(IntPtr hWnd, int nIndex, Int32 dwNewLong);

		/// <summary>
		/// The dialog the static forwarders reach; a newly constructed dialog replaces it here, and
		/// it is set to null on unload, so events that arrive later are dropped.
		/// </summary>
		static CopyDialog _instance;
		bool portDisconnected = false;
		int successcopy = 0;
		int errorcopy = 0;
		/// <summary>
		/// Static, so it is shared with callers through OperationListLength; reset to zero by
		/// clearvar.
		/// </summary>
		static int operationListLength = 0;
		bool abort = false;
		/// <summary>
		/// One-based position of the file being transferred, recomputed on each progress event and
		/// compared with operationListLength to detect the last file.
		/// </summary>
		int currentFileNumber { get; set; } = 0;

		public static bool startdraganddrop { get; set; }

		public CopyDialog()
		{
			InitializeComponent();
			_instance = this;
			init();
			Loaded += ToolWindow_Loaded;
		}

		public void init()
		{
			// uninit removes these handlers by building new delegates with the same target and
			// method, which delegate equality matches.
			FCPControler.getInstance().UploadProcessEvent += new FCPControler.UploadProcessDel(MainWindow_UploadProcessEvent);
			FCPControler.getInstance().DownloadProcessEvent += new FCPControler.DownloadProcessDel(MainWindow_DownloadProcessEvent);
		}
		public void uninit()
		{
			FCPControler.getInstance().UploadProcessEvent -= new FCPControler.UploadProcessDel(MainWindow_UploadProcessEvent);
			FCPControler.getInstance().DownloadProcessEvent -= new FCPControler.DownloadProcessDel(MainWindow_DownloadProcessEvent);
		}


		void ToolWindow_Loaded(object sender, RoutedEventArgs e)
		{
			var hwnd = new WindowInteropHelper(this).Handle;
			// The window handle exists only once the window is loaded, so the style is changed
			// here. Clearing WS_SYSMENU removes the title-bar menu and close button, leaving OK,
			// Abort or a port disconnect as the ways out.
			SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);//This code disable closing form, button X, on toolWindow.

			pb.Focus();
		}

		public static void fcpEventsstatic(FCPEvent fcp_event)
		{
			if(_instance != null)
			{
				_instance.fcpEvents(fcp_event);
			}
		}

		/// <summary>
		/// A batch ends successfully when the successes reach the expected count with no errors.
		/// For example, with operationListLength 3 and three OK events, 3 - 3 == 0 shows success.
		/// With one earlier error, an OK on file 3 instead shows the error text with "(1)".
		/// </summary>
		private void fcpEvents(FCPEvent fcp_event)
		{
			if(fcp_event.Type == FCPEvent.EventType.et_UploadFileOK)
			{
				successcopy++;
				if(operationListLength - successcopy == 0 && errorcopy == 0)
				{
					pb.Dispatcher.BeginInvoke(new Action(() => { pb.Value = 100; }));
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = Lang.CopyDialogCopySuccessful; }));
					Dispatcher.BeginInvoke(new Action(() => { FileProgress_lbl.Content = "100 %"; }));
					Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = true; }));
					Dispatcher.BeginInvoke(new Action(() => { abort_btn.IsEnabled = false; }));
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Focus(); }));
					// Reloads the controller's file list once the batch has finished.
					FCPControler.getInstance().getFileList();
				}
				else if(currentFileNumber == operationListLength && errorcopy >= 1)
				{
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = Lang.CopyDialogCopyError + " (" + errorcopy + ")"; }));
					Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = true; }));
					Dispatcher.BeginInvoke(new Action(() => { abort_btn.IsEnabled = false; }));
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Focus(); }));
					FCPControler.getInstance().getFileList();
				}
			}

			if(fcp_event.Type == FCPEvent.EventType.et_DownloadFileOK)
			{
				successcopy++;
				if(operationListLength - successcopy == 0 && errorcopy == 0)
				{
					pb.Dispatcher.BeginInvoke(new Action(() => { pb.Value = 100; }));
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = Lang.CopyDialogCopySuccessful; }));
					Dispatcher.BeginInvoke(new Action(() => { FileProgress_lbl.Content = "100 %"; }));
					Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = true; }));
					Dispatcher.BeginInvoke(new Action(() => { abort_btn.IsEnabled = false; }));
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Focus(); }));
					FCPControler.getInstance().getFileList();
				}
				else if(currentFileNumber == operationListLength && errorcopy >= 1)
				{
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = Lang.CopyDialogCopyError + " (" + errorcopy + ")"; }));
					Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = true; }));
					Dispatcher.BeginInvoke(new Action(() => { abort_btn.IsEnabled = false; }));
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Focus(); }));
					FCPControler.getInstance().getFileList();
				}

			}
			else if(fcp_event.Type == FCPEvent.EventType.et_DownloadFileError)
			{
				errorcopy++;
				// This test always holds after the increment, so the first error shows the error
				// text and enables OK at once, even before the batch ends.
				if(errorcopy >= 1)
				{
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = Lang.CopyDialogCopyError; }));
					Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = true; }));
				}
				if(currentFileNumber == operationListLength && errorcopy >= 1)
				{
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = Lang.CopyDialogCopyError + " (" + errorcopy + ")"; }));
					Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = true; }));
					Dispatcher.BeginInvoke(new Action(() => { abort_btn.IsEnabled = false; }));
					Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Focus(); }));
					FCPControler.getInstance().getFileList();
				}
			}
			else if(fcp_event.Type == FCPEvent.EventType.et_PortDisconnected)
			{
				// The close is queued on the dispatcher, and the flag set next stops later upload
				// errors from updating the closing window.
				Dispatcher.BeginInvoke(new Action(() => { Close(); }));
				portDisconnected = true;
			}
			else if(fcp_event.Type == FCPEvent.EventType.et_UploadFileError)
			{
				errorcopy++;
				if(portDisconnected == false)
				{
					if(currentFileNumber == operationListLength && errorcopy >= 1)
					{
						Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = Lang.CopyDialogCopyError + " (" + errorcopy + ")"; }));
						Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = true; }));
						Dispatcher.BeginInvoke(new Action(() => { abort_btn.IsEnabled = false; }));
						Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Focus(); }));
						FCPControler.getInstance().getFileList();
					}
					else if(errorcopy >= 1)
					{
						Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = Lang.CopyDialogCopyError; }));
					}
				}

			}
		}

		/// <summary>
		/// Resets only the counters; currentFileNumber and abort keep their values.
		/// </summary>
		public void clearvar()
		{
			successcopy = 0;
			errorcopy = 0;
			operationListLength = 0;
		}

		public static int OperationListLength
		{
			get
			{
				return operationListLength;
			}
			set
			{
				// Zero or negative values are ignored, so the previous length stays.
				if(value > 0)
				{
					operationListLength = value;
				}
			}
		}

		public static void MainWindow_UploadProcessEventstatic(int index, int size)
		{
			if(_instance != null)
			{
				// The third argument is ignored by the handler.
				_instance.MainWindow_UploadProcessEvent(index, size, 0);
			}
		}

		public static void MainWindow_DownloadProcessEventstatic(int index, int size)
		{
			if(_instance != null)
			{
				_instance.MainWindow_DownloadProcessEvent(index, size, 0);
			}
		}


		void MainWindow_UploadProcessEvent(int index, int size, int count)
		{
			FCPInfo tmp = FCPControler.getInstance().prepareStateInfo();
			// For example, with operationListLength 5 and numberFilesToUpload reporting 3,
			// currentFileNumber is (5 - 3) + 1 = 3, shown as "[3/5]".
			currentFileNumber = (operationListLength - tmp.numberFilesToUpload()) + 1;
			// Integer percentage of the current file, so index 512 of size 2048 gives 25 %. A size
			// of zero throws DivideByZeroException.
			FileProgress_lbl.Dispatcher.BeginInvoke(new Action(() => { FileProgress_lbl.Content = (index * 100 / size) + " %"; }));
			FileName_lbl.Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = "[" + currentFileNumber + "/" + operationListLength + "] " + NameFromGuidOnReader.currentOperationFileName(); }));
			pb.Dispatcher.BeginInvoke(new Action(() => { pb.Maximum = 100; }));
			// The bar is scaled by 101 instead of 100: 512 * 101 / 2048 = 25.
			pb.Dispatcher.BeginInvoke(new Action(() => { pb.Value = index * 101 / size; }));
			// OK stays disabled while a file is moving, and fcpEvents enables it again at the end
			// of the batch or on an error.
			Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = false; }));
		}

		void MainWindow_DownloadProcessEvent(int index, int size, int count)
		{
			FCPInfo tmp = FCPControler.getInstance().prepareStateInfo();
			// Same derivation as the upload handler, but counting the files left to download.
			currentFileNumber = (operationListLength - tmp.numberFilesToDownload()) + 1;
			FileProgress_lbl.Dispatcher.BeginInvoke(new Action(() => { FileProgress_lbl.Content = (index * 100 / size) + " %"; }));
			FileName_lbl.Dispatcher.BeginInvoke(new Action(() => { FileName_lbl.Content = "[" + currentFileNumber + "/" + operationListLength + "] " + NameFromGuidOnReader.currentOperationFileName(); }));
			pb.Dispatcher.BeginInvoke(new Action(() => { pb.Maximum = 100; }));
			pb.Dispatcher.BeginInvoke(new Action(() => { pb.Value = index * 101 / size; }));
			Dispatcher.BeginInvoke(new Action(() => { ok_btn.IsEnabled = false; }));
		}

		private void ok_btn_Click(object sender, RoutedEventArgs e)
		{
			FileExist.operationcount = 0;
			Close();
		}

		private void abort_btn_Click(object sender, RoutedEventArgs e)
		{
			FileExist.operationcount = 0;
			// Asks the controller to stop and records the abort, so getAbort reports it after the
			// window has closed.
			FCPControler.getInstance().abort();
			abort = true;
			Close();
		}

		public bool getAbort()
		{
			return abort;
		}

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			// The counters are cleared before CopyWindowsUnloadEvent fires, and _instance is
			// cleared last so forwarders stop reaching this window.
			clearvar();
			uninit();
			if(CopyWindowsUnloadEvent != null)
			{
				CopyWindowsUnloadEvent();
			}
			_instance = null;
		}
	}
}
