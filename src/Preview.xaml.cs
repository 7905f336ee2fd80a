/*
 * Shows text given to Read, with the file name in the title. Read fills the window, and the close
 * button closes it.
 */
using System.Windows;
using MelleZo.Languages;

namespace MelleZo
{
    public partial class Preview : Window
    {
        public Preview()
        {
            InitializeComponent();
            Loaded += (sender, e) => content_txt.Focus();
        }

        public void Read(string content, string filename)
        {
            Title = Lang.PreviewDialogTitle + " - " + filename;
            content_txt.Text = content;
        }

        private void close_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
