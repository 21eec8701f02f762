/*
 * Builds the bootstrap scene entirely in code and returns a handle that exposes its main pieces to
 * callers. Build creates shared assets first (mixer, player data, game data) and then the player
 * prefab, because BuildPlayerPrefab reads this instance's playerData and mixer fields. Next it
 * creates the scene objects inactive, wires their fields, and switches them all on in one final
 * loop. Private serialized fields that cannot be assigned directly go through Set, which uses
 * reflection. The static helpers are public, so callers can add further objects to the scene the
 * same way.
 */
using System;
using System.IO;
using System.Reflection;
using Game.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

/// <summary>
/// The bootstrap scene, built the way a scene load builds it: objects inactive, fields filled as the inspector
/// would, then activated. The tests build the same scene and add what each of them needs.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Clearing bit 8 gives a mask of every layer except the player's: 1 &lt;&lt; 8 is 256, and
    /// ~256 keeps all other bits set. The ground check and both use behaviours receive this mask,
    /// so they skip the player's own objects.
    /// </summary>
    public const int PlayerLayer = 8;
    public static readonly LayerMask WorldMask = ~(1 << PlayerLayer);

    public GameData gameData;
    public PlayerData playerData;
    public AudioMixer mixer;
    public GameObject playerPrefab;
    public GameManager manager;
    public AudioManager audioManager;
    public DialogueUI dialogueUI;
    /// <summary>
    /// The main spawn is never moved and stays at the origin. The other two are placed 30 units out
    /// on opposite diagonals.
    /// </summary>
    public Transform spawn, hataSpawn, part3Spawn;

    /// <summary>
    /// Read through the manager on each access, so it returns whatever player the manager currently
    /// holds, not the prefab.
    /// </summary>
    public Player Player => manager.player;

    /// <summary>The game's shipped data: Game/Data, found upward from the program.</summary>
    public static string DataFolder
    {
        get
        {
            // Starts at the program's base directory and checks each parent in turn for a
            // Game/Data child. For example, from a build folder a/b/c it tries a/b/c/Game/Data,
            // then a/b/Game/Data, and so on. The loop ends when Parent returns null at the root,
            // and it throws if no match was found.
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string data = Path.Combine(dir.FullName, "Game", "Data");
                if (Directory.Exists(data)) return data;
            }
            throw new DirectoryNotFoundException("Game/Data");
        }
    }

    /// <summary>
    /// When withLocaleManager is false, the LocaleManager object is still created and activated,
    /// but it holds no component.
    /// </summary>
    public static GameScene Build(bool withLocaleManager = true)
    {
        LocalizationSettings.TablesPath = Path.Combine(DataFolder, "Localization");
        GameScene scene = new GameScene();
        scene.mixer = new AudioMixer { name = "Mixer" };
        scene.playerData = MakePlayerData();
        scene.gameData = ScriptableObject.CreateInstance<GameData>();
        scene.gameData.interactMessage = new LocalizedString("UI", "interact");
        scene.gameData.grabMessage = new LocalizedString("UI", "grab");
        scene.gameData.clickClip = Clip("click");
        scene.gameData.highlitedClip = Clip("highlight");
        scene.gameData.disabledClip = Clip("disabled");
        // Has to come after mixer and playerData are set, because BuildPlayerPrefab reads both
        // from this instance.
        scene.playerPrefab = scene.BuildPlayerPrefab();
        scene.gameData.playerPrefab = scene.playerPrefab;

        // A 1-unit-tall box centred at y = -0.5 spans -1 to 0, so its top face is the ground plane
        // at y = 0. It covers 100 by 100 units.
        GameObject floor = Box("Floor", new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
        scene.spawn = Inactive("Spawn").transform;
        scene.hataSpawn = Inactive("HataSpawn").transform;
        scene.hataSpawn.position = new Vector3(30f, 0f, 30f);
        scene.part3Spawn = Inactive("Part3Spawn").transform;
        scene.part3Spawn.position = new Vector3(-30f, 0f, -30f);

        GameObject managerObject = Inactive("GameManager");
        // The manager receives its data and spawn points while still inactive, so they are in
        // place before it is switched on.
        scene.manager = managerObject.AddComponent<GameManager>();
        scene.manager.gameData = scene.gameData;
        scene.manager.spawn = scene.spawn;
        scene.manager.hataSpawn = scene.hataSpawn;
        scene.manager.part3Spawn = scene.part3Spawn;

        GameObject audioObject = Inactive("AudioManager");
        scene.audioManager = audioObject.AddComponent<AudioManager>();
        // One AudioSource is created for each of the four AudioSourceType values, all on the same
        // object.
        scene.audioManager.sfxSource = audioObject.AddComponent<AudioSource>();
        scene.audioManager.gameSource = audioObject.AddComponent<AudioSource>();
        scene.audioManager.effectsSource = audioObject.AddComponent<AudioSource>();
        scene.audioManager.musicSource = audioObject.AddComponent<AudioSource>();
        scene.audioManager.audioMixer = scene.mixer;
        scene.audioManager.hover = Clip("ui_hover");
        scene.audioManager.click = Clip("ui_click");

        GameObject localeObject = Inactive("LocaleManager");
        if (withLocaleManager) localeObject.AddComponent<LocaleManager>();

        // The dialogue text is a child of the canvas object, and the CanvasGroup sits on the
        // canvas object itself.
        GameObject dialogueObject = Inactive("DialogueCanvas");
        scene.dialogueUI = dialogueObject.AddComponent<DialogueUI>();
        scene.dialogueUI.canvasGroup = dialogueObject.AddComponent<CanvasGroup>();
        scene.dialogueUI.textComponent = Text("DialogueText", dialogueObject.transform);

        GameObject events = Inactive("EventSystem");
        events.AddComponent<EventSystem>();

        // Every object created inactive above is switched on here, in this order. The player
        // prefab is not in this list, so this loop never activates it.
        foreach (GameObject go in new[] { managerObject, audioObject, localeObject, dialogueObject, events, floor,
                     scene.spawn.gameObject, scene.hataSpawn.gameObject, scene.part3Spawn.gameObject })
            go.SetActive(true);
        return scene;
    }

    private static PlayerData MakePlayerData()
    {
        PlayerData data = ScriptableObject.CreateInstance<PlayerData>();
        // Loads the input actions from Controls.inputactions in the data folder. File.ReadAllText
        // throws if the file is missing, which stops Build.
        data.inputAsset = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(DataFolder, "Controls.inputactions")));
        data.walkSpeed = new MovementSpeed(3f, 2.5f, 2f);
        data.runSpeed = new MovementSpeed(6f, 4f, 3f);
        data.crouchSpeed = new MovementSpeed(1.5f, 1.2f, 1f);
        data.groundLayerMask = WorldMask;

        PlayerFootstepsData steps = ScriptableObject.CreateInstance<PlayerFootstepsData>();
        // Two surface tags are provided: Concrete with three clips and Wood with two.
        steps.footsteps = new[]
        {
            new Footsteps { tag = "Concrete", clips = new[] { Clip("step_a"), Clip("step_b"), Clip("step_c") } },
            new Footsteps { tag = "Wood", clips = new[] { Clip("wood_a"), Clip("wood_b") } }
        };
        // Running is the loudest at full volume and crouching the quietest at 0.3. The length
        // values run the other way: crouch 0.7, walk 0.5, run 0.35.
        steps.audioVolume = new FootstepsAudioVolume { walk = 0.6f, run = 1f, crouch = 0.3f };
        steps.audioLenght = new FootstepsAudioLenght { walk = 0.5f, run = 0.35f, crouch = 0.7f };
        data.footstepsData = steps;
        return data;
    }

    private GameObject BuildPlayerPrefab()
    {
        // The Player tag and layer 8 put the whole root outside WorldMask.
        GameObject root = Engine.MakePrefab(new GameObject("Player"));
        root.tag = "Player";
        root.layer = PlayerLayer;
        Player player = root.AddComponent<Player>();
        player.data = playerData;
        player.Movement = root.AddComponent<PlayerMovement>();
        player.Audio = root.AddComponent<PlayerAudio>();
        player.Audio.audioMixer = mixer;
        player.Audio.audioSource = root.AddComponent<AudioSource>();
        PlayerFootsteps footsteps = root.AddComponent<PlayerFootsteps>();
        footsteps.audioSource = root.AddComponent<AudioSource>();
        // The Animator sits on a separate Body child, and the root's PlayerAnimation holds a
        // reference to it.
        root.AddComponent<PlayerAnimation>().animator = Child("Body", root.transform).AddComponent<Animator>();

        Transform head = Child("Head", root.transform).transform;
        // The head sits 1.6 units above the root. Both cameras and the Use and Grab children are
        // parented to it, so they follow its transform.
        head.localPosition = new Vector3(0f, 1.6f, 0f);
        player.Camera = root.AddComponent<PlayerCamera>();
        // These are private fields, so they are filled through Set. Renaming either field on
        // PlayerCamera or its base classes makes Set throw, which stops Build.
        Set(player.Camera, "playerTransform", root.transform);
        Set(player.Camera, "headTransform", head);
        Child("Camera", head).AddComponent<Camera>();
        player.uiCamera = Child("UICamera", head).AddComponent<Camera>();

        GameObject ui = Child("UI", root.transform);
        Canvas canvas = ui.AddComponent<Canvas>();
        ui.AddComponent<AssignUICameraToCanvas>().canvas = canvas;
        PlayerUI playerUI = ui.AddComponent<PlayerUI>();

        UseInteraction use = Child("Use", head).AddComponent<UseInteraction>();
        // Hud passes back the prompt text it created through an out parameter, and that text is
        // stored on the HUD here.
        use.hud = Hud<UseInteractionHUD>("UseHUD", ui.transform, out TMP_Text useText);
        ((UseInteractionHUD)use.hud).text = useText;
        UseGrab grab = Child("Grab", head).AddComponent<UseGrab>();
        grab.hud = Hud<UseGrabHUD>("GrabHUD", ui.transform, out TMP_Text grabText);
        ((UseGrabHUD)grab.hud).text = grabText;
        // Both use behaviours get the same player and the world mask.
        foreach (UseBehaviour behaviour in new UseBehaviour[] { use, grab })
        {
            behaviour.player = player;
            behaviour.layerMask = WorldMask;
        }
        Set(player, "useInteraction", use);
        Set(player, "useGrab", grab);

        PlayerInput input = root.AddComponent<PlayerInput>();
        // Binds actions by name from the asset loaded in MakePlayerData to their handlers.
        input.actions = playerData.inputAsset;
        input.AddActionEvent("Move", player.Movement.OnMove);
        input.AddActionEvent("Run", player.Movement.OnRun);
        input.AddActionEvent("Crouch", player.Movement.OnCrouch);
        input.AddActionEvent("Jump", player.Movement.OnJump);
        input.AddActionEvent("Look", player.Camera.OnLook);
        input.AddActionEvent("Interact", use.OnInteraction);
        input.AddActionEvent("Grab", grab.OnGrab);
        input.AddActionEvent("Drop", grab.OnDrop);
        input.AddActionEvent("Pause", player.Pause);

        // The fade has two canvas groups: the Black child is the fade layer and the Title child is
        // the title.
        GameObject fade = Child("Fade", ui.transform);
        player.fade = fade.AddComponent<UIFade>();
        player.fade.canvasGroup = Child("Black", fade.transform).AddComponent<CanvasGroup>();
        player.fade.title = Child("Title", fade.transform).AddComponent<CanvasGroup>();

        GameObject quest = Child("Quest", ui.transform);
        player.questUI = quest.AddComponent<SearchQuestUI>();
        player.questUI.canvasGroup = quest.AddComponent<CanvasGroup>();
        player.questUI.count = Text("QuestCount", quest.transform);
        player.questUI.description = Text("QuestDescription", quest.transform);

        GameObject letter = Child("Letter", ui.transform);
        letter.AddComponent<CanvasGroup>();
        player.letterUI = letter.AddComponent<LetterUI>();

        GameObject dopros = Child("Dopros", ui.transform);
        player.doprosUI = dopros.AddComponent<DoprosUI>();
        Set(player.doprosUI, "questionText", Text("Question", dopros.transform));
        Set(player.doprosUI, "answersContainer", Child("Answers", dopros.transform).transform);
        // The answer button is its own prefab root and is not parented under the UI. Its Button
        // and Label text are what DoprosUI receives as answerButtonPrefab.
        GameObject answerButton = Engine.MakePrefab(new GameObject("AnswerButton"));
        answerButton.AddComponent<Button>();
        Text("Label", answerButton.transform);
        Set(player.doprosUI, "answerButtonPrefab", answerButton);

        PauseUI pause = Child("Pause", ui.transform).AddComponent<PauseUI>();
        pause.container = Child("PausePanel", pause.transform);
        // Program.Click finds buttons with GameObject.Find by object name, so the names Resume and
        // Exit are what a click command has to use.
        Child("Resume", pause.container.transform).AddComponent<Button>().onClick.AddListener(pause.Resume);
        Child("Exit", pause.container.transform).AddComponent<Button>().onClick.AddListener(pause.Exit);

        SettingsUI settings = Child("Settings", ui.transform).AddComponent<SettingsUI>();
        settings.container = Child("SettingsPanel", settings.transform);
        // Settings shares the PlayerUI component created on the UI object above, rather than
        // getting one of its own.
        settings.playerUI = playerUI;
        settings.sfxSlider = Child("SfxSlider", settings.container.transform).AddComponent<Slider>();
        settings.musicSlider = Child("MusicSlider", settings.container.transform).AddComponent<Slider>();
        settings.sensetivitySlider = Child("SensetivitySlider", settings.container.transform).AddComponent<Slider>();
        return root;
    }

    /// <summary>A HUD whose container holds the prompt text, so pausing hides the container, not the HUD.</summary>
    private static T Hud<T>(string name, Transform parent, out TMP_Text text) where T : UseHUDBehaviour
    {
        GameObject go = Child(name, parent);
        T hud = go.AddComponent<T>();
        // The prompt text sits inside the container. Program.Status reads the prompt from
        // hud.container, so the text must stay below it.
        hud.container = Child("Container", go.transform);
        text = Text("Prompt", hud.container.transform);
        return hud;
    }

    public static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        // Switched off right after creation, so components added later stay dormant until the
        // object is activated.
        go.SetActive(false);
        return go;
    }

    public static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, the child keeps its default local transform, so it sits
        // exactly at the parent's origin.
        go.transform.SetParent(parent, false);
        return go;
    }

    public static TMP_Text Text(string name, Transform parent) => Child(name, parent).AddComponent<TextMeshProUGUI>();

    /// <summary>An inactive box with a collider and a renderer of the box's size.</summary>
    public static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        GameObject go = Inactive(name);
        go.transform.position = position;
        // The scale carries the size, because a BoxCollider's default size is one unit and it
        // scales with the transform.
        go.transform.localScale = size;
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>A blank placeholder clip of half a second.</summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);

    /// <summary>Fills a private serialized field, as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through each base class, asking only for fields declared
        // on that class. This is needed because GetField does not return private fields declared
        // on a base class. When names repeat, the most derived declaration wins.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo info = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (info == null) continue;
            // SetValue throws if the value's type does not fit the field.
            info.SetValue(target, value);
            return;
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
