/*
 * Covers the pause menu, the settings sliders and the sound toggles. Persistence is checked
 * through Restart, which drops the storage cache and reloads PlayerPrefs from the test's own
 * folder, followed by a new build. Begin builds the scene itself rather than through StartGame, so
 * volume defaults can be changed first. Mixer reads the SFX and Music parameters, and Turn
 * measures the yaw that a fixed mouse move produces.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : SceneTest
{
    /// <summary>The start's scene with volume defaults that differ from the toggles' 0, and what a test adds before it runs.</summary>
    private void Begin(Action addObjects = null)
    {
        scene = GameScene.Build();
        scene.gameData.sfxVolumeDefaultValue = -30f;
        scene.gameData.musicVolumeDefaultValue = -10f;
        // Added after the build but before the 0.5 s run, so these objects start along with the
        // rest of the scene.
        addObjects?.Invoke();
        Engine.Run(0.5f);
    }

    private float[] Mixer()
    {
        scene.mixer.GetFloat("SFX", out float sfx);
        scene.mixer.GetFloat("Music", out float music);
        return new[] { sfx, music };
    }

    /// <summary>
    /// DeltaAngle keeps the result signed and small even when the yaw wraps past 360.
    /// </summary>
    private float Turn()
    {
        float start = scene.Player.transform.eulerAngles.y;
        InputDevices.MoveMouse(new Vector2(20f, 0f));
        Engine.Run(0.5f);
        return Mathf.DeltaAngle(start, scene.Player.transform.eulerAngles.y);
    }

    [Fact]
    public void PauseKeyShowsPausePanelResumeHidesItExitQuits()
    {
        Player player = StartGame().Player;
        PauseUI pause = player.GetComponentInChildren<PauseUI>();
        GameObject[] huds = { player.GetComponentInChildren<UseInteraction>().hud.container, player.GetComponentInChildren<UseGrab>().hud.container };
        Assert.False(pause.container.activeSelf);
        Assert.All(huds, hud => Assert.True(hud.activeSelf));

        // Escape held for one frame opens the pause panel and hides both HUD containers.
        InputDevices.Press("escape");
        Engine.Frame(1f / 60f);
        InputDevices.Release("escape");
        Assert.True(pause.container.activeSelf);
        Assert.All(huds, hud => Assert.False(hud.activeSelf));

        // Resume closes the panel and brings both HUDs back.
        Program.Click("Resume");
        Assert.False(pause.container.activeSelf);
        Assert.All(huds, hud => Assert.True(hud.activeSelf));

        bool quit = false;
        Action onQuit = () => quit = true;
        // Hooked only around the Exit click and removed straight after, so later tests are not
        // affected.
        Application.quitting += onQuit;
        InputDevices.Press("escape");
        Engine.Frame(1f / 60f);
        Program.Click("Exit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void SettingsSlidersApplySaveAndComeBackOnTheNextStart()
    {
        Begin();
        SettingsUI settings = scene.Player.GetComponentInChildren<SettingsUI>();
        PlayerUI playerUI = scene.Player.GetComponentInChildren<PlayerUI>();
        // The volume sliders start from the changed defaults, and sensitivity starts at 10.
        Assert.Equal(new[] { -30f, -10f, 10f }, new[] { settings.sfxSlider.value, settings.musicSlider.value, settings.sensetivitySlider.value });

        settings.Show();
        Assert.True(settings.container.activeSelf);
        // Show adds the panel to PlayerUI's open list, and Hide removes it again.
        Assert.Equal(new PanelUIBehaviour[] { settings }, playerUI.openPanels);

        float slowTurn = Turn();
        settings.sfxSlider.value = -35f;
        settings.musicSlider.value = -50f;
        settings.sensetivitySlider.value = 40f;
        // Raising sensitivity from 10 to 40 should make the same mouse move turn four times as
        // far.
        Assert.InRange(Turn() / slowTurn, 3.9f, 4.1f);
        Assert.Equal(new[] { -35f, -50f }, Mixer());
        // Each slider change is written to PlayerPrefs at once under these keys.
        Assert.Equal(new[] { -35f, -50f, 40f }, new[] { PlayerPrefs.GetFloat("volume_sfx"), PlayerPrefs.GetFloat("volume_music"), PlayerPrefs.GetFloat("sensetivity") });

        settings.Hide();
        Assert.False(settings.container.activeSelf);
        Assert.Empty(playerUI.openPanels);

        // After a restart the mixer and sliders take the saved values rather than the -30 and -10
        // defaults.
        Restart();
        Begin();
        settings = scene.Player.GetComponentInChildren<SettingsUI>();
        Assert.Equal(new[] { -35f, -50f }, Mixer());
        Assert.Equal(new[] { -35f, -50f, 40f }, new[] { settings.sfxSlider.value, settings.musicSlider.value, settings.sensetivitySlider.value });
    }

    private UI_AudioSettingsToggles BeginWithToggles()
    {
        UI_AudioSettingsToggles toggles = null;
        Begin(() =>
        {
            GameObject go = GameScene.Inactive("SoundToggles");
            toggles = go.AddComponent<UI_AudioSettingsToggles>();
            toggles.onSprite = new Sprite();
            toggles.offSprite = new Sprite();
            toggles.audioToggle = GameScene.Child("Sound", go.transform).AddComponent<Button>();
            toggles.audioImage = toggles.audioToggle.gameObject.AddComponent<Image>();
            toggles.musicToggle = GameScene.Child("Music", go.transform).AddComponent<Button>();
            toggles.musicImage = toggles.musicToggle.gameObject.AddComponent<Image>();
            go.SetActive(true);
        });
        return toggles;
    }

    [Fact]
    public void SoundTogglesStartOnFlipOnClickAndKeepTheirState()
    {
        UI_AudioSettingsToggles toggles = BeginWithToggles();
        // Both toggles start on and set both parameters to 0 dB, overriding the changed defaults.
        Assert.Equal(new[] { 0f, 0f }, Mixer());
        Assert.Same(toggles.onSprite, toggles.audioImage.sprite);
        Assert.Same(toggles.onSprite, toggles.musicImage.sprite);

        // Turning sound off sets SFX to -80 dB and swaps in the off sprite, leaving Music
        // untouched.
        toggles.audioToggle.onClick.Invoke();
        Assert.Equal(new[] { -80f, 0f }, Mixer());
        Assert.Same(toggles.offSprite, toggles.audioImage.sprite);

        Restart();
        // Read with a default of 1, so a missing key would fail the check: the 0 must come from
        // the saved file.
        Assert.Equal(0, PlayerPrefs.GetInt("audio_enabled", 1));
        toggles = BeginWithToggles();
        // The new toggles read the saved state when they start, so sound stays off and music stays
        // on.
        Assert.Equal(new[] { -80f, 0f }, Mixer());
        Assert.Same(toggles.offSprite, toggles.audioImage.sprite);
        Assert.Same(toggles.onSprite, toggles.musicImage.sprite);

        toggles.musicToggle.onClick.Invoke();
        Assert.Equal(new[] { -80f, -80f }, Mixer());
        Assert.Same(toggles.offSprite, toggles.musicImage.sprite);
        Restart();
        // The music toggle saves its state the same way under its own key.
        Assert.Equal(0, PlayerPrefs.GetInt("music_enabled", 1));
    }
}
