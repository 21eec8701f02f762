/*
 * Runs two dialogue flows through the scene that SceneTest builds. The Babka test places an NPC
 * with a dialogue under it and a trigger sphere ahead of the player, walks in with W held, and
 * samples the dialogue text every frame. From those samples it checks each line's reveal, hold and
 * fade, the Player map going off and back on, and who faces whom. The interrogation tests share
 * fields that Interrogate fills, and Question, Labels and Click then read and press the live
 * answer buttons.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class DialogueTests : SceneTest
{
    [Fact]
    public void WalkingIntoBabkaPlaysHerDialogueOnce()
    {
        StartGame();
        Player player = scene.Player;
        // The Player map is the signal: it is disabled when the dialogue starts and enabled again
        // when it ends.
        InputActionMap map = scene.playerData.inputAsset.FindActionMap("Player");
        // Built inactive so the NpcLookAt headBone field, set here by name, is in place before the
        // object starts.
        GameObject npc = GameScene.Inactive("Npc");
        npc.transform.position = new Vector3(0.5f, 0f, 5.5f);
        GameScene.Set(npc.AddComponent<NpcLookAt>(), "headBone", GameScene.Child("Head", npc.transform).transform);
        Dialogue dialogue = MakeDialogue("Dialogue", "BabkaTalk", "hello", "bye");
        dialogue.transform.SetParent(npc.transform);
        dialogue.lookTarget = new GameObject("Stove").transform;
        dialogue.lookTarget.position = new Vector3(4f, 1f, 4f);
        // Each counter must end at exactly 1, so OnExit and OnDialogueFinish each fire once per
        // dialogue.
        int exited = 0, finished = 0;
        dialogue.OnExit += () => exited++;
        dialogue.OnDialogueFinish.AddListener(() => finished++);
        // Babka sits 3 m ahead with a trigger sphere, so walking forward enters it and starts her
        // dialogue.
        GameObject babka = GameScene.Inactive("Babka");
        babka.transform.position = new Vector3(0f, 1f, 3f);
        babka.AddComponent<SphereCollider>().isTrigger = true;
        babka.AddComponent<Babka>().dialogue = dialogue;
        npc.SetActive(true);
        babka.SetActive(true);

        // W stays held for the whole dialogue, so the position checks show that movement is
        // blocked, not merely idle.
        InputDevices.Press("w");
        Assert.True(RunUntil(() => !map.enabled, 3f));
        // The position taken after 0.4 s must stay within 1 cm for the rest of the dialogue.
        Engine.Run(0.4f);
        Vector3 stop = player.transform.position;
        TMP_Text text = scene.dialogueUI.textComponent;
        Dictionary<string, int> held = new Dictionary<string, int>();
        HashSet<string> faded = new HashSet<string>();
        // A line counts as fully shown once maxVisibleCharacters reaches its length. It is tallied
        // as held while opaque and recorded as faded once its alpha reaches 0. Sampling stops when
        // OnDialogueFinish fires or after 5 s.
        Assert.True(RunUntil(() =>
        {
            if (text.text.Length > 0 && text.maxVisibleCharacters == text.text.Length)
            {
                if (text.color.a == 1f) held[text.text] = held.GetValueOrDefault(text.text) + 1;
                if (text.color.a == 0f) faded.Add(text.text);
            }
            return finished > 0;
        }, 5f));
        // The tests' table maps the keys hello and bye to these texts, and each must appear both
        // held and faded.
        string[] lines = { "Good day, son", "Go on" };
        Assert.Equal(lines, held.Keys);
        // With holdTime 0.1 s at 60 frames per second, a line held at full alpha lasts about 0.1 ×
        // 60 = 6 frames.
        Assert.All(held.Values, frames => Assert.True(frames >= 6));
        Assert.Equal(lines, faded);
        Assert.Equal(1, exited);
        // After the dialogue finishes, the UI is faded to 0 and its object is switched off.
        Assert.Equal(0f, scene.dialogueUI.canvasGroup.alpha);
        Assert.False(scene.dialogueUI.gameObject.activeSelf);
        Assert.True(map.enabled);
        Assert.True(Vector3.Distance(stop, player.transform.position) < 0.01f);
        // The player ends facing the Stove lookTarget at (4, 1, 4) within 1 degree, with height
        // ignored.
        Assert.True(FlatAngle(player.transform, dialogue.lookTarget.position) < 1f);
        // The NPC's body ends turned toward the player's camera head, within 6 degrees.
        Assert.True(FlatAngle(npc.transform, player.Camera.GetMouseLook().position) < 6f);

        // W is still held, so once the map is back the player walks more than 1 m in a second.
        Engine.Run(1f);
        Assert.True(Vector3.Distance(stop, player.transform.position) > 1f);
        // Backing up with S crosses Babka's trigger again without restarting her dialogue: the map
        // stays on and the start line is logged once.
        InputDevices.Release("w");
        InputDevices.Press("s");
        Engine.Run(2f);
        Assert.True(map.enabled);
        Assert.Single(logs, line => line == "Диалог начался!");

        // A different dialogue started directly through Sledak still disables the map after
        // Babka's has run.
        Sledak sledak = new GameObject("Sledak").AddComponent<Sledak>();
        sledak.dialogue = MakeDialogue("Dialogue", "SledakTalk", "bye");
        sledak.StartDialogue();
        Assert.False(map.enabled);
    }

    /// <summary>
    /// Gives the angle in degrees, from 0 to 180, between from's forward and the direction to `to`,
    /// with both flattened to the horizontal plane. Height gaps such as the raised stove or the
    /// camera head therefore do not count.
    /// </summary>
    private static float FlatAngle(Transform from, Vector3 to)
    {
        Vector3 direction = to - from.position;
        direction.y = 0f;
        return Vector3.Angle(new Vector3(from.forward.x, 0f, from.forward.z), direction);
    }

    /// <summary>
    /// Filled by Interrogate and read by the tests: the two ending canvases, the black fade canvas
    /// and how often each ending dialogue finished.
    /// </summary>
    private CanvasGroup good, bad, black;
    private int goodEnded, badEnded;

    /// <summary>
    /// Everything is wired while the Dopros object is inactive. After activation one frame passes,
    /// Activate runs, and a second frame builds the first question's buttons.
    /// </summary>
    private void Interrogate()
    {
        StartGame();
        // Both answers have no nextNode, so this question ends the interrogation. Home scores 3
        // and Out keeps the default reward.
        DoprosNode where = Node("Where were you?", new DoprosAnswer { answerText = "Home", scoreReward = 3 },
            new DoprosAnswer { answerText = "Out" });
        // Yes scores 4 and shows the reaction "Good." first, while No scores 3 and goes straight
        // on. Yes then Home totals 7, and No then Home totals 6.
        DoprosNode start = Node("Did you know her?",
            new DoprosAnswer { answerText = "Yes", scoreReward = 4, interviewerReaction = "Good.", nextNode = where },
            new DoprosAnswer { answerText = "No", scoreReward = 3, nextNode = where });
        GameObject go = GameScene.Inactive("Dopros");
        Dopros dopros = go.AddComponent<Dopros>();
        GameScene.Set(dopros, "startNode", start);
        dopros.goodDialogue = MakeDialogue("Dialogue", "GoodTalk", "good");
        dopros.goodDialogue.OnDialogueFinish.AddListener(() => goodEnded++);
        dopros.badDialogue = MakeDialogue("Dialogue", "BadTalk", "bad");
        dopros.badDialogue.OnDialogueFinish.AddListener(() => badEnded++);
        dopros.goodCanvas = good = new GameObject("Good").AddComponent<CanvasGroup>();
        dopros.badCanvas = bad = new GameObject("Bad").AddComponent<CanvasGroup>();
        dopros.black = black = new GameObject("Black").AddComponent<CanvasGroup>();
        dopros.sledak = GameScene.Inactive("Sledak");
        dopros.sledakHead = new GameObject("SledakHead").transform;
        go.SetActive(true);
        Engine.Frame(1f / 60f);
        dopros.Activate();
        Engine.Frame(1f / 60f);
    }

    /// <summary>
    /// The answers are appended in the given order, which is the order Labels later expects on
    /// screen.
    /// </summary>
    private static DoprosNode Node(string text, params DoprosAnswer[] answers)
    {
        DoprosNode node = ScriptableObject.CreateInstance<DoprosNode>();
        node.text = text;
        node.answers.AddRange(answers);
        return node;
    }

    /// <summary>
    /// Found by name on each read, so it always shows the page currently displayed.
    /// </summary>
    private static string Question => GameObject.Find("Question").GetComponent<TMP_Text>().text;

    private static IEnumerable<Transform> Buttons => GameObject.Find("Answers").transform.Cast<Transform>();

    private static string[] Labels => Buttons.Select(b => b.GetComponentInChildren<TMP_Text>().text).ToArray();

    private static void Click(string label)
    {
        // Invokes the first button whose label matches, then steps one frame so the next page is
        // built. First throws if no label matches.
        Buttons.First(b => b.GetComponentInChildren<TMP_Text>().text == label).GetComponent<Button>().onClick.Invoke();
        Engine.Frame(1f / 60f);
    }

    [Fact]
    public void InterrogationScoresAnswersAndEndsOnTheGoodScreen()
    {
        Interrogate();
        Assert.Equal("Did you know her?", Question);
        Assert.Equal(new[] { "Yes", "No" }, Labels);
        Click("Yes");
        Assert.Equal("Good.", Question);
        // A reaction page offers the single answer "..." to continue.
        Assert.Equal(new[] { "..." }, Labels);
        Click("...");
        Assert.Equal(new[] { "Home", "Out" }, Labels);
        Click("Home");
        // 4 + 3 = 7 ends on the good canvas, and its dialogue finishes once.
        Assert.True(RunUntil(() => good.alpha == 1f, 10f));
        Assert.Equal(1, goodEnded);
        // Six more seconds bring the black canvas to full while the good screen stays and the bad
        // ending never runs.
        Engine.Run(6f);
        Assert.Equal(1f, black.alpha);
        Assert.Equal((1f, 0f, 0), (good.alpha, bad.alpha, badEnded));
    }

    [Fact]
    public void InterrogationBelowSevenEndsOnTheBadScreen()
    {
        Interrogate();
        // No adds 3 with no reaction, so the second question follows at once. Adding Home's 3
        // gives 6, which ends on the bad screen.
        Click("No");
        Assert.Equal("Where were you?", Question);
        Click("Home");
        Assert.True(RunUntil(() => bad.alpha == 1f, 10f));
        Assert.Equal((1, 0, 0f), (badEnded, goodEnded, good.alpha));
    }
}
