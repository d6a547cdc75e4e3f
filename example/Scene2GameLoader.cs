using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildGameLoader()
        {
            // nav: the game's art registries (kept), the scene-bound creatures and the per-scene activator roots.
            Kept("SpriteLoader", typeof(SpriteLoader));
            // map: the level buttons' art, the views by region and the gate wall.
            MapArt(Object.FindObjectOfType<SpriteLoader>());
            Kept("SpineLoader", typeof(SpineLoader));
            SetThemeArt(); // themes: the registries' theme art
            // The bubbles' art by colour id - 1 (1 yellow, 2 pink, 3 green), as the quest tasks show them.
            Kept("BubbleHolder", typeof(BubbleHolder)).GetComponent<BubbleHolder>().BubbleSprites = new[] { new Sprite { name = "BubbleYellow" }, new Sprite { name = "BubblePink" }, new Sprite { name = "BubbleGreen" } };
            GameObject creatures = new GameObject("GameSceneLoader");
            GameSceneLoader sceneLoader = creatures.AddComponent<GameSceneLoader>();
            sceneLoader.birds = new[] { Child(creatures, "Bird") };
            sceneLoader.animals = new[] { Child(creatures, "Animal") };
            Activator("MenuObjects", WelrinorSceneActivator.LevelEnum.MENU);
            Activator("MapObjects", WelrinorSceneActivator.LevelEnum.MAP);
            Activator("GameObjects", WelrinorSceneActivator.LevelEnum.GAME);
            // shop: the level-up art (one a stage) that the LevelUp products show.
            SpriteLoader art = Object.FindObjectOfType<SpriteLoader>();
            art.itemSprites = art.itemSprites ?? new SpriteLoader.ItemSprites();
            art.itemSprites.levelUp = new[] { new Sprite { name = "LevelUp1" }, new Sprite { name = "LevelUp2" }, new Sprite { name = "LevelUp3" } };
        }

        // nav: a WelrinorSceneActivator root whose content shows only in its scene.
        static WelrinorSceneActivator Activator(string name, WelrinorSceneActivator.LevelEnum level)
        {
            GameObject go = new GameObject(name);
            WelrinorSceneActivator activator = go.AddComponent<WelrinorSceneActivator>();
            activator.myLevel = level;
            activator.content = new[] { Child(go, "Content") };
            return activator;
        }
    }
}
