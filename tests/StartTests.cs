/*
 * Checks start-up and the player controller in the built scene. It covers the ready event and the
 * chosen locale, the spawned player copy, a second GameManager reusing that player, and movement
 * speeds, heights and jumps. It also covers look and camera effects, animator parameters,
 * footsteps by ground tag, a saved language switch and canvas setup. Player and PlayerMap read
 * from the scene that StartGame sets, so they are valid only after it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class StartTests : SceneTest
{
    private Player Player => scene.Player;
    private InputActionMap PlayerMap => scene.playerData.inputAsset.FindActionMap("Player");

    [Fact]
    public void StartUpCopiesThePlayerThenGetsReadyInOrder()
    {
        List<string> order = new List<string>();
        // Records the locale code at the moment OnGameReady fires. The event is static, so it is
        // removed in finally even when an assert fails.
        System.Action ready = () => order.Add("ready:" + LocalizationSettings.SelectedLocale.Identifier.Code);
        // Stored before start-up, and the ready entry then reads ru, so the saved index is applied
        // before the game reports ready.
        StorageManager.SetInt("locale_index", 1);
        GameManagerBehaviour.OnGameReady += ready;
        try
        {
            StartGame();
            Assert.Equal(new[] { "ready:ru" }, order);
            // Exactly three initialization lines are logged, and the last is the preload line.
            Assert.Equal(3, logs.FindAll(l => l.Contains("[INITIALIZATION]")).Count);
            Assert.EndsWith("Предзагрузка данных...", logs.FindLast(l => l.Contains("[INITIALIZATION]")));

            // The player is a copy of the prefab, placed at the spawn point.
            Assert.NotSame(scene.playerPrefab, Player.gameObject);
            Assert.Equal(scene.spawn.position, Player.transform.position);
            // Pausing turns the pause UI on and the interaction HUD off.
            Player.Pause(true);
            Assert.True(Player.GetComponentInChildren<PauseUI>().IsActive());
            Assert.False(Player.GetComponentInChildren<UseInteractionHUD>().IsActive());

            PlayerMap.Disable();
            // Starting the game again re-enables a Player map that was disabled.
            GameManager.Instance.StartGame();
            Assert.True(PlayerMap.enabled);
            // A second GameManager, as from a scene loaded again, goes without making a player.
            GameManager copy = Object.Instantiate(scene.manager);
            // The copy's player field points at the existing player instead of a new one.
            Assert.Same(Player, copy.player);

            Restart();
            order.Clear();
            // Without the locale manager the earlier saved index is not applied, and the ready
            // event reports en.
            StartGame(withLocaleManager: false);
            Assert.Equal(new[] { "ready:en" }, order);
        }
        finally
        {
            GameManagerBehaviour.OnGameReady -= ready;
        }
    }

    [Fact]
    public void WalkRunCrouchAndJump()
    {
        StartGame();
        InputDevices.Press("w");
        Engine.Run(1f);
        Assert.Equal("Walking", Player.Movement.GetState());
        // The speeds set by the expected values are walk 3, run 6 and crouch 1.5. One second of
        // walking covers more than 2 m.
        Assert.Equal(3f, Player.Movement.GetCurrentSpeed(), 3);
        Assert.True(Player.transform.position.z > 2f);

        InputDevices.Press("leftShift");
        Engine.Run(1f);
        Assert.Equal("Running", Player.Movement.GetState());
        Assert.Equal(6f, Player.Movement.GetCurrentSpeed(), 3);
        InputDevices.Release("leftShift");

        CharacterController controller = Player.GetComponent<CharacterController>();
        InputDevices.Press("c");
        Engine.Run(1f);
        Assert.Equal("Crouching", Player.Movement.GetState());
        // Crouching shrinks the controller to crouchHeight, and one second after release it is
        // back at standHeight.
        Assert.Equal(scene.playerData.crouchHeight, controller.height, 3);
        Assert.Equal(1.5f, Player.Movement.GetCurrentSpeed(), 3);
        InputDevices.Release("c");
        Engine.Run(1f);
        Assert.Equal(scene.playerData.standHeight, controller.height, 3);
        InputDevices.Release("w");
        Engine.Run(1f);

        InputDevices.Press("space");
        // The jump must rise above 0.9 m within a second.
        Assert.True(RunUntil(() => Player.transform.position.y > 0.9f, 1f));
        // Without air control a key pressed in the air does not steer.
        float z = Player.transform.position.z;
        InputDevices.Press("w");
        Engine.Run(0.1f);
        InputDevices.Release("w");
        Assert.Equal(z, Player.transform.position.z, 3);
        // The player lands standing, back at y = 0.
        Assert.True(RunUntil(() => Player.Movement.IsGrounded() && Player.Movement.GetState() == "Standing", 2f));
        Assert.Equal(0f, Player.transform.position.y, 3);
        InputDevices.Release("space");

        // With the map disabled, a held W moves the player nowhere.
        PlayerMap.Disable();
        Vector3 before = Player.transform.position;
        InputDevices.Press("w");
        Engine.Run(1f);
        Assert.Equal(before, Player.transform.position);
    }

    [Fact]
    public void CrouchRulesUnderALowCeiling()
    {
        StartGame();
        // The slab is centred at 1.5 m and 0.2 m thick, so its underside is at 1.4 m above the
        // player. Under it, releasing C keeps the player crouched and the jump is refused.
        GameScene.Box("Ceiling", new Vector3(0f, 1.5f, 0f), new Vector3(4f, 0.2f, 4f)).SetActive(true);
        InputDevices.Press("c");
        Engine.Run(0.5f);
        InputDevices.Release("c");
        Engine.Run(0.5f);
        Assert.True(Player.Movement.IsCrouching());
        InputDevices.Press("space");
        Engine.Run(0.5f);
        Assert.Equal(0f, Player.transform.position.y, 3);

        InputDevices.Press("w");
        // The slab is 4 m wide and ends at z = 2. Once the player walks clear, it stands up by
        // itself.
        Assert.True(RunUntil(() => !Player.Movement.IsCrouching(), 3f));
        Assert.True(Player.transform.position.z > 2f);
    }

    [Fact]
    public void LookAndCamera()
    {
        // Saved before start, so the player reads sensitivity 20. At that setting, 100 pixels give
        // 40 degrees and 10 pixels give 4.
        PlayerPrefs.SetFloat("sensetivity", 20f);
        StartGame();
        // Smoothing off means one frame applies the whole turn.
        scene.playerData.lookSmoothing = false;
        Transform head = Player.Camera.GetMouseLook();
        Camera camera = head.GetComponentInChildren<Camera>();

        InputDevices.MoveMouse(new Vector2(100f, 0f));
        Engine.Frame(1f / 60f);
        Assert.Equal(40f, Player.transform.eulerAngles.y, 2);
        InputDevices.MoveMouse(new Vector2(0f, 1000f));
        Engine.Frame(1f / 60f);
        // A very large upward move is clamped to -verticalLimit in pitch.
        Assert.Equal(-scene.playerData.verticalLimit, Mathf.DeltaAngle(0f, head.localEulerAngles.x), 2);

        InputDevices.Press("w");
        InputDevices.Press("leftShift");
        // While running, head bob moves the head by more than 5 cm over 1.5 s, and the field of
        // view widens past 70.
        float lowest = 10f, highest = 0f;
        for (int i = 0; i < 90; i++)
        {
            Engine.Frame(1f / 60f);
            lowest = Mathf.Min(lowest, head.localPosition.y);
            highest = Mathf.Max(highest, head.localPosition.y);
        }
        Assert.True(highest - lowest > 0.05f);
        Assert.True(camera.fieldOfView > 70f);
        InputDevices.Release("leftShift");
        InputDevices.Release("w");
        InputDevices.Press("c");
        Engine.Run(2f);
        // Crouching settles the head at 0.79 m and returns the field of view to 60.
        Assert.Equal(0.79f, head.localPosition.y, 2);
        Assert.Equal(60f, camera.fieldOfView, 0);

        GameObject target = new GameObject("Target");
        // The target is 10 m to the player's right, so LookToTarget should end at a yaw of 90
        // degrees.
        target.transform.position = new Vector3(10f, 0.8f, Player.transform.position.z);
        Player.LookToTarget(target.transform);
        Engine.Run(3f);
        Assert.Equal(90f, Player.transform.eulerAngles.y, 0);
        // A look-at that ends at once (already faced, or straight overhead) leaves the mouse look working.
        Player.LookToTarget(target.transform);
        InputDevices.MoveMouse(new Vector2(10f, 0f));
        Engine.Frame(1f / 60f);
        // 90 + 4 from the 10-pixel move, so the mouse look still works after this look-at.
        Assert.Equal(94f, Player.transform.eulerAngles.y, 0);
        target.transform.position = head.position + Vector3.up * 2f;
        Player.LookToTarget(target.transform);
        InputDevices.MoveMouse(new Vector2(10f, 0f));
        Engine.Frame(1f / 60f);
        // With the target straight overhead, the look-at ends at once and the next 10 pixels bring
        // the yaw to 98.
        Assert.Equal(98f, Player.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void AnimatorFollowsMovement()
    {
        StartGame();
        Animator animator = Player.GetComponent<PlayerAnimation>().animator;
        InputDevices.Press("w");
        InputDevices.Press("leftShift");
        Engine.Run(1.5f);
        Assert.True(animator.GetBool("isMoving"));
        // Running forward gives velocityZ equal to runValue, with no sideways component.
        Assert.Equal(scene.playerData.runValue, animator.GetFloat("velocityZ"), 2);
        Assert.Equal(0f, animator.GetFloat("velocityX"), 2);
        Assert.True(animator.GetBool("isGrounded"));
        InputDevices.Release("leftShift");
        InputDevices.Release("w");

        InputDevices.Press("space");
        bool jumped = false, fell = false;
        // Flags are collected over 1.5 s, because jumping and falling are set at different moments
        // of the jump.
        for (int i = 0; i < 90; i++)
        {
            Engine.Frame(1f / 60f);
            jumped |= animator.GetBool("isJumping");
            fell |= animator.GetBool("isFalling");
        }
        Assert.True(jumped && fell);
        InputDevices.Press("c");
        Engine.Run(0.5f);
        Assert.True(animator.GetBool("isCrouching"));
        // Standing still while crouched sets isCrouching and clears isMoving.
        Assert.False(animator.GetBool("isMoving"));
    }

    [Fact]
    public void FootstepsFollowTheGroundAndTheGait()
    {
        StartGame();
        // The box's top is at 0.05 m and it runs from z = 14 to z = 26, tagged Wood.
        GameObject wood = GameScene.Box("WoodFloor", new Vector3(0f, -0.45f, 20f), new Vector3(4f, 1f, 12f));
        wood.tag = "Wood";
        wood.SetActive(true);
        AudioSource source = Player.GetComponent<PlayerFootsteps>().audioSource;

        InputDevices.Press("w");
        Engine.Run(4f);
        // Four seconds of walking gives 5 to 8 steps, all step_ clips at volume 0.6, never the
        // same clip twice in a row.
        Assert.InRange(source.played.Count, 5, 8);
        Assert.All(source.played, p => Assert.StartsWith("step_", p.sound.name));
        Assert.All(source.played, p => Assert.Equal(0.6f, p.volume));
        for (int i = 1; i < source.played.Count; i++) Assert.NotSame(source.played[i - 1].sound, source.played[i].sound);

        Assert.True(RunUntil(() => Player.transform.position.z > 16f));
        source.played.Clear();
        InputDevices.Press("leftShift");
        Engine.Run(1f);
        // Running on the wood plays wood_ clips at volume 1.
        Assert.NotEmpty(source.played);
        Assert.All(source.played, p => Assert.StartsWith("wood_", p.sound.name));
        Assert.All(source.played, p => Assert.Equal(1f, p.volume));
    }

    [Fact]
    public void LanguageSwitchIsSavedAndRestored()
    {
        StartGame();
        GameObject go = GameScene.Inactive("Language");
        go.AddComponent<LocaleButton>();
        go.SetActive(true);
        // One click switches the interact message to the Russian text.
        go.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Использовать", scene.gameData.interactMessage.GetLocalizedString());

        Restart();
        StartGame();
        // The switch was saved, so the next start opens in ru.
        Assert.Equal("ru", LocalizationSettings.SelectedLocale.Identifier.Code);
        LocaleManager.Instance.LanguageChange();
        // LanguageChange switches back, and the message is English again.
        Assert.Equal("Use", scene.gameData.interactMessage.GetLocalizedString());
    }

    [Fact]
    public void SceneHelpersSetTheCanvasAndHideOnStart()
    {
        StartGame();
        Canvas canvas = Player.GetComponentInChildren<Canvas>();
        // The player canvas renders through the UI camera at a plane distance of 0.1.
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
        Assert.Same(Player.uiCamera, canvas.worldCamera);
        Assert.Equal(0.1f, canvas.planeDistance);

        GameObject hidden = GameScene.Inactive("Hint");
        hidden.AddComponent<DisableOnStart>();
        hidden.SetActive(true);
        Engine.Frame(1f / 60f);
        // DisableOnStart switches its object off on the first frame after activation.
        Assert.False(hidden.activeSelf);
    }
}
