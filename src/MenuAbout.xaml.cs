/*
 * A plain modal about box. Focus moves to its content label on load, and OK closes it.
 */
using System.Windows;

namespace MelleZo
{
    public partial class MenuAbout : Window
    {
        public MenuAbout()
        {
            InitializeComponent();
            Loaded += (sender, e) => content_lbl.Focus();
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
