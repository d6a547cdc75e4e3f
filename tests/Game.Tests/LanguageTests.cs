/*
 * Boots the home scene on a chosen system language and checks which language code is picked, saved
 * and shown: labels, the logo sprite, the banners, unicode font and colour, and the settings
 * language popup. `HomeOn` sets the system language inside the boot callback, so it is in place
 * before the text table chooses a language. It then resets it to English. Other tests switch
 * language directly with `TextStrings.Instance.Initialize` or change the shared localization rows,
 * and undo that in `finally`.
 */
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
            // The reset happens in `finally` so that a failed boot does not leave a later test on
            // a foreign system language.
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
            // Reads the legacy UI text of the scene object with that name.
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void FirstRunTakesTheSystemLanguageAndSavesIt()
        {
            // A fresh save on a Spanish phone picks ES, saves the code, and swaps the logo and
            // banners for their non-English versions.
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

        // A Chinese phone's first run: Chinese texts, the unicode colour at home and the unicode font on the map's life timer.
        [Fact]
        public void ChinesePhoneFirstRunShowsChineseTextsInTheUnicodeFont()
        {
            HomeOn(SystemLanguage.Chinese);
            Assert.Equal("ZH", PlayerPrefs.GetString("LanguageCode"));
            Assert.True(TextStrings.Instance.IsUnicode);
            Assert.Equal("开始", Label("PlayLabel"));
            Assert.Equal("音乐: 音效", Label("MusicSound"));
            Assert.Equal(Color.blue, Boot.Find<UnicodeFontColorController>().GetComponent<TMPro.TextMeshProUGUI>().color);

            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(5);
            Boot.Find<NewBallHelper>().CloseTutorial();
            GameplayController game = Boot.Find<GameplayController>();
            // Marking all birds rescued wins the level, so the map is reached through the normal
            // win path; the win menu must appear within 600 steps.
            game.allBirdRescued = true;
            Assert.True(EngineHost.RunUntil(() => game.gameSceneController.WinMenu.activeSelf, 600));
            game.gameSceneController.CloseWinMenu();
            Boot.ToScene(4);
            WelrinorText timer = GameObject.Find("LifeTimer").GetComponentInChildren<UnicodeManualText>();
            Assert.Equal("已满", timer.Get());
            Assert.Same(TextStrings.Instance.unicodeFont, timer.GetFont());

            // Another Chinese setting with no column of its own falls back to simplified Chinese.
            HomeOn(SystemLanguage.ChineseTraditional);
            Assert.Equal(Communicator.DEFAULT_CHINESE_CODE, TextStrings.Instance.LanguageCode);
            Assert.Equal("开始", Label("PlayLabel"));
        }

        [Fact]
        public void SavedChoiceWinsOverTheSystemAndAnUnlistedSystemLanguageKeepsEnglish()
        {
            // A saved EN is applied after the Spanish system setting and takes priority over it,
            // keeping the white text colour and the English logo.
            HomeOn(SystemLanguage.Spanish, () => PlayerPrefs.SetString("LanguageCode", "EN"));
            Assert.Equal("EN", TextStrings.Instance.LanguageCode);
            Assert.Equal("Play", Label("PlayLabel"));
            Assert.Equal(Color.white, Boot.Find<UnicodeFontColorController>().GetComponent<TMPro.TextMeshProUGUI>().color);
            Assert.NotSame(Boot.Find<ImageLocalization>().nonEnglish, GameObject.Find("Logo").GetComponent<Image>().sprite);

            // German has no column in the sheet, so English stays selected.
            HomeOn(SystemLanguage.German);
            Assert.Equal("EN", TextStrings.Instance.LanguageCode);
            Assert.Equal("Music: Sound", Label("MusicSound"));
        }

        [Fact]
        public void LanguagePopupListsTheLanguagesAndTheChosenOneSwitchesTheLabels()
        {
            Boot.Home();
            // The log is cleared so that the exception check at the end covers only this test.
            Boot.Log.Clear();
            Boot.Settings();
            EngineHost.Step(30);
            Assert.Equal("English", GameObject.Find("CurrentLanguage").GetComponent<Text>().text);
            GameObject.Find("Language").GetComponent<LanguageUIButton>().FireClick();
            EngineHost.Step(30);

            LanguageUIContent content = Boot.Find<LanguageUIContent>();
            LanguageButton[] choices = content.parent.GetComponentsInChildren<LanguageButton>();
            // One button for each listed column, in sheet order; the prefab they are cloned from
            // stays hidden.
            Assert.Equal(new[] { "English", "Español", "Français", "中文", "简体中文" }, Array.ConvertAll(choices, b => b.displayText.Get()));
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
            // Five children after reopening means the buttons were reused, not added a second
            // time.
            Assert.Equal(5, content.parent.childCount);
            content.parent.GetComponentsInChildren<LanguageButton>()[0].FireClick();
            EngineHost.Step(30);
            Assert.Equal("Play", Label("PlayLabel"));
            Assert.NotNull(GameObject.Find("EnglishBanner"));
            Assert.Null(GameObject.Find("TranslatedBanner"));
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        // A sheet column that has a label but only the placeholder code gets no button.
        [Fact]
        public void LanguagePopupSkipsAColumnWhoseCodeIsAPlaceholder()
        {
            Boot.Home();
            var rows = Google2u.Localization.Instance.Rows;
            Google2u.LocalizationRow codes = rows[(int)rowIds.HEADER_CODE];
            // The shared rows are changed in place, so the original code row is kept and put back
            // in `finally`; this replacement marks the fifth column with the placeholder "Null".
            rows[(int)rowIds.HEADER_CODE] = new Google2u.LocalizationRow("EN", "ES", "FR", "ZH", "Null");
            try
            {
                Boot.Settings();
                EngineHost.Step(30);
                GameObject.Find("Language").GetComponent<LanguageUIButton>().FireClick();
                EngineHost.Step(30);
                LanguageButton[] choices = Boot.Find<LanguageUIContent>().parent.GetComponentsInChildren<LanguageButton>();
                Assert.Equal(new[] { "English", "Español", "Français", "中文" }, Array.ConvertAll(choices, b => b.displayText.Get()));
            }
            finally
            {
                rows[(int)rowIds.HEADER_CODE] = codes;
            }
        }

        [Fact]
        public void UnknownLanguageCodeKeepsTheCurrentLanguageAndRaisesNoChange()
        {
            Boot.Home();
            // ES is set first so that a rejected code can be seen to leave it in place.
            TextStrings.Instance.Initialize("ES");
            int changes = 0;
            Action count = () => changes++;
            TextStrings.LanguageChanged += count;
            try
            {
                TextStrings.Instance.Initialize("DE");
            }
            finally
            {
                // The handler is removed even if `Initialize` throws, so later tests do not count
                // its calls.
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

            // An unknown id returns the current language code, here ES, and logs this exact error
            // line.
            Assert.Equal("ES", TextStrings.Get("ID_NO_SUCH_TEXT"));
            Assert.Contains(Boot.Log, l => l == "Error: TextString Id is invalid: ID_NO_SUCH_TEXT");
        }
    }
}
