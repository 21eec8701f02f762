/*
 * Checks the intro slideshow and the menu feedback components. The slideshow takes player input
 * away, fades each slide and its sound in and out with overlap between slides, then clears its
 * background and gives input back. The button tests call pointer handlers directly and check the
 * clips played, the hover and click scale, and the tooltip text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.UI;
using Xunit;

public class UITests : SceneTest
{
    private InputActionMap PlayerMap => scene.playerData.inputAsset.FindActionMap("Player");

    /// <summary>
    /// Each slide shows, holds and hides for 0.5 s, 1.5 s in all; the optional clip is 441000
    /// samples at 44100 Hz, ten seconds, so a sound that stops sooner was stopped by the slideshow.
    /// </summary>
    private static Slide MakeSlide(string name, Transform parent, bool sound)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        if (sound) go.AddComponent<AudioSource>().clip = AudioClip.Create(name, 441000, 1, 44100, false);
        Slide slide = go.AddComponent<Slide>();
        slide.showDuration = slide.holdDuration = slide.hideDuration = 0.5f;
        return slide;
    }

    private static StartSlidersUI Intro(GameObject root, CanvasGroup background, params Slide[] slides)
    {
        StartSlidersUI intro = root.AddComponent<StartSlidersUI>();
        // These fields are private, so they are set by name.
        GameScene.Set(intro, "slides", slides);
        GameScene.Set(intro, "backgroundCanvasGroup", background);
        return intro;
    }

    [Fact]
    public void SlideshowCrossFadesSlidesThenGivesInputBack()
    {
        StartGame();
        GameObject root = GameScene.Inactive("Intro");
        CanvasGroup background = GameScene.Child("Background", root.transform).AddComponent<CanvasGroup>();
        Slide first = MakeSlide("First", root.transform, true), second = MakeSlide("Second", root.transform, false);
        StartSlidersUI intro = Intro(root, background, first, second);
        root.SetActive(true);
        AudioSource sound = first.GetComponent<AudioSource>();

        Engine.Frame(1f / 60f);
        Assert.False(PlayerMap.enabled);
        // Once the first sound has faded in fully, its single recorded play began at volume 0, the
        // first slide is fully shown and the second is still hidden.
        Assert.True(RunUntil(() => sound.volume == 1f, 1f));
        Assert.Equal((1f, 0f, 1f, 0f),
            (first.CanvasGroup.alpha, second.CanvasGroup.alpha, background.alpha, sound.played.Single().volume));
        // The second slide starts fading in while the first is still above 0.9, so the two
        // overlap.
        Assert.True(RunUntil(() => second.CanvasGroup.alpha > 0f, 1f));
        Assert.InRange(first.CanvasGroup.alpha, 0.9f, 0.99f);
        Assert.True(RunUntil(() => !sound.isPlaying, 1f));
        // The first sound stops only after fading to 0 along with its slide, by which time the
        // second slide is fully shown.
        Assert.Equal((0f, 0f, 1f), (sound.volume, first.CanvasGroup.alpha, second.CanvasGroup.alpha));

        Assert.True(RunUntil(() => !intro.enabled, 3f));
        Assert.True(PlayerMap.enabled);
        Assert.Equal(0f, background.alpha);
        // Each slide ends scaled to 1.06, compared to four decimals.
        Assert.All(new[] { first, second }, slide => Assert.Equal(1.06f, slide.transform.localScale.x, 4));
    }

    [Fact]
    public void SlideshowWithoutSlidesLeavesInputOn()
    {
        StartGame();
        // With no slides and no background, input is never taken away.
        Intro(GameScene.Inactive("Intro"), null).gameObject.SetActive(true);
        Engine.Run(0.1f);
        Assert.True(PlayerMap.enabled);
    }

    private static void Pointer(GameObject target, bool click)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        // Handlers on the target are called directly rather than through a raycast, then one frame
        // runs so their effects apply.
        if (click) foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        else foreach (IPointerEnterHandler h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
        Engine.Frame(1f / 60f);
    }

    [Fact]
    public void ButtonsSoundAnimateAndShowTooltips()
    {
        StartGame();
        GameObject play = GameScene.Inactive("Play");
        Button button = play.AddComponent<Button>();
        AudioSource source = play.AddComponent<UIButtonSFX>().audioSource = play.AddComponent<AudioSource>();
        GameObject menu = GameScene.Inactive("Menu");
        AudioClip own = GameScene.Clip("own_hover");
        menu.AddComponent<UI_Audio_OnHoverAndClick>().hover = own;
        UI_Animation_OnHoverAndClick anim = menu.AddComponent<UI_Animation_OnHoverAndClick>();
        UI_Tooltip_OnHover tooltip = menu.AddComponent<UI_Tooltip_OnHover>();
        tooltip.text = GameScene.Text("Tooltip", menu.transform);
        tooltip.localizedString = new LocalizedString("Dialogue", "tip");
        play.SetActive(true);
        menu.SetActive(true);
        Engine.Run(0.2f);

        // Hover, a click while selected, then a click while not interactable: the button's source
        // plays the highlight, click and disabled clips in that order, and the selection ends up
        // cleared.
        Pointer(play, false);
        EventSystem.current.SetSelectedGameObject(play);
        Pointer(play, true);
        button.interactable = false;
        Pointer(play, true);
        Assert.Equal(new[] { scene.gameData.highlitedClip, scene.gameData.clickClip, scene.gameData.disabledClip },
            source.played.Select(p => p.sound));
        Assert.Null(EventSystem.current.currentSelectedGameObject);

        AudioSource sfx = scene.audioManager.sfxSource;
        Pointer(menu, false);
        // The hover sound plays through the audio manager's sfx source with the menu's own clip.
        Assert.Same(own, sfx.resource);
        Engine.Run(0.3f);
        Assert.Equal(new Vector3(1.07f, 1.07f, 1f), menu.transform.localScale);
        Assert.Equal(("Open the door", 1f), (tooltip.text.text, tooltip.text.color.a));

        // A click plays the shared click clip and squeezes the scale below 1; 0.3 s later it is
        // back at the hover size of 1.07.
        Pointer(menu, true);
        Assert.Same(scene.audioManager.click, sfx.resource);
        Assert.True(menu.transform.localScale.x < 1f);
        Engine.Run(0.3f);
        Assert.Equal(1.07f, menu.transform.localScale.x, 4);

        Pointer(menu, false);
        // Disabling the animation while hovered puts the scale back to exactly one.
        anim.enabled = false;
        Engine.Run(0.3f);
        Assert.Equal(Vector3.one, menu.transform.localScale);
    }
}
