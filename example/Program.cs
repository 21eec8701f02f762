using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The start: builds the bootstrap scene, then reads one command a line from standard input and runs frames.
///   press KEY / release KEY / tap KEY    a key or mouse button by its name (w, leftShift, e, mouseLeft, ...)
///   mouse DX DY                          moves the mouse by that delta for one frame
///   wait SECONDS                         runs frames for that long
///   click NAME                           clicks the active button with that object name
///   quit
/// After each line it prints one status line.
/// </summary>
public static class Program
{
    private const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        PlayerPrefs.Folder = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
        bool quit = false;
        Application.quitting += () => quit = true;
        GameManagerBehaviour.OnGameReady += () => GameManager.Instance.StartGame();

        GameScene scene = GameScene.Build();
        Engine.Run(0.5f);
        Console.WriteLine(Status(scene));

        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                switch (words[0])
                {
                    case "press": InputDevices.Press(words[1]); Engine.Frame(FrameTime); break;
                    case "release": InputDevices.Release(words[1]); Engine.Frame(FrameTime); break;
                    case "tap":
                        InputDevices.Press(words[1]);
                        Engine.Frame(FrameTime);
                        InputDevices.Release(words[1]);
                        Engine.Frame(FrameTime);
                        break;
                    case "mouse": InputDevices.MoveMouse(new Vector2(Number(words[1]), Number(words[2]))); Engine.Frame(FrameTime); break;
                    case "wait": Engine.Run(Number(words[1]), FrameTime); break;
                    case "click": Click(words[1]); Engine.Frame(FrameTime); break;
                    case "quit": quit = true; break;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine("missing or unreadable number in: " + line);
            }
            Console.WriteLine(Status(scene));
        }
        Engine.Unload();
        return 0;
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>What Unity's event system does on a click: the click handlers, then the button's onClick.</summary>
    public static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("no active object named " + name);
            return;
        }
        PointerEventData data = new PointerEventData(EventSystem.current);
        foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
        Button button = target.GetComponent<Button>();
        if (button != null && button.interactable) button.onClick.Invoke();
    }

    public static string Status(GameScene scene)
    {
        Player player = scene.Player;
        Vector3 p = player.transform.position;
        string status = string.Format(CultureInfo.InvariantCulture, "pos ({0:F2}, {1:F2}, {2:F2}) yaw {3:F0} | {4}",
            p.x, p.y, p.z, player.transform.eulerAngles.y, player.Movement.GetState());

        foreach (UseHUDBehaviour hud in new UseHUDBehaviour[] { player.GetComponentInChildren<UseInteractionHUD>(), player.GetComponentInChildren<UseGrabHUD>() })
        {
            TMP_Text prompt = hud.container.GetComponentInChildren<TMP_Text>();
            if (prompt != null) status += " | hud: " + prompt.text;
        }

        DialogueUI dialogue = DialogueUI.Instance;
        if (dialogue.canvasGroup.gameObject.activeSelf && dialogue.textComponent.text.Length > 0)
        {
            string text = dialogue.textComponent.text;
            status += " | dialogue: " + text.Substring(0, Math.Min(text.Length, dialogue.textComponent.maxVisibleCharacters));
        }

        if (player.GetComponentInChildren<PauseUI>().IsActive()) status += " | paused";
        foreach (PanelUIBehaviour panel in player.GetComponentInChildren<PlayerUI>().openPanels) status += " | open: " + panel.name;
        return status;
    }
}
