/*
 * Settings dialog where the user picks the application language. The constructor fills the combo
 * box and preselects either the saved language or the one matching the thread's current culture.
 * Confirming applies the choice through SettingLanguage and compares it with the saved country
 * code. When the window unloads, the static event is raised only if that code changed, so
 * subscribers can restart the application.
 */
using System.Windows;

namespace MelleZo
{
    public partial class Settings : Window
    {
        /// <summary>
        /// Country code of the saved language, or null when none is saved, in which case any
        /// confirmed choice differs and requests a restart.
        /// </summary>
        private string deserializeCulture;
        private bool restartRequest;

        public Settings()
        {
            InitializeComponent();
            comboBox_lang.ItemsSource = SettingLanguage.GetLangList();
            comboBox_lang.DisplayMemberPath = "FullName";

            var set = new SettingLanguage();
            // Matching by FullName picks the list's own instance, so selection works even though
            // GetDeserializeCulture returns a separate object.
            if (set.GetDeserializeCulture() != null)
            {
                deserializeCulture = set.GetDeserializeCulture().CountryCode;
                foreach (SettingLanguage lang in comboBox_lang.Items)
                    if (lang.FullName == set.GetDeserializeCulture().FullName)
                    {
                        comboBox_lang.SelectedValue = lang;
                        break;
                    }
            }
            else
            {
                var cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                // Without a saved language the culture name from ToString is compared with
                // CountryCode; if nothing matches, the combo box stays empty.
                foreach (SettingLanguage lang in comboBox_lang.Items)
                    if (lang.CountryCode == cultureInfo.ToString())
                    {
                        comboBox_lang.SelectedValue = lang;
                        break;
                    }
            }
        }


        private void confirm_btn_Click(object sender, RoutedEventArgs e)
        {
            var ch = comboBox_lang.SelectedItem as SettingLanguage;
            // Nothing chosen: the language and the restart request stay as they are.
            if (ch == null)
            {
                Close();
                return;
            }
            SettingLanguage.ChangeAppLanguage(ch.Name, ch.ShortcutName, ch.CountryCode);

            if (deserializeCulture == ch.CountryCode)
                restartRequest = false;
            else
                restartRequest = true;

            Close();
        }

        public delegate void SettingsDialogWindowsUnloadAppRestart();
        /// <summary>
        /// Static, so handlers stay attached across dialog instances and must be removed by whoever
        /// added them.
        /// </summary>
        public static event SettingsDialogWindowsUnloadAppRestart SettingsDialogWindowsUnloadAppRestartEvent;

        /// <summary>
        /// Raising the event on unload rather than on confirm means it fires only after the dialog
        /// has closed.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (restartRequest)
                SettingsDialogWindowsUnloadAppRestartEvent?.Invoke();
        }
    }
}
