/*
 * Covers the theme gallery opened from the map scene. Players page through the character and enemy
 * tabs there, select unlocked entries and see locked ones with their unlock level and progress.
 * Gallery writes MaxUnlockedLevel to ObscuredPrefs before boot, goes from the home screen to scene
 * 4, clears the log and presses the theme button. Tap presses a button found by name under
 * themePlane, then runs 30 steps so the page updates before the next check. The last tests check
 * that saved choices are read back at boot and that a level spawns the chosen character.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    public class ThemeTests
    {
        // A player at the given level opens the theme gallery from the map's theme button.
        static ThemeUI Gallery(int maxLevel)
        {
            // The level is written before boot, so the unlock checks see it.
            Boot.Home(() => ObscuredPrefs.SetInt("MaxUnlockedLevel", maxLevel));
            Boot.Find<HomeCanvas>().Play();
            Boot.ToScene(4);
            // The log is cleared here, so later exception checks cover only the gallery.
            Boot.Log.Clear();
            Boot.Find<ThemeButton>().FireClick();
            EngineHost.Step(30);
            return Boot.Find<ThemeUI>();
        }

        static void Tap(ThemeUI ui, string button)
        {
            // Buttons are found by child name under themePlane, so the names passed in must match
            // the hierarchy.
            ui.themePlane.transform.Find(button).GetComponent<Button>().onClick.Invoke();
            EngineHost.Step(30);
        }

        [Fact]
        public void GalleryPagesCharactersSelectsAnUnlockedOneAndKeepsLockedOnesLocked()
        {
            // At level 25 the character tab opens on Random, which is already the selection.
            ThemeUI ui = Gallery(25);
            Assert.True(ui.themePlane.gameObject.activeSelf);
            Assert.Equal("Characters", ui.tabText.Get());
            Assert.Equal("Random", ui.nameText.Get());
            Assert.True(ui.selectedObj.activeSelf);

            Tap(ui, "Next");
            Assert.Equal("Foxy", ui.nameText.Get());
            // The Spine skeleton asset's name tells which character is previewed.
            Assert.Equal("PlrChar1", ui.themePlane.GetComponentInChildren<SkeletonGraphic>().skeletonDataAsset.name);
            Tap(ui, "Select");
            Assert.Equal(CharacterTheme.PlrChar1, BubbleThemeManager.Instance.charTheme);
            // Selecting updates the theme manager and saves the enum value under CharacterTheme.
            // The page then shows selected and hides the select button.
            Assert.Equal((int)CharacterTheme.PlrChar1, ObscuredPrefs.GetInt("CharacterTheme"));
            Assert.True(ui.selectedObj.activeSelf);
            Assert.False(ui.selectObj.activeSelf);
            // The button's icon follows the choice (the first character wears the santa icon at Christmas).
            Assert.Equal(SeasonalPackManager.Instance.IsChristmas ? "Santa" : "Icon_PlrChar1", Boot.Find<CharacterThemeIcon>().GetComponent<Image>().sprite.name);

            // PlrChar2 opens at level 45: its locked icon, the level and the progress from level 0.
            Tap(ui, "Next");
            Assert.Equal("Squirrel", ui.nameText.Get());
            Assert.True(ui.lockObj.activeSelf);
            Assert.False(ui.selectObj.activeSelf);
            // For a locked entry the lock object and unlock level show and the select button is
            // hidden. The private unlockImgMat, read by reflection, has a fill of 25 / 45 ≈ 0.556,
            // compared to three decimals.
            Assert.Equal("Level 45", ui.lockDesc.Get());
            Assert.Equal("Locked_PlrChar7", ui.lockedImg.sprite.name);
            Assert.Equal(25f / 45f, ((Material)typeof(ThemeUI).GetField("unlockImgMat", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui)).GetFloat("_Fill"), 3);
            // Paging to a locked entry leaves the saved character unchanged.
            Assert.Equal(CharacterTheme.PlrChar1, BubbleThemeManager.Instance.charTheme);
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void PagingWrapsAroundBothEndsOfATab()
        {
            ThemeUI ui = Gallery(25);
            // Prev from the first entry wraps to the last one, Chipmunk, and Next from there wraps
            // back to Random.
            Tap(ui, "Prev");
            Assert.Equal("Chipmunk", ui.nameText.Get());
            Tap(ui, "Next");
            Assert.Equal("Random", ui.nameText.Get());
        }

        [Fact]
        public void EnemyTabShowsThePreviewAndSavesTheChosenEnemy()
        {
            ThemeUI ui = Gallery(25);
            Tap(ui, "TabDRAGON");
            Assert.Equal("Enemies", ui.tabText.Get());
            // The pressed tab button is expected to show its selected sprite.
            TabButton tab = ui.themePlane.transform.Find("TabDRAGON").GetComponent<TabButton>();
            Assert.Same(tab.selected, tab.GetComponent<Image>().sprite);
            Tap(ui, "Next");
            Assert.Equal("Gremlin", ui.nameText.Get());
            // The enemy preview is the one active item among CharactersUI's dragon items, and it
            // must hold its item.
            DragonThemeDisplayItem shown = Array.Find(CharactersUI.Instance.myDragons, d => d.gameObject.activeSelf);
            Assert.Equal(EnemyTheme.Minion_First, shown.me);
            Assert.NotNull(shown.item);
            Tap(ui, "Select");
            Assert.Equal((int)EnemyTheme.Minion_First, ObscuredPrefs.GetInt("DragonTheme"));
            Assert.True(ui.selectedObj.activeSelf);

            // The mini boss opens at level 50: no select button.
            Tap(ui, "Next");
            // Three more Next taps reach Mini Boss. It is locked for a level-25 player, so neither
            // the select nor the selected object shows.
            Tap(ui, "Next");
            Tap(ui, "Next");
            Assert.Equal("Mini Boss", ui.nameText.Get());
            Assert.True(ui.lockObj.activeSelf);
            Assert.False(ui.selectObj.activeSelf || ui.selectedObj.activeSelf);

            Tap(ui, "Close");
            // Close hides the gallery plane.
            Assert.False(ui.themePlane.gameObject.activeSelf);
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void SavedThemesAreReadBackAndAMissingChoiceIsRandom()
        {
            // Both choices are saved before boot and must be in the theme manager once the home
            // screen is up.
            Boot.Home(() =>
            {
                ObscuredPrefs.SetInt("CharacterTheme", (int)CharacterTheme.PlrChar3);
                ObscuredPrefs.SetInt("DragonTheme", (int)EnemyTheme.Boss);
            });
            Assert.Equal(CharacterTheme.PlrChar3, BubbleThemeManager.Instance.charTheme);
            Assert.Equal(EnemyTheme.Boss, BubbleThemeManager.Instance.dragTheme);

            // A second boot without saved choices falls back to Random for both, and Random is
            // written back under DragonTheme.
            Boot.Home();
            Assert.Equal(CharacterTheme.Random, BubbleThemeManager.Instance.charTheme);
            Assert.Equal(EnemyTheme.Random, BubbleThemeManager.Instance.dragTheme);
            Assert.Equal((int)EnemyTheme.Random, ObscuredPrefs.GetInt("DragonTheme"));
        }

        [Fact]
        public void RandomCharacterCyclesThroughTheUnlockedCharacters()
        {
            // Level 250 unlocks the characters Random cycles through. Eight samples taken 31 steps
            // apart must together show exactly these three skeletons, compared as a sorted set.
            ThemeUI ui = Gallery(250);
            SkeletonGraphic view = ui.themePlane.GetComponentInChildren<SkeletonGraphic>();
            Assert.Equal("Random", ui.nameText.Get());
            var shown = new System.Collections.Generic.SortedSet<string>();
            for (int i = 0; i < 8; i++)
            {
                shown.Add(view.skeletonDataAsset.name);
                EngineHost.Step(31);
            }
            Assert.Equal(new[] { "PlrChar1", "PlrChar2", "PlrChar3" }, shown);
        }

        [Fact]
        public void LevelSpawnsTheChosenCharacterFromItsPrefab()
        {
            Boot.Home(() => ObscuredPrefs.SetInt("CharacterTheme", (int)CharacterTheme.PlrChar2));
            Boot.Find<HomeCanvas>().Play();
            // After Play the test goes straight to scene 5, the level.
            Boot.ToScene(5);
            CharacterItem character = LevelCharacterManager.Instance.selectedCharacter;
            Assert.Equal(CharacterTheme.PlrChar2, character.me);
            Assert.Equal("PlrChar2", character.transform.parent.name);
            // The chosen character sits under a parent named after its theme, and calling Spawn
            // again returns that same instance.
            Assert.Same(character, character.GetComponentInParent<CharacterItemSpawner>().Spawn());
        }
    }
}
