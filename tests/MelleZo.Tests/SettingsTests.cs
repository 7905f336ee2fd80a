/*
 * Checks that translate-mode and language settings, saved through their classes, read back
 * unchanged in the empty folders each test starts with.
 */
using System.IO;
using Xunit;

namespace MelleZo.Tests
{
    public class SettingsTests : TestEnvironment
    {
        [Fact]
        public void TranslateModeIsSavedAndReadBack()
        {
            // With nothing saved yet, reading must throw; ThrowsAny accepts any exception type.
            Assert.ThrowsAny<System.Exception>(() => TranslateModeSerializer.getInstance().Deserialize());

            // Arguments run method, table, tag, always-ask, matching the getters checked after
            // Deserialize.
            TranslateModeSerializer.getInstance().Serialize(2, 1, 0, true);
            TranslateModeSerializer.getInstance().Deserialize();
            Assert.Equal(2, TranslateModeSerializer.getInstance().getSaveMethod());
            Assert.Equal(1, TranslateModeSerializer.getInstance().getSaveTable());
            Assert.Equal(0, TranslateModeSerializer.getInstance().getSaveTag());
            Assert.True(TranslateModeSerializer.getInstance().getAlwaysAsk());
        }

        [Fact]
        public void LanguageIsSavedAndReadBack()
        {
            Assert.Null(new SettingLanguage().GetDeserializeCulture());
            SettingLanguage polish = SettingLanguage.GetLangList()[1];
            SettingLanguage.ChangeAppLanguage(polish.Name, polish.ShortcutName, polish.CountryCode);

            // A new instance reads the stored culture, so the values come from the save, not from
            // polish.
            SettingLanguage read = new SettingLanguage().GetDeserializeCulture();
            Assert.Equal("Polish PL", read.FullName);
            Assert.Equal("pl-PL", read.CountryCode);
        }
    }
}
