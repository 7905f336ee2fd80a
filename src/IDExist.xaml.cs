using System.Windows;
using MelleZo.Languages;

namespace MelleZo
{
    /// <summary>
    /// The file is already at the destination with the same GUID, and is not copied.
    /// </summary>
    public partial class IDExist : Window
    {
        public static string filename;
        /// <summary>
        /// Its name there, null when the names match.
        /// </summary>
        public static string filenameondestinationlist;

        public IDExist()
        {
            InitializeComponent();
            Loaded += (sender, e) =>
            {
                info_txt.Text = Lang.FileExistDialogFile + " " + filename + " " +
                    (filenameondestinationlist == null ? Lang.FileExistDialogExists : Lang.FileExistDialogExistsID + " " + filenameondestinationlist);
                info_txt.Focus();
            };
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
