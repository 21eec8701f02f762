/*
 * Drives the player's aim-and-use tools against boxes built in front of the eyes: pressing E on a
 * useable, doors that turn or slide, and grabbing, carrying, dropping and throwing a physics box.
 * Each check reads the HUD prompt, whose colour tag marks whether the target can be used, counts
 * how often the target acted, and watches sounds and spawned particles. The helpers press keys and
 * move the mouse through the input test devices and run frames between steps, because the tools
 * react on later frames.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using Xunit;

public class UseTests : SceneTest
{
    /// <summary>
    /// Straight ahead of the eyes at the start, as the first prompt checks require.
    /// </summary>
    private static readonly Vector3 Ahead = new Vector3(0f, 1.6f, 1.2f);

    /// <summary>
    /// Counts each copy of the contact particle prefab as it wakes; the count is static, so the
    /// test resets it before use.
    /// </summary>
    private class Spark : MonoBehaviour
    {
        public static int made;
        private void Awake() => made++;
    }

    private static T Put<T>(Vector3 at, float size = 0.5f) where T : Component
        => GameScene.Box(typeof(T).Name, at, Vector3.one * size).AddComponent<T>();

    private static GameObject Sfx()
    {
        GameObject go = Engine.MakePrefab(new GameObject("Sfx"));
        go.AddComponent<AudioSource>();
        return go;
    }

    /// <summary>
    /// The use tool's prompt; Shown turns a hidden prompt into null, so asserts can tell hidden
    /// from empty.
    /// </summary>
    private TMP_Text UseText => ((UseInteractionHUD)scene.Player.GetComponentInChildren<UseInteraction>().hud).text;

    private static string Shown(TMP_Text text) => text.gameObject.activeSelf ? text.text : null;

    /// <summary>
    /// A frame with the key down and a frame with it up, so two calls in a row read as two separate
    /// presses.
    /// </summary>
    private static void Press(string key)
    {
        InputDevices.Press(key);
        Engine.Frame(1f / 60f);
        InputDevices.Release(key);
        Engine.Frame(1f / 60f);
    }

    /// <summary>
    /// In these tests 450 units of mouse movement take the aim off the target and the same amount
    /// back restores it; 0.3 s lets the look settle.
    /// </summary>
    private static void Look(float x, float y = 0f)
    {
        InputDevices.MoveMouse(new Vector2(x, y));
        Engine.Run(0.3f);
    }

    /// <summary>A plain collider between the eyes and what stands Ahead.</summary>
    private static GameObject Wall()
    {
        GameObject wall = GameScene.Box("Wall", new Vector3(0f, 1.6f, 0.7f), new Vector3(1f, 1f, 0.1f));
        wall.SetActive(true);
        Engine.Run(0.1f);
        return wall;
    }

    /// <summary>
    /// Positions within 0.01 units count as equal; the message shows both on failure.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " vs " + actual);

    [Fact]
    public void AimAtUseableAndUseItWithE()
    {
        StartGame();
        InteractableObject box = Put<InteractableObject>(Ahead);
        box.effectsData = ScriptableObject.CreateInstance<UseableEffectsData>();
        box.effectsData.audioSourcePrefab = Sfx();
        box.effectsData.interactAudioClip = GameScene.Clip("use");
        int runs = 0;
        // runs counts each OnInteraction call, so it shows whether a press reached the box.
        box.OnInteraction.AddListener(() => runs++);
        // A second box far off shares the effects asset but never enters the aim.
        InteractableObject other = Put<InteractableObject>(new Vector3(5f, 0.25f, 5f));
        other.effectsData = box.effectsData;
        box.gameObject.SetActive(true);
        other.gameObject.SetActive(true);
        TMP_Text text = UseText;
        Engine.Run(0.1f);
        Assert.Equal("<color=#00FF00>[E]</color> Use", Shown(text));

        Press("e");
        Assert.Equal(1, runs);
        Assert.Same(box.effectsData.interactAudioClip, Assert.Single(box.GetComponentInChildren<AudioSource>().played).sound);

        Look(450f);
        Assert.Null(Shown(text));
        Look(-450f);
        Assert.Equal("<color=#00FF00>[E]</color> Use", Shown(text));
        // A press aimed at a collider without a useable is dropped, not spent on the useable behind it.
        GameObject wall = Wall();
        Assert.Null(Shown(text));
        Press("e");
        Object.Destroy(wall);
        Engine.Run(0.1f);
        Assert.Equal(1, runs);

        // A box that cannot be used shows a red prompt and ignores the press.
        box.canUse = false;
        Press("e");
        Assert.Equal("<color=#FF0000>[E]</color> Use", Shown(text));
        Assert.Equal(1, runs);

        box.canUse = true;
        // With limited interactions the box acts once more and then stops: two presses add one
        // run, and after looking away and back its prompt no longer shows.
        box.limitedInteractions = true;
        Press("e");
        Press("e");
        Assert.Equal(2, runs);
        Look(450f);
        Look(-450f);
        Assert.Null(Shown(text));
    }

    [Fact]
    public void DoorTurnsAndSlidesOpenAndBack()
    {
        StartGame();
        OpenableObject door = Put<OpenableObject>(Ahead);
        door.speed = 2f;
        AudioSource source = door.gameObject.AddComponent<AudioSource>();
        AudioClip open = GameScene.Clip("open"), close = GameScene.Clip("close");
        GameScene.Set(door, "openMessage", new LocalizedString("UI", "open"));
        GameScene.Set(door, "closeMessage", new LocalizedString("UI", "close"));
        GameScene.Set(door, "audioSource", source);
        GameScene.Set(door, "openClip", open);
        GameScene.Set(door, "closeClip", close);
        door.gameObject.SetActive(true);
        TMP_Text text = UseText;
        Engine.Run(0.1f);
        Assert.Equal("<color=#00FF00>[E]</color> Open", Shown(text));

        Press("e");
        Engine.Run(0.22f);
        // The checks expect about 45 degrees after 0.22 s and a full quarter turn, forward along
        // +x, after 0.52 s.
        Assert.InRange(Quaternion.Angle(Quaternion.identity, door.transform.localRotation), 35f, 55f);
        Engine.Run(0.3f);
        Assert.InRange(Vector3.Angle(Vector3.right, door.transform.forward), 0f, 0.5f);
        Assert.Equal("<color=#00FF00>[E]</color> Close", Shown(text));
        Assert.Same(open, Assert.Single(source.played).sound);

        Press("e");
        Engine.Run(0.6f);
        Assert.InRange(Quaternion.Angle(Quaternion.identity, door.transform.localRotation), 0f, 0.5f);
        Assert.Equal("<color=#00FF00>[E]</color> Open", Shown(text));
        // The close clip is not played when closing starts: after 0.6 s only the open clip is
        // recorded, and the close clip follows within half a second more.
        Assert.Single(source.played);
        Engine.Run(0.5f);
        Assert.Same(close, source.played[1].sound);
        // Opened again while closing, it still turns only to the open pose.
        Press("e");
        Engine.Run(0.6f);
        Press("e");
        Engine.Run(0.2f);
        Press("e");
        Engine.Run(0.6f);
        Assert.InRange(Vector3.Angle(Vector3.right, door.transform.forward), 0f, 0.5f);

        OpenableObject slide = Put<OpenableObject>(new Vector3(3f, 1f, 3f));
        // This door slides instead of turning, opens by itself after 1 s and closes 1 s after
        // that, with no sound.
        slide.openType = OpenType.Position;
        slide.speed = 4f;
        slide.autoOpen = slide.autoClose = true;
        slide.autoOpenAfter = slide.autoCloseAfter = 1f;
        slide.useSFX = false;
        slide.gameObject.SetActive(true);
        // Still shut at 0.9 s, open at z 2 by 1.5 s, shut again by 2.6 s.
        Engine.Run(0.9f);
        Assert.Equal(new Vector3(3f, 1f, 3f), slide.transform.position);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(3f, 1f, 2f), slide.transform.position);
        Engine.Run(1.1f);
        Assert.Equal(new Vector3(3f, 1f, 3f), slide.transform.position);
        slide.Open();
        Engine.Run(1.1f);
        // A second Open 1.1 s after the first still leaves it at the open place half a second
        // later.
        slide.Open();
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(3f, 1f, 2f), slide.transform.position);
    }

    [Fact]
    public void GrabCarryDropAndThrow()
    {
        StartGame();
        // The table's top is at 0.7 + 1.4 / 2 = 1.4, where the 0.4 box centred at 1.6 has its
        // bottom, so it rests there.
        GameScene.Box("Table", new Vector3(0f, 0.7f, 1.2f), new Vector3(1f, 1.4f, 1f)).SetActive(true);
        GrabbableObject box = Put<GrabbableObject>(Ahead, 0.4f);
        GrabbableEffectsData fx = box.effectsData = ScriptableObject.CreateInstance<GrabbableEffectsData>();
        fx.audioSourcePrefab = Sfx();
        fx.contactAudioClip = GameScene.Clip("hit");
        fx.contactParticle = Engine.MakePrefab(new GameObject("Spark"));
        fx.contactParticle.AddComponent<Spark>();
        // Contacts under this threshold spawn no particle: the drop below makes none, the throw
        // does.
        fx.contactParticleThreshold = 6f;
        box.useSFX = true;
        Spark.made = 0;
        GrabbableObject other = Put<GrabbableObject>(new Vector3(5f, 0.2f, 5f), 0.4f);
        other.effectsData = fx;
        box.gameObject.SetActive(true);
        other.gameObject.SetActive(true);
        Rigidbody body = box.GetComponent<Rigidbody>();
        UseGrab grab = scene.Player.GetComponentInChildren<UseGrab>();
        Joint joint = grab.GetComponent<Joint>();
        Transform head = scene.Player.Camera.GetMouseLook();
        Engine.Run(0.1f);
        Assert.Equal("<color=#00FF00>[LMB]</color> Pick up", Shown(((UseGrabHUD)grab.hud).text));

        Press("mouseLeft");
        Assert.False(body.useGravity);
        Assert.Same(body, joint.connectedBody);
        // The held offset in head space; after turning and walking back, the box must sit at the
        // same offset.
        Vector3 held = head.InverseTransformPoint(body.position);
        Look(450f);
        InputDevices.Press("s");
        Engine.Run(0.5f);
        InputDevices.Release("s");
        Engine.Run(0.5f);
        Assert.True(Vector3.Distance(Ahead, body.position) > 1f);
        Near(head.TransformPoint(held), body.position);

        Press("mouseLeft");
        Assert.True(body.useGravity);
        Assert.Null(joint.connectedBody);
        Vector3 dropped = body.position;
        Engine.Run(1f);
        // Dropped, it falls and rests with its centre at height 0.2, half its 0.4 size, without
        // spawning a particle.
        Near(new Vector3(dropped.x, 0.2f, dropped.z), body.position);
        Assert.Equal(0, Spark.made);
        AudioSource sfx = box.GetComponentInChildren<AudioSource>();
        // Sounds heard so far, so the throw's contact can be counted on its own.
        int heard = sfx.played.Count;

        // Looking down brings the box back into aim; looking up again aims the throw along the
        // view.
        Look(0f, -260f);
        Press("mouseLeft");
        Assert.Same(body, joint.connectedBody);
        Look(0f, 260f);
        Press("mouseRight");
        // The throw gives about 10 units per second along the view and more than 2 upward.
        Assert.InRange(Vector3.Dot(body.linearVelocity, head.forward), 9.5f, 10.5f);
        Assert.True(body.linearVelocity.y > 2f);
        Assert.True(RunUntil(() => Spark.made > 0, 3f));
        // The throw's impact spawns three particles but plays only one contact sound, the contact
        // clip.
        Assert.Equal(3, Spark.made);
        Assert.Equal(heard + 1, sfx.played.Count);
        Assert.Same(fx.contactAudioClip, sfx.played[heard].sound);
    }

    [Fact]
    public void GrabIgnoresStalePressesAndDisabledGrabbables()
    {
        StartGame();
        GrabbableObject box = Put<GrabbableObject>(Ahead, 0.4f);
        // Without gravity the box stays at Ahead for the whole test.
        box.GetComponent<Rigidbody>().useGravity = false;
        box.effectsData = ScriptableObject.CreateInstance<GrabbableEffectsData>();
        box.effectsData.audioSourcePrefab = Sfx();
        box.gameObject.SetActive(true);
        UseGrab grab = scene.Player.GetComponentInChildren<UseGrab>();
        Joint joint = grab.GetComponent<Joint>();

        // A press made while looking away is not kept for when the box comes back into aim.
        Look(450f);
        Press("mouseLeft");
        Look(-450f);
        Assert.Null(joint.connectedBody);
        // A collider that is not grabbable hides the prompt and drops the press.
        GameObject wall = Wall();
        Assert.Null(Shown(((UseGrabHUD)grab.hud).text));
        Press("mouseLeft");
        Object.Destroy(wall);
        Engine.Run(0.1f);
        Assert.Null(joint.connectedBody);

        // A box that cannot be used shows the red prompt and is not grabbed.
        box.canUse = false;
        Press("mouseLeft");
        Assert.Equal("<color=#FF0000>[LMB]</color> Pick up", Shown(((UseGrabHUD)grab.hud).text));
        Assert.Null(joint.connectedBody);
    }
}
