using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MelleZo
{
    /// <summary>
    /// Asks the method and table that translate the files added next, and whether to ask again
    /// before each add.
    /// </summary>
    public partial class TranslateMode : Window
    {
        /// <summary>
        /// Set by the caller when only .brf files are added: then only method 1 (BRF) is offered.
        /// </summary>
        public static bool onlybrffiles;

        /// <summary>
        /// Set when the dialog is left without OK; the caller resets it.
        /// </summary>
        public static bool resignation;

        private bool confirmed;

        public TranslateMode()
        {
            InitializeComponent();
            List<TranslateMethod> methods = TranslationDicManager.getInstance().getMethods();
            method_cb.ItemsSource = onlybrffiles ? methods.FindAll(m => m.ID == 1) : methods;
            method_cb.SelectedItem = methods.Find(m => m.ID == TranslationDicManager.DefaultID.Method);
            if (method_cb.SelectedIndex < 0)
                method_cb.SelectedIndex = 0;
            always_chb.IsChecked = ShowTranslateModeDialog.getInstance().GetAlways();
            Loaded += (sender, e) => method_cb.Focus();
        }

        private void method_cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TranslateMethod method = method_cb.SelectedItem as TranslateMethod;
            table_cb.ItemsSource = method == null ? null : method.getTables();
            if (method != null)
                table_cb.SelectedItem = method.getTables().Find(t => t.ID == TranslationDicManager.DefaultID.Table && method.ID == TranslationDicManager.DefaultID.Method);
            if (table_cb.SelectedIndex < 0)
                table_cb.SelectedIndex = 0;
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            TranslateMethod method = method_cb.SelectedItem as TranslateMethod;
            TranslateTable table = table_cb.SelectedItem as TranslateTable;
            if (method == null || table == null)
                return;
            bool always = always_chb.IsChecked == true;
            TranslationDicManager.DefaultID = new TranslatorID((byte)method.ID, (ushort)table.ID, 0);
            TranslateModeSerializer.getInstance().Serialize(method.ID, table.ID, 0, always);
            ShowTranslateModeDialog.getInstance().SetAlways(always);
            confirmed = true;
            Close();
        }

        private void cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            resignation = !confirmed;
        }
    }
}
