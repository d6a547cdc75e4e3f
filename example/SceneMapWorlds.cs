using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        // The map's world scenes MapWorld000..MapWorld024 (MapWorldManager loads them additively by name;
        // names repeat every 25 worlds), after the six scenes of the build.
        public const int FIRST_MAP_WORLD_SCENE = 6;

        static void RegisterMapWorlds()
        {
            for (int i = 0; i < UnlockManager.UNIQUE_WORLDS; i++)
            {
                EngineHost.AddScene(FIRST_MAP_WORLD_SCENE + i, "MapWorld" + i.ToString("D3"), BuildMapWorld);
            }
            // The wall on the first locked gate and the gate's opening effect (GateItem loads "GateOpening").
            EngineHost.AddPrefab("Map/GateWall", () => new GameObject("GateWall", typeof(SpriteRenderer)));
            EngineHost.AddPrefab("GateOpening", () =>
            {
                GameObject g = new GameObject("GateOpening", typeof(Animator), typeof(GateOpening));
                GateOpening opening = g.GetComponent<GateOpening>();
                opening.lightSpawner = Child(g, "Light", typeof(PrefabSpawner)).GetComponent<PrefabSpawner>();
                opening.childSpawner = Child(g, "Birds", typeof(PrefabSpawner)).GetComponent<PrefabSpawner>();
                return g;
            });
        }

        // The SpriteLoader's map art (kept from scene 2): one level-button set, a view (top background, music,
        // wall colour) for each region of 20 levels (regions 0..250, one past each of the 251 gates; the looks
        // repeat every 25 worlds, as the world scenes do), and the gate wall.
        static readonly string[] RegionClips = { "Farm12", "Forest", "Snow", "Desert" };
        static readonly WallColor[] RegionWalls = { WallColor.GRAY, WallColor.WHITE, WallColor.BLACK, WallColor.BLUE };

        static void MapArt(SpriteLoader sprites)
        {
            sprites.levelSprites = new[] { new SpriteLoader.LevelButtonThemeSet { theme = LevelButtonTheme.Default, lockedLevel = new Sprite { name = "level-locked" }, unlockedLevel = new Sprite { name = "level-unlocked" } } };
            sprites.views = new SpriteLoader.GameView[251];
            for (int i = 0; i < sprites.views.Length; i++)
            {
                sprites.views[i] = new SpriteLoader.GameView { levelButton = LevelButtonTheme.Default, wallColor = RegionWalls[i % RegionWalls.Length],
                    topBgName = "upper-world-" + (i % UnlockManager.UNIQUE_WORLDS + 1).ToString("D2"), bgClipName = RegionClips[i % RegionClips.Length] };
            }
            sprites.effects = sprites.effects ?? new SpriteLoader.Effects();
            sprites.effects.gateWall = Resources.Load<GameObject>("Map/GateWall");
        }

        // One world: 20 level buttons on a zigzag path up the world, and the gate at its top.
        static void BuildMapWorld()
        {
            GameObject root = new GameObject("MapWorld");
            GameObject content = Child(root, "Content");
            GameObject path = Child(content, "Levels");
            SelectLevel[] buttons = new SelectLevel[UnlockManager.WORLD_SIZE];
            for (int i = 0; i < buttons.Length; i++)
            {
                GameObject b = Child(path, (i + 1) + ".Level", typeof(Button));
                b.transform.localPosition = new Vector3(i % 2 == 0 ? -1.2f : 1.2f, -7f + i * 0.7f, 0f);
                SelectLevel level = b.AddComponent<SelectLevel>();
                level.btn = b.GetComponent<Button>();
                level.bgroundSprite = Child(b, "Bg", typeof(Image), typeof(Animation)).GetComponent<Image>();
                level.MapName = Child(b, "Name", typeof(TextMeshProUGUI), typeof(WelrinorText)).GetComponent<WelrinorText>();
                GameObject stars = Child(b, "Stars", typeof(LevelStars));
                Set(stars.GetComponent<LevelStars>(), "stars", new[] { Child(stars, "Star1"), Child(stars, "Star2"), Child(stars, "Star3") });
                level.StarContainer = stars.GetComponent<LevelStars>();
                buttons[i] = level;
            }
            MapWorld world = root.AddComponent<MapWorld>();
            world.content = content;
            Set(world, "levelBtns", buttons);
            // The gate prefab: its label sits under Art/Frame, the third child of the frame is the coming-soon sign.
            GameObject gate = Child(root, "Gate", typeof(GateItem));
            gate.transform.localPosition = new Vector3(0f, 7.4f, 0f);
            GameObject frame = Child(Child(gate, "Art"), "Frame");
            Child(frame, "Left");
            Child(frame, "Label", typeof(TextMeshPro));
            Child(frame, "ComingSoon");
        }
    }
}
