using System.Windows.Controls;

namespace MelleZo
{
    /// <summary>
    /// The highlighted row of a list, null when there is none.
    /// </summary>
    class SingleSelectedItem
    {
        private static SingleSelectedItem instance;

        public static SingleSelectedItem getInstance()
        {
            if (instance == null)
                instance = new SingleSelectedItem();
            return instance;
        }

        public InterialFile SelectedItem(ListView listView)
        {
            return listView.SelectedItem as InterialFile;
        }
    }
}
