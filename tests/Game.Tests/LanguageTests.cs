using System;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;
using rowIds = Google2u.Localization.rowIds;

namespace Game.Tests
{
    public class LanguageTests
    {
        // A first run on a phone set to the given language (the setting is put back afterwards).
        static void HomeOn(SystemLanguage system, Action prefs = null)
        {
            try
            {
                Boot.Home(() =>
                {
                    Application.systemLanguage = system;
                    prefs?.Invoke();
                });
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        static string Label(string name)
        {
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void FirstRunTakesTheSystemLanguageAndSavesIt()
        {
            HomeOn(SystemLanguage.Spanish);
            Assert.Equal("ES", TextStrings.Instance.LanguageCode);
            Assert.Equal("Español", TextStrings.Instance.LanguageValue);
            Assert.Equal("ES", PlayerPrefs.GetString("LanguageCode"));
            Assert.Equal("Jugar", Label("PlayLabel"));
            Assert.Equal("Música: Sonido", Label("MusicSound"));
            Assert.Equal("LogoNonEnglish", GameObject.Find("Logo").GetComponent<Image>().sprite.name);
            Assert.Null(GameObject.Find("EnglishBanner"));
            Assert.NotNull(GameObject.Find("TranslatedBanner"));
        }

        [Fact]
        public void SavedChoiceWinsOverTheSystemAndAnUnlistedSystemLanguageKeepsEnglish()
        {
            HomeOn(SystemLanguage.Spanish, () => PlayerPrefs.SetString("LanguageCode", "EN"));
            Assert.Equal("EN", TextStrings.Instance.LanguageCode);
            Assert.Equal("Play", Label("PlayLabel"));
            Assert.NotSame(Boot.Find<ImageLocalization>().nonEnglish, GameObject.Find("Logo").GetComponent<Image>().sprite);

            HomeOn(SystemLanguage.French);
            Assert.Equal("EN", TextStrings.Instance.LanguageCode);
            Assert.Equal("Music: Sound", Label("MusicSound"));
        }

        [Fact]
        public void LanguagePopupListsTheLanguagesAndTheChosenOneSwitchesTheLabels()
        {
            Boot.Home();
            Boot.Log.Clear();
            PopupCanvas.Instance.Show(PopupCanvas.PopupType.SETTING);
            EngineHost.Step(30);
            Assert.Equal("English", GameObject.Find("CurrentLanguage").GetComponent<Text>().text);
            GameObject.Find("Language").GetComponent<LanguageUIButton>().FireClick();
            EngineHost.Step(30);

            LanguageUIContent content = Boot.Find<LanguageUIContent>();
            LanguageButton[] choices = content.parent.GetComponentsInChildren<LanguageButton>();
            Assert.Equal(new[] { "English", "Español" }, Array.ConvertAll(choices, b => b.displayText.Get()));
            Assert.False(content.buttonPrefab.gameObject.activeSelf);

            choices[1].FireClick();
            EngineHost.Step(30);
            Assert.False(content.gameObject.activeSelf);
            Assert.Equal("ES", PlayerPrefs.GetString("LanguageCode"));
            Assert.Equal("Español", GameObject.Find("CurrentLanguage").GetComponent<Text>().text);
            Assert.Equal("Jugar", Label("PlayLabel"));
            Assert.Equal("Música: Sonido", Label("MusicSound"));
            Assert.Null(GameObject.Find("EnglishBanner"));
            Assert.NotNull(GameObject.Find("TranslatedBanner"));

            // Opened again, the same list is reused and English switches back.
            GameObject.Find("Language").GetComponent<LanguageUIButton>().FireClick();
            EngineHost.Step(30);
            Assert.Equal(2, content.parent.childCount);
            content.parent.GetComponentsInChildren<LanguageButton>()[0].FireClick();
            EngineHost.Step(30);
            Assert.Equal("Play", Label("PlayLabel"));
            Assert.NotNull(GameObject.Find("EnglishBanner"));
            Assert.Null(GameObject.Find("TranslatedBanner"));
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void UnknownLanguageCodeKeepsTheCurrentLanguageAndRaisesNoChange()
        {
            Boot.Home();
            TextStrings.Instance.Initialize("ES");
            int changes = 0;
            Action count = () => changes++;
            TextStrings.LanguageChanged += count;
            try
            {
                TextStrings.Instance.Initialize("FR");
            }
            finally
            {
                TextStrings.LanguageChanged -= count;
            }
            Assert.Equal(0, changes);
            Assert.Equal("ES", TextStrings.Instance.LanguageCode);
            Assert.Equal("ES", PlayerPrefs.GetString("LanguageCode"));
            Assert.Equal("Jugar", Label("PlayLabel"));
        }

        [Fact]
        public void TextsAndFormatsFollowTheLanguageAndAnUnknownIdIsReported()
        {
            Boot.Home();
            Assert.Equal("3 paints added!", TextStrings.GetFmt(rowIds.ID_SPLASH_ADDED, 3));
            TextStrings.Instance.Initialize("ES");
            Assert.Equal("¡3 pinturas añadidas!", TextStrings.GetFmt(rowIds.ID_SPLASH_ADDED, 3));
            Assert.Equal("Nivel", TextStrings.Get("ID_LEVEL"));

            Assert.Equal("ES", TextStrings.Get("ID_NO_SUCH_TEXT"));
            Assert.Contains(Boot.Log, l => l == "Error: TextString Id is invalid: ID_NO_SUCH_TEXT");
        }

        [Fact]
        public void EveryTextHasItsTranslationAndTheSamePlaceholders()
        {
            Google2u.Localization table = Google2u.Localization.Instance;
            foreach (rowIds id in Enum.GetValues(typeof(rowIds)))
            {
                Google2u.LocalizationRow row = table.GetRow(id);
                Assert.Equal(Google2u.Localization.ColumnCodes.Length, row.Length);
                if (id > rowIds.HEADER_VALUE_5)
                    Assert.False(string.IsNullOrEmpty(row[1]), id + " has no translation");
                if (id > rowIds.HEADER_VALUE_5)
                    for (int i = 0; i < 3; i++)
                        Assert.True(row[0].Contains("{" + i + "}") == row[1].Contains("{" + i + "}"), id + " placeholder " + i);
            }
        }
    }
}
