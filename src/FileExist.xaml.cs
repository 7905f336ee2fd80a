using System.Windows;
using MelleZo.Languages;

namespace MelleZo
{
    /// <summary>
    /// A file of the same name is already at the destination: result 1 replaces it, 2 gives the
    /// new file another name, 3 skips it.
    /// </summary>
    public partial class FileExist : Window
    {
        public static string filename;
        /// <summary>
        /// Path of a file being added from outside, shown when set; cleared on close.
        /// </summary>
        public static string fullpath;
        public static bool copytoreader;
        public static bool copytopc;
        /// <summary>
        /// Conflicts shown since the copy dialog last closed.
        /// </summary>
        public static int operationcount;

        public int result;

        public FileExist()
        {
            InitializeComponent();
            operationcount++;
            string where = copytoreader ? Lang.FileExistDialogExistsOnReader : copytopc ? Lang.FileExistDialogExistsOnPC : Lang.FileExistDialogExists;
            info_txt.Text = Lang.FileExistDialogFile + " " + filename + " " + where + (string.IsNullOrEmpty(fullpath) ? "" : "\n" + fullpath);
            Loaded += (sender, e) => info_txt.Focus();
        }

        private void replace_btn_Click(object sender, RoutedEventArgs e)
        {
            result = 1;
            Close();
        }

        private void rename_btn_Click(object sender, RoutedEventArgs e)
        {
            result = 2;
            Close();
        }

        private void skip_btn_Click(object sender, RoutedEventArgs e)
        {
            result = 3;
            Close();
        }

        /// <summary>
        /// Closed with no choice counts as skip; the direction and path are for this one showing.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            if (result == 0)
                result = 3;
            copytoreader = false;
            copytopc = false;
            fullpath = null;
        }
    }
}
