using System.Collections.Generic;
using System.Windows;

namespace MelleZo
{
    public partial class Showselecteditems_list : Window
    {
        public Showselecteditems_list()
        {
            InitializeComponent();
            Loaded += (sender, e) =>
            {
                items_list.SelectedIndex = 0;
                items_list.Focus();
            };
        }

        /// <summary>
        /// Shows the names of a copy of the list, so later changes to the caller's list do not
        /// reach the open window.
        /// </summary>
        public void Setlist(List<InterialFile> files)
        {
            items_list.ItemsSource = new List<InterialFile>(files);
        }

        private void close_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
