/*
 * Builds itself in the constructor from MessageDialogManager's static fields, so a new
 * MessageDialogManager must be made just before each dialog. Its buttons write the answer back to
 * MessageDialogManager.Result.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace MelleZo
{
    /// <summary>
    /// Shows the message MessageDialogManager keeps, with OK, or OK and Cancel for a yes/no
    /// question, and leaves the answer there.
    /// </summary>
    public partial class MessageDialog : Window
    {
        public MessageDialog()
        {
            InitializeComponent();
            Title = MessageDialogManager.Title;
            message_txt.Text = MessageDialogManager.Message;
            // The System.Drawing icon is turned into a WPF image through its handle. With no icon
            // the image stays empty.
            if (MessageDialogManager.DialogIcon != null)
                icon_img.Source = Imaging.CreateBitmapSourceFromHIcon(MessageDialogManager.DialogIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            if (!MessageDialogManager.YesNo)
                no_btn.Visibility = Visibility.Collapsed;
            Loaded += (sender, e) => message_txt.Focus();
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            // Closing by the title bar skips both handlers, so Result keeps the -1 that the
            // manager set.
            MessageDialogManager.Result = 1;
            Close();
        }

        private void no_btn_Click(object sender, RoutedEventArgs e)
        {
            MessageDialogManager.Result = 2;
            Close();
        }
    }
}
