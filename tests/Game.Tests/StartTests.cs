/*
 * Checks that boot runs from the loader scenes to the home screen at build index 3. It does this
 * once through Boot.Home, once by running the example program, and once by starting the engine by
 * hand and stepping it. Boot.Log holds the logged lines, and the tests use it to check the order
 * of scene loads and that no line starting with Exception was logged. They also check that the
 * Loader is gone, that the loading curtain is hidden once the home canvas shows, and that the
 * service singletons from the first scenes survive.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoaderBootsToTheHomeScreen()
        {
            Boot.Home();
            // Build index 3 is the scene the example logs as Menu.
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Boot.Find<HomeCanvas>().gameObject.activeInHierarchy);
            Assert.False(Boot.Find<WelrinorLoading>().content.activeSelf);
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }

        // A1 as started: `dotnet run --project example` logs the scenes 1, 2, 3 in turn and exits 0 on the home screen.
        [Fact]
        public void TheExampleRunLogsEachSceneAndExitsZero()
        {
            Boot.Fresh();
            // The log is cleared after Fresh so the indexes below see only this run's lines.
            Boot.Log.Clear();
            // Main gets the argument "600" and must return 0.
            Assert.Equal(0, Example.Program.Main(new[] { "600" }));
            int ui = Boot.Log.IndexOf("Log: example: scene 1 (UILoader) loaded, Single");
            int game = Boot.Log.IndexOf("Log: example: scene 2 (GameLoader) loaded, Single");
            int home = Boot.Log.IndexOf("Log: example: scene 3 (Menu) loaded, Single");
            // The start coroutine must log before scene 1, then scenes 1, 2 and 3 in order. On
            // failure the whole log becomes the assertion message.
            Assert.True(Boot.Log.IndexOf("Log: StartGameCoroutine") < ui && ui < game && game < home, string.Join("\n", Boot.Log));
            // The API's offline initialisation is expected only after scene 1 has loaded.
            Assert.True(Boot.Log.IndexOf("Log: MogasAPI.Initialize: offline") > ui);
            Assert.Null(Boot.Find<Loader>());
            Assert.True(Boot.Find<HomeCanvas>().gameObject.activeInHierarchy);
        }

        // The services of scenes 1 and 2 outlive the single loads that follow them; the home screen waits for the curtain.
        [Fact]
        public void ServiceScenesSurviveAndHomeWaitsBehindTheCurtain()
        {
            Boot.Fresh();
            // Scenes are registered and the engine is started at scene 0 by hand, instead of
            // through Boot.Home, so the state between loads can be checked.
            Example.Scenes.Register();
            EngineHost.Start(0);
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 3, 600));
            EngineHost.Step(2);
            // Two steps after scene 3 becomes active, the home canvas does not exist yet and the
            // loading content is still shown.
            Assert.False(Boot.Find<HomeCanvas>() != null);
            Assert.True(Boot.Find<WelrinorLoading>().content.activeSelf);
            // Once the Loader has been destroyed, within 120 steps, the curtain is down and the
            // home canvas is active.
            Assert.True(EngineHost.RunUntil(() => Boot.Find<Loader>() == null, 120));
            Assert.True(Boot.Find<HomeCanvas>().gameObject.activeInHierarchy);
            Assert.False(Boot.Find<WelrinorLoading>().content.activeSelf);
            // These singletons come from scenes 1 and 2 and must still have instances after the
            // later single-mode loads.
            Assert.True(PopupCanvas.HasInstance && WelrinorDialog.HasInstance && WelrinorToast.HasInstance);
            Assert.True(SpriteLoader.HasInstance && SpineLoader.HasInstance && BubbleHolder.HasInstance && BaseManager.HasInstance);
            Assert.NotNull(Boot.Find<GameSceneLoader>());
        }
    }
}
