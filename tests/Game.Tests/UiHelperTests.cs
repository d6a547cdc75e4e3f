/*
 * Builds each small UI helper by hand on top of the booted home screen, fills its fields directly
 * or by reflection, then steps the engine to check what the helper did. The helpers are tweens,
 * pooling, image blinkers, delayed and state-following activation, screen-size layout, button
 * forwarding, the countdown, the shake and the top bar. Make returns an inactive object, so fields
 * can be set before Awake and OnEnable run at SetActive(true). On and Under create active objects
 * at once. Dispose puts the screen back to 1080x1920 after each test, because the resolution test
 * changes Screen.width and Screen.height.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

namespace Game.Tests
{
    // The small UI helpers, placed on the home screen as the scenes that hold them would, with their inspector values.
    public class UiHelperTests : IDisposable
    {
        public void Dispose()
        {
            Screen.width = 1080;
            Screen.height = 1920;
        }

        // An inactive object with these components; Show() (SetActive) runs their Awake/OnEnable once the values are set.
        static GameObject Make(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// The object is active at once, so each component's Awake and OnEnable run inside the
        /// constructor, before any field can be set.
        /// </summary>
        static GameObject On(string name, params Type[] components) { return new GameObject(name, components); }

        static GameObject Under(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            // A child's active state in the hierarchy follows its parent's, so children under a
            // Make object stay inactive until it is shown.
            go.transform.SetParent(parent.transform);
            return go;
        }

        static void Set(object component, string field, object value)
        {
            // Writes public or private instance fields by name. The field must exist on the
            // component's runtime type, because GetField returns null otherwise and the call then
            // fails.
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }

        /// <summary>
        /// Each read gives a new linear 0-to-1 curve, so progress equals elapsed fraction and
        /// midpoints are predictable.
        /// </summary>
        static AnimationCurve Line { get { return AnimationCurve.Linear(0, 0, 1, 1); } }

        [Fact]
        public void TweensReachTheirEndValues()
        {
            Boot.Home();
            TweenPosition path = On("Path", typeof(TweenPosition)).GetComponent<TweenPosition>();
            Set(path, "animCurve", Line);
            bool done = false;
            // This three-point path lasts 1 second. After 130 steps the callback has run and the
            // transform rests on the last point.
            path.Tween(new List<Vector3> { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 20, 0) }, 1f, () => done = true);
            EngineHost.Step(130);
            Assert.True(done);
            Assert.Equal(new Vector3(10, 20, 0), path.transform.localPosition);
            // Pressing B is expected to play the path back to its start.
            EngineHost.PressKey(KeyCode.B);
            EngineHost.Step(130);
            Assert.Equal(Vector3.zero, path.transform.localPosition);

            _TweenPosition axes = Make("Axes", typeof(_TweenPosition)).GetComponent<_TweenPosition>();
            foreach (string curve in new[] { "animCurveX", "animCurveY", "animCurveZ" }) Set(axes, curve, Line);
            Set(axes, "deactiveOnEnd", true);
            // The object is still inactive from Make, but Tween is expected to show it. With
            // deactiveOnEnd set, after 190 steps it rests on (5, 6, 7) and has hidden itself.
            axes.Tween(new List<Vector3> { Vector3.zero, Vector3.one, new Vector3(3, 3, 3), new Vector3(5, 6, 7) }, 2f);
            Assert.True(axes.gameObject.activeSelf);
            EngineHost.Step(190);
            Assert.False(axes.gameObject.activeSelf);
            Assert.Equal(new Vector3(5, 6, 7), axes.transform.localPosition);

            TweenScale scale = On("Scale", typeof(TweenScale)).GetComponent<TweenScale>();
            Set(scale, "animCurve", Line);
            // A 0.5 second scale from 1 to 2 ends within 35 steps. ReverseTween brings it back to
            // 1 in the same time, and afterwards IsTweening is false.
            scale.StartTween(Vector3.one, 2 * Vector3.one, 0.5f);
            EngineHost.Step(35);
            Assert.Equal(2 * Vector3.one, scale.transform.localScale);
            scale.ReverseTween();
            EngineHost.Step(35);
            Assert.Equal(Vector3.one, scale.transform.localScale);
            Assert.False(scale.IsTweening);

            // The fade starts as soon as On creates it. The number starts when Number is shown
            // holding 14000.
            Image faded = On("Fade", typeof(Image), typeof(TweenImageAlpha)).GetComponent<Image>();
            Text number = Make("Number", typeof(Text), typeof(TweenNumber)).GetComponent<Text>();
            number.text = "14000";
            number.gameObject.SetActive(true);
            EngineHost.Step(60);
            // After 60 steps the text is mid-count, strictly between 1 and 13999.
            Assert.InRange(int.Parse(number.text), 1, 13999);
            EngineHost.Step(130);
            Assert.Equal(0f, faded.canvasRenderer.GetAlpha());
            // After 130 more steps the image is fully transparent and the text shows 14000 again.
            Assert.Equal("14000", number.text);
        }

        // Tweens started in a scene loaded after the first keep their own clock, a path takes its duration in all, and a fade restarts on each enable.
        [Fact]
        public void TweensKeepTheirDurationAndFadeAgainOnEachEnable()
        {
            Boot.Home();
            TweenScale scale = On("Scale", typeof(TweenScale)).GetComponent<TweenScale>();
            Set(scale, "animCurve", Line);
            // Started after the boot scenes have loaded.
            scale.StartTween(Vector3.one, 2 * Vector3.one, 0.5f);
            EngineHost.Step(15);
            // After 15 steps x must be partway, between 1.2 and 1.8. That rules out a tween that
            // jumps to its end or never starts.
            Assert.InRange(scale.transform.localScale.x, 1.2f, 1.8f);

            bool done = false;
            _TweenPosition axes = Make("Axes", typeof(_TweenPosition)).GetComponent<_TweenPosition>();
            foreach (string curve in new[] { "animCurveX", "animCurveY", "animCurveZ" }) Set(axes, curve, Line);
            axes.Tween(new List<Vector3> { Vector3.zero, Vector3.one, new Vector3(3, 3, 3) }, 1f, () => done = true);
            // The same 65 steps that cover a one-second delay below are enough for both segments
            // of this three-point path.
            EngineHost.Step(65);
            Assert.True(done);

            Image faded = On("Fade", typeof(Image), typeof(TweenImageAlpha)).GetComponent<Image>();
            EngineHost.Step(90);
            // The visible alpha is the image colour's alpha times the renderer's alpha. After 90
            // steps it is near half.
            Assert.InRange(faded.color.a * faded.canvasRenderer.GetAlpha(), 0.4f, 0.6f);
            faded.gameObject.SetActive(false);
            // Hiding and showing the image again restarts the fade, so one step later the renderer
            // alpha is back near 1.
            faded.gameObject.SetActive(true);
            EngineHost.Step(1);
            Assert.InRange(faded.canvasRenderer.GetAlpha(), 0.9f, 1f);
        }

        // A released pool object is handed out again, and a star recycled to the top starts its fall afresh.
        [Fact]
        public void PoolAndStarsReuseTheirObjects()
        {
            Boot.Home();
            PoolManager pool = On("Pool", typeof(PoolManager)).GetComponent<PoolManager>();
            pool.Prefab = On("Rocket");
            // One step lets the pool start before it is used.
            EngineHost.Step(1);
            GameObject rocket = pool.InstantiateObj(Vector3.one);
            pool.Destroy(rocket);
            // Destroy hands the rocket back to the pool. The next InstantiateObj returns that same
            // object, shown again and moved, and the pool holds only one child.
            Assert.Same(rocket, pool.InstantiateObj(new Vector3(2, 0, 0)));
            Assert.True(rocket.activeSelf);
            Assert.Equal(new Vector3(2, 0, 0), rocket.transform.position);
            Assert.Equal(1, pool.transform.childCount);

            GameObject star = On("Star", typeof(Rigidbody2D), typeof(StarParticle));
            EngineHost.Step(1);
            star.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -600);
            // The star is placed below the bottom at y -900 with a downward speed of 600.
            star.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -900);
            EngineHost.Step(1);
            // One step later it has been moved back up into 200..300 and its vertical speed reset
            // to 0, so the fall starts over.
            Assert.InRange(star.GetComponent<RectTransform>().anchoredPosition.y, 200, 300);
            Assert.Equal(0f, star.GetComponent<Rigidbody2D>().velocity.y);
        }

        [Fact]
        public void BlinkerCyclesItsImagesUntilDisabled()
        {
            Boot.Home();
            Sprite[] sprites = { Resources.Load<Sprite>("b/0"), Resources.Load<Sprite>("b/1"), Resources.Load<Sprite>("b/2") };
            GameObject go = Make("Blink", typeof(Image), typeof(ImageBlinker));
            go.GetComponent<ImageBlinker>().images = sprites;
            go.SetActive(true);
            Image image = go.GetComponent<Image>();
            // The first change, to the second sprite, is seen after 32 steps. After that each 30
            // steps advance one sprite, wrapping from the third back to the first.
            EngineHost.Step(32);
            Assert.Same(sprites[1], image.sprite);
            EngineHost.Step(30);
            Assert.Same(sprites[2], image.sprite);
            EngineHost.Step(30);
            Assert.Same(sprites[0], image.sprite);
            go.SetActive(false);
            EngineHost.Step(60);
            // After the object is hidden, 60 steps leave the sprite unchanged, so the cycle stops
            // with the object.
            Assert.Same(sprites[0], image.sprite);

            CharacterThemeImageBlinker character = Make("Char", typeof(Image), typeof(CharacterThemeImageBlinker)).GetComponent<CharacterThemeImageBlinker>();
            character.me = CharacterTheme.PlrChar2;
            DragonImageBlinker dragon = Make("Dragon", typeof(Image), typeof(DragonImageBlinker)).GetComponent<DragonImageBlinker>();
            dragon.me = EnemyTheme.Boss;
            character.gameObject.SetActive(true);
            dragon.gameObject.SetActive(true);
            EngineHost.Step(60);
            Assert.Equal("GameCharacters/PlrChar2/Images/Normal/", character.folderPath);
            // The themed blinkers build folderPath from their me value: character images under
            // GameCharacters/…/Images/Normal/ and enemy images under Dragons/…/Images/Idle/.
            Assert.Equal("Dragons/Boss/Images/Idle/", dragon.folderPath);
        }

        [Fact]
        public void DelayedHelpersSwitchTheirTargetsAfterTheDelay()
        {
            Boot.Home();
            GameObject shown = On("Shown"), hidden = On("Hidden"), late = On("Late");
            Animator animator = On("Anim", typeof(Animator)).GetComponent<Animator>();
            GameObject go = Make("Delayed", typeof(DelayedEnable), typeof(DelayedDisable), typeof(DelayedAnimator));
            DelayedEnable enable = go.GetComponent<DelayedEnable>();
            enable.delay = 1f;
            enable.toEnable = new[] { shown };
            DelayedDisable disable = go.GetComponent<DelayedDisable>();
            disable.delay = 1f;
            disable.toDisable = new[] { hidden };
            go.GetComponent<DelayedAnimator>().animators = new[] { animator };
            hidden.SetActive(false);
            // All three delayed helpers share one object and a 1 second delay.
            go.SetActive(true);
            Assert.False(shown.activeSelf);
            // On enable each helper first sets its targets to the opposite state. shown, which On
            // made active, goes off, and hidden comes back on even though it was just turned off.
            Assert.True(hidden.activeSelf);
            Assert.False(animator.enabled);
            EngineHost.Step(65);
            Assert.True(shown.activeSelf);
            Assert.False(hidden.activeSelf);
            // After 65 steps the delay has passed: shown is on, hidden is off and the animator is
            // enabled.
            Assert.True(animator.enabled);

            // Disabled before the delay ends: the target stays off.
            DelayedEnable cancelled = Make("Cancelled", typeof(DelayedEnable)).GetComponent<DelayedEnable>();
            cancelled.delay = 1f;
            cancelled.toEnable = new[] { late };
            cancelled.gameObject.SetActive(true);
            // Hidden after 30 steps, before the delay ends.
            EngineHost.Step(30);
            cancelled.gameObject.SetActive(false);
            EngineHost.Step(60);
            // late, which On made active, was switched off on enable and no later switch comes.
            Assert.False(late.activeSelf);
        }

        [Fact]
        public void StateHelpersFollowTheirObject()
        {
            Boot.Home();
            GameObject a = On("A"), b = On("B"), c = On("C"), d = On("D");
            a.SetActive(false);
            c.SetActive(false);
            GameObject go = Make("States", typeof(ToggleObjects), typeof(ManageGameObjectState));
            go.GetComponent<ToggleObjects>().toEnable = new[] { a };
            go.GetComponent<ToggleObjects>().toDisable = new[] { b };
            Set(go.GetComponent<ManageGameObjectState>(), "enableObjects", new[] { c });
            Set(go.GetComponent<ManageGameObjectState>(), "disableObjects", new[] { d });
            go.SetActive(true);
            // Starting from a off, b on, c off and d on, showing the object turns each enable list
            // on and each disable list off.
            Assert.Equal(new[] { true, false, true, false }, new[] { a.activeSelf, b.activeSelf, c.activeSelf, d.activeSelf });
            go.SetActive(false);
            // Hiding the object reverses both lists.
            Assert.Equal(new[] { false, true, false, true }, new[] { a.activeSelf, b.activeSelf, c.activeSelf, d.activeSelf });
        }

        [Fact]
        public void ResolutionHelpersFollowTheScreenAspect()
        {
            Boot.Home();
            GameObject min = On("Min"), max = On("Max");
            GameObject go = Make("Layout", typeof(MultiResolution), typeof(ResolutionItem), typeof(ResolutionLayout));
            go.GetComponent<ResolutionItem>().minObj = min;
            go.GetComponent<ResolutionItem>().maxObj = max;
            VerticalLayoutGroup group = Under(go, "Group", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
            ResolutionLayout layout = go.GetComponent<ResolutionLayout>();
            Set(layout, "layoutGroup", group);
            Set(layout, "minSpacing", new Vector2(10, 0));
            Set(layout, "maxSpacing", new Vector2(30, 0));
            Set(layout, "maxPosition", new Vector3(0, 50, 9));
            GameObject pos = Under(go, "Pos", typeof(ResolutionPositioner)), icon = Under(go, "Icon", typeof(IconHighlightController));
            Set(pos.GetComponent<ResolutionPositioner>(), "iphonePos", new Vector2(5, 6));
            Set(icon.GetComponent<IconHighlightController>(), "minOverlayAnchor", new Vector2(7, 8));
            go.SetActive(true);
            EngineHost.Step(2);
            // A 1080x1920 phone: the phone end of each lerp, and the narrow item.
            Assert.Equal(1080f / 1152f, go.transform.localScale.x, 4);
            // The scale x is 1080 / 1152 = 0.9375 and the narrow minObj shows. Here the phone
            // takes the max spacing of 30 and the x, y of maxPosition, (0, 50). The positioner and
            // the highlight take their iphonePos and minOverlayAnchor values.
            Assert.True(min.activeSelf && !max.activeSelf);
            Assert.Equal(30f, group.spacing, 3);
            Assert.Equal(new Vector2(0, 50), group.GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(new Vector2(5, 6), pos.GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(new Vector2(7, 8), icon.GetComponent<RectTransform>().anchoredPosition);
            // A 1536x2048 tablet: the tablet end, and the wide item.
            Screen.width = 1536;
            Screen.height = 2048;
            // Hiding and showing again makes the helpers read the new screen size in OnEnable,
            // with no step needed. At 1536x2048 the wide maxObj shows and spacing takes the min
            // value of 10.
            go.SetActive(false);
            go.SetActive(true);
            Assert.True(max.activeSelf && !min.activeSelf);
            Assert.Equal(10f, group.spacing, 3);
        }

        [Fact]
        public void ButtonHelpersForwardAndDelayClicks()
        {
            Boot.Home();
            int bound = 0, forwarded = 0, overlaid = 0, overlayed = 0;
            GameObject close = On("Close", typeof(Button), typeof(WelrinorButtonInteractable));
            GameObject binderGo = Make("Binder", typeof(ButtonEventBinder));
            Set(binderGo.GetComponent<ButtonEventBinder>(), "button", close.GetComponent<WelrinorButtonInteractable>());
            binderGo.SetActive(true);
            // One step after the binder starts, the bound button is not interactable.
            EngineHost.Step(1);
            Assert.False(close.GetComponent<WelrinorButtonInteractable>().IsInteractable);
            binderGo.GetComponent<ButtonEventBinder>().BindEvent(() => bound++, 1f);
            // BindEvent's 1 second delay has passed after 65 steps. The button is then
            // interactable and a click runs the handler once.
            EngineHost.Step(65);
            Assert.True(close.GetComponent<WelrinorButtonInteractable>().IsInteractable);
            close.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, bound);

            WelrinorButtonInteractable target = On("Target", typeof(Button), typeof(WelrinorButtonInteractable)).GetComponent<WelrinorButtonInteractable>();
            target.AddOnClick(() => forwarded++);
            DuplicateButton dup = On("Dup", typeof(Button), typeof(DuplicateButton)).GetComponent<DuplicateButton>();
            dup.dupButton = target;
            // The duplicate's click is forwarded to the target's handler.
            dup.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, forwarded);
            target.IsInteractable = false;
            EngineHost.Step(40);
            // Once the target is not interactable and 40 steps have passed, clicks on the
            // duplicate no longer reach it.
            dup.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, forwarded);

            GameObject overlayGo = Make("Overlay", typeof(OverlayButtonController));
            Button dark = On("Dark", typeof(Button)).GetComponent<Button>();
            dark.onClick.AddListener(() => overlayed++);
            WelrinorButtonInteractable button = On("OverlayButton", typeof(Button), typeof(WelrinorButtonInteractable)).GetComponent<WelrinorButtonInteractable>();
            GameObject hand = On("Hand");
            OverlayButtonController overlay = overlayGo.GetComponent<OverlayButtonController>();
            Set(overlay, "darkBGOverlay", dark);
            Set(overlay, "overlayButton", button);
            Set(overlay, "Hand", hand);
            overlayGo.SetActive(true);
            overlay.Show(OverlayButtonController.OverlayItem.SPIN_WHEEL, () => overlaid++);
            // Show for SPIN_WHEEL shows the hand and the overlay button, disables the dark
            // background's Button and moves the overlay to (-80, 525).
            Assert.True(hand.activeSelf && button.gameObject.activeSelf && !dark.enabled);
            Assert.Equal(new Vector2(-80, 525), overlayGo.GetComponent<RectTransform>().anchoredPosition);
            button.GetComponent<Button>().onClick.Invoke();
            // A click on the overlay button runs the Show callback and the dark button's listener
            // once each.
            Assert.Equal(new[] { 1, 1 }, new[] { overlaid, overlayed });
            overlay.Reset();
            // Reset enables the dark button again and hides the overlay button. A later click on
            // it no longer runs the Show callback.
            Assert.True(dark.enabled && !button.gameObject.activeSelf);
            button.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, overlaid);
        }

        [Fact]
        public void CountdownShakeAndTopBarDoTheirWork()
        {
            Boot.Home();
            CountdownTimer timer = Make("Timer", typeof(CountdownTimer)).GetComponent<CountdownTimer>();
            timer.fillImage = On("Fill", typeof(Image)).GetComponent<Image>();
            timer.timeText = On("Time", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            int ended = 0;
            timer.StartTimer(3f, () => ended++);
            EngineHost.Step(30);
            // After 30 steps of a 3 second countdown the text reads 2 and the fill is near half,
            // compared to one decimal.
            Assert.Equal("2", timer.timeText.text);
            Assert.Equal(0.5f, timer.fillImage.fillAmount, 1);
            EngineHost.Step(160);
            Assert.Equal(1, ended);
            // After 160 more steps the callback has run once and the timer has hidden itself.
            Assert.False(timer.gameObject.activeSelf);

            ShakeEffectUI shake = On("Shake", typeof(ShakeEffectUI)).GetComponent<ShakeEffectUI>();
            Set(shake, "factor", 5f);
            shake.shake = true;
            EngineHost.Step(3);
            Vector3 moved = shake.GetComponent<RectTransform>().anchoredPosition3D;
            // With shake on and a factor of 5, three steps move the anchored position by a nonzero
            // amount of at most 5.
            Assert.InRange(moved.magnitude, 0.0001f, 5f);
            shake.shake = false;
            EngineHost.Step(3);
            // Turning shake off leaves the position where it was, not back at the origin.
            Assert.Equal(moved, shake.GetComponent<RectTransform>().anchoredPosition3D);

            GameObject barGo = On("TopBar", typeof(Canvas), typeof(GraphicRaycaster), typeof(TopBar));
            barGo.GetComponent<TopBar>().ShowGift();
            Canvas canvas = barGo.GetComponent<Canvas>();
            // ShowGift makes the bar's canvas override sorting at order 103 and turns off its
            // raycaster. Reset undoes both.
            Assert.True(canvas.overrideSorting && canvas.sortingOrder == 103 && !barGo.GetComponent<GraphicRaycaster>().enabled);
            barGo.GetComponent<TopBar>().Reset();
            Assert.True(!canvas.overrideSorting && barGo.GetComponent<GraphicRaycaster>().enabled);
        }
    }
}
