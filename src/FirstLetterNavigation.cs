using System;
using System.Windows.Controls;

namespace MelleZo
{
    /// <summary>
    /// A letter or digit key moves to the next row whose name begins with it, round to the top.
    /// </summary>
    class FirstLetterNavigation
    {
        private static FirstLetterNavigation instance;

        public static FirstLetterNavigation getInstance()
        {
            if (instance == null)
                instance = new FirstLetterNavigation();
            return instance;
        }

        /// <summary>
        /// The key is the lowercase name of a WPF key: "a", or "d1" for the digit 1.
        /// </summary>
        public void SetFocus(ListView listView, string key)
        {
            if (key.Length == 2 && key[0] == 'd' && Char.IsDigit(key[1]))
                key = key.Substring(1);
            if (key.Length != 1)
                return;
            int count = listView.Items.Count;
            for (int step = 1; step <= count; step++)
            {
                int index = (listView.SelectedIndex + step + count) % count;
                InterialFile file = listView.Items[index] as InterialFile;
                if (file != null && file.Name.StartsWith(key, StringComparison.OrdinalIgnoreCase))
                {
                    listView.SelectedIndex = index;
                    listView.ScrollIntoView(file);
                    ListViewItem row = listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
                    if (row != null)
                        row.Focus();
                    return;
                }
            }
        }
    }
}
