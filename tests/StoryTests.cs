/*
 * Builds a small detective story in code and plays it through input and frames: a house with a
 * trigger zone and three dialogues, a proof quest and a trail quest of two items each, and a trash
 * can whose item opens a letter puzzle. Story fills the shared fields that the helpers and the
 * tests then read, so each test calls it first. The tests check the dialogue text, the quest
 * counter and description, whether the player action map is on, fades, teleports and their timing,
 * and that the errors list stays empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using Xunit;

public class StoryTests : SceneTest
{
    /// <summary>
    /// Every localized text here comes from this table; quest keys add a suffix or an index to
    /// their prefix, such as "p0" or "p0ui".
    /// </summary>
    private const string T = "StoryChain";
    private SledakHata hata;
    private SphereCollider zone;
    private UseableEffectsData effects;
    private GameObject[] proofs, trails;
    private GameObject canItem;

    private static string Text => DialogueUI.Instance.textComponent.text;
    private string Count => scene.Player.questUI.count.text;
    private string Description => scene.Player.questUI.description.text;
    private InputActionMap Map => scene.playerData.inputAsset.FindActionMap("Player");
    /// <summary>
    /// True once the player stands within 0.2 units of the target, close enough to count a teleport
    /// as done.
    /// </summary>
    private bool At(Transform t) => Vector3.Distance(scene.Player.transform.position, t.position) < 0.2f;

    private void Story()
    {
        StartGame();
        // One effects asset, whose sound prefab carries an AudioSource, is shared by every item
        // that Item creates.
        effects = ScriptableObject.CreateInstance<UseableEffectsData>();
        effects.audioSourcePrefab = Engine.MakePrefab(new GameObject("Sfx"));
        effects.audioSourcePrefab.AddComponent<AudioSource>();

        // Objects are built inactive and switched on only after their fields are set, so the
        // components wake with their dialogues and data in place.
        GameObject h = GameScene.Inactive("SledakHata");
        h.transform.position = new Vector3(0f, 0f, 3f);
        zone = h.AddComponent<SphereCollider>();
        zone.isTrigger = true;
        hata = h.AddComponent<SledakHata>();
        hata.sledakFirst = MakeDialogue(T, "First", "first");
        hata.searchProofDialogue = MakeDialogue(T, "Proof", "proof");
        hata.searchTrailsDialogue = MakeDialogue(T, "Trail", "trail");
        h.SetActive(true);
        // The prefixes "p" and "t" keep the two quests' keys apart: "pStart", "pFind", "p0",
        // "t1ui" and so on.
        proofs = Quest<Quest_Proof, QuestItem_Proof>("p");
        trails = Quest<Quest_Trail, QuestItem_Trail>("t");

        GameObject can = GameScene.Inactive("TrashCan");
        TrashCan trash = can.AddComponent<TrashCan>();
        trash.trashCanDialogue = MakeDialogue(T, "Can", "can");
        trash.afterPuzzleDialogue = MakeDialogue(T, "After", "after");
        trash.afterPuzzleDialogueOnFinishSledak = MakeDialogue(T, "AfterSledak", "sledak");
        trash.uiDescription = new LocalizedString(T, "canUI");
        can.SetActive(true);
        canItem = Item<TrashCan_Item>("CanItem");
    }

    /// <summary>
    /// Creates a quest and two items for it; item i gets the same QuestData that sits at index i of
    /// itemsToFind, which ties it to the i-th turn of the search.
    /// </summary>
    private GameObject[] Quest<Q, I>(string p) where Q : SearchQuestBehaviour where I : SearchQuestItemBehaviour
    {
        GameObject go = GameScene.Inactive(p);
        Q quest = go.AddComponent<Q>();
        quest.startQuestDialogue = MakeDialogue(T, p + "Start", p + "Start");
        quest.questDialogue = MakeDialogue(T, p + "Find");
        quest.textSpeed = 0.2f;
        quest.holdTime = quest.fadeOutTime = 0.1f;
        GameObject[] items = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            QuestData data = ScriptableObject.CreateInstance<QuestData>();
            data.onStartFindDialogueText = new LocalizedString(T, p + i);
            data.itemDescriptionForUI = new LocalizedString(T, p + i + "ui");
            quest.itemsToFind.Add(data);
            items[i] = Item<I>(p + i);
            items[i].GetComponent<I>().data = data;
        }
        go.SetActive(true);
        return items;
    }

    private GameObject Item<C>(string name) where C : MonoBehaviour
    {
        // Items start far off at (50, 0, 50), out of the player's aim, and only come into reach
        // when Use moves them in front of the eyes.
        GameObject go = GameScene.Box(name, new Vector3(50f, 0f, 50f), Vector3.one * 0.3f);
        go.AddComponent<InteractableObject>().effectsData = effects;
        go.AddComponent<C>();
        go.SetActive(true);
        return go;
    }

    /// <summary>Aims at the item (brought in front of the eyes) and presses E.</summary>
    private void Use(GameObject item)
    {
        Transform head = scene.Player.Camera.GetMouseLook();
        item.transform.position = head.position + head.forward;
        InputDevices.Press("e");
        // One frame at 60 fps passes between press and release, so the key is read as a single
        // press.
        Engine.Frame(1f / 60f);
        InputDevices.Release("e");
    }

    [Fact]
    public void DoorDialogueTitleTeleportThenSledak()
    {
        Story();
        DoorToPart2 door = GameScene.Inactive("Door").AddComponent<DoorToPart2>();
        door.dialogue = MakeDialogue(T, "DoorDialogue", "door");
        door.dialogue.OnDialogueFinish.AddListener(door.ToPart2);
        door.gameObject.SetActive(true);

        // Calling OnInteract directly opens the door dialogue; its finish listener then runs
        // ToPart2.
        door.OnInteract();
        Assert.True(RunUntil(() => Text == "Door"));
        Assert.False(Map.enabled);
        CanvasGroup black = scene.Player.fade.canvasGroup;
        Assert.True(RunUntil(() => black.alpha > 0f));
        // Times are measured from the first frame the fade darkens: the teleport lands about 1 s
        // in with the screen nearly black, input returns near 6 s and the house dialogue starts
        // near 8.5 s.
        float start = Time.time;
        Assert.True(RunUntil(() => At(scene.hataSpawn)));
        Assert.InRange(Time.time - start, 0.9f, 1.1f);
        Assert.True(black.alpha > 0.9f);
        Assert.True(RunUntil(() => Map.enabled));
        Assert.InRange(Time.time - start, 5.9f, 6.1f);
        Assert.True(RunUntil(() => Text == "Sledak"));
        Assert.InRange(Time.time - start, 8.4f, 8.7f);
        Assert.Empty(errors);
    }

    [Fact]
    public void ZoneRunsProofQuestThenTrailQuestInOrder()
    {
        Story();
        // Holding W walks the player forward into the house's trigger zone until the proof quest's
        // text appears.
        InputDevices.Press("w");
        Assert.True(RunUntil(() => Text == "Find proof"));
        InputDevices.Release("w");
        // The zone switches itself off once it has fired, so staying inside does not start the
        // quest again.
        Assert.False(zone.enabled);
        Assert.True(RunUntil(() => Map.enabled));
        // Items stay unusable for about two seconds after input returns; one item is checked just
        // before that point and the other just after.
        Engine.Run(1.9f);
        Assert.False(proofs[0].GetComponent<InteractableObject>().canUse);
        Assert.True(RunUntil(() => proofs[1].GetComponent<InteractableObject>().canUse, 0.3f));

        // The text and description name item 1 until it is used, then item 2, following the order
        // of itemsToFind.
        Assert.True(RunUntil(() => Count == "0/2"));
        Assert.Equal(("Find proof 1", "Proof 1"), (Text, Description));
        Use(proofs[0]);
        Assert.True(RunUntil(() => Count == "1/2"));
        Assert.Equal(("Find proof 2", "Proof 2"), (Text, Description));
        Use(proofs[1]);
        // The finish re-arms the zone, and the player inside enters it again.
        Assert.True(RunUntil(() => Text == "Find trails"));
        Assert.True(RunUntil(() => Count == "0/2" && Description == "Trail 1"));
        // An item used out of turn does not count and stays usable for its turn.
        Use(trails[1]);
        // Three seconds leave time for a wrongly counted use to show in the counter or in the item
        // being switched off.
        Engine.Run(3f);
        Assert.True(trails[1].activeSelf);
        Assert.Equal(("0/2", "Trail 1"), (Count, Description));
        Use(trails[0]);
        // The last item, found while its announcement still plays, ends the quest all the same.
        Assert.True(RunUntil(() => Text == "Find trail 2"));
        Use(trails[1]);
        Assert.True(RunUntil(() => hata.isFinishTrails));
        // The last found item is switched off within a second of the finish.
        Engine.Run(1f);
        Assert.False(trails[1].activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void TrashCanLetterPuzzleLeadsToInterrogation()
    {
        Story();
        // A fixed seed makes the puzzle's starting layout repeatable, and the check that each
        // piece starts more than 5 units from its solved place relies on it.
        Random.InitState(7);
        GameObject canvas = GameScene.Child("Puzzle", scene.Player.letterUI.transform);
        canvas.AddComponent<Canvas>();
        GameObject m = GameScene.Inactive("PuzzleManager");
        m.transform.SetParent(canvas.transform, false);
        PuzzleManager puzzle = m.AddComponent<PuzzleManager>();
        // Index 1 has no piece: the list keeps a null entry there, the drag loop skips it, and its
        // solved value is never read.
        Vector2[] solved = { new Vector2(0f, 0f), default, new Vector2(100f, 50f), new Vector2(-80f, 120f) };
        List<PuzzlePiece> pieces = new List<PuzzlePiece>();
        for (int i = 0; i < solved.Length; i++)
        {
            GameObject piece = i == 1 ? null : new GameObject("Piece" + i, typeof(RectTransform));
            piece?.transform.SetParent(canvas.transform, false);
            if (piece != null) ((RectTransform)piece.transform).anchoredPosition = solved[i];
            pieces.Add(piece?.AddComponent<PuzzlePiece>());
        }
        GameScene.Set(puzzle, "pieces", pieces);
        // Pieces within 5 units of their solved place count as placed, which is why the start
        // check asks for more than 5.
        GameScene.Set(puzzle, "allowedError", 5f);
        m.SetActive(true);

        GameObject d = GameScene.Inactive("Dopros");
        Dopros dopros = d.AddComponent<Dopros>();
        DoprosNode node = ScriptableObject.CreateInstance<DoprosNode>();
        node.text = "Where were you?";
        GameScene.Set(dopros, "startNode", node);
        dopros.sledak = GameScene.Inactive("Sledak");
        dopros.sledakHead = dopros.sledak.transform;
        d.SetActive(true);
        Engine.Run(0.1f);
        // The can's item cannot be used before the trail quest is done.
        Assert.False(canItem.GetComponent<InteractableObject>().canUse);

        // Starting the trail quest directly skips the zone and the proof quest.
        hata.StartTrailQuest();
        Assert.True(RunUntil(() => Count == "0/2"));
        Use(trails[0]);
        Assert.True(RunUntil(() => Count == "1/2"));
        Use(trails[1]);
        Assert.True(RunUntil(() => hata.isFinishTrails));
        // After the trail quest the zone stays off, unlike after the proof quest, which re-arms
        // it.
        Assert.False(zone.enabled);
        // The can dialogue is due between 6.9 and 7.7 seconds after the finish: absent at 6.9,
        // present within 0.8 more.
        Engine.Run(6.9f);
        Assert.NotEqual("Trash can", Text);
        Assert.True(RunUntil(() => Text == "Trash can", 0.8f));
        Assert.True(RunUntil(() => Description == "Check the can"));
        Assert.Equal("", Count);

        CanvasGroup letter = scene.Player.letterUI.canvasGroup;
        // Locking the cursor first shows that opening the letter is what frees it.
        Cursor.lockState = CursorLockMode.Locked;
        Use(canItem);
        Assert.True(RunUntil(() => letter.alpha == 1f));
        Assert.False(Map.enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        PointerEventData drag = new PointerEventData(EventSystem.current);
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] == null) continue;
            RectTransform rt = (RectTransform)pieces[i].transform;
            Assert.True(Vector2.Distance(rt.anchoredPosition, solved[i]) > 5f);
            // Each delta is the gap from the piece's current place to its solved one, so a single
            // drag carries it there.
            drag.delta = solved[i] - rt.anchoredPosition;
            pieces[i].OnBeginDrag(drag);
            pieces[i].OnDrag(drag);
            pieces[i].OnEndDrag(drag);
        }
        // Solving fades the letter out, plays the letter line and then the closing line, and moves
        // the player to part3Spawn while the fade is still partly dark, where the interrogation
        // asks its first question with sledak switched on.
        Assert.True(RunUntil(() => letter.alpha == 0f));
        Assert.True(RunUntil(() => Text == "A letter"));
        Assert.True(RunUntil(() => Text == "Good work"));
        Assert.True(RunUntil(() => At(scene.part3Spawn)));
        Assert.True(scene.Player.fade.canvasGroup.alpha > 0.3f);
        TMP_Text question = scene.Player.doprosUI.GetComponentInChildren<TMP_Text>();
        Assert.True(RunUntil(() => question.text == "Where were you?"));
        Assert.True(dopros.sledak.activeSelf);
        Assert.Empty(errors);
    }
}
