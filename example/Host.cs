// The host's part, which the engine and the headset would play: builds in code the scene and the view prefab,
// starts them, turns typed lines into headset input, plays frames and prints what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.UI;
using VallezaFramework;

public static class Host
{
    /// <summary>
    /// Pipe-separated names of the model objects made under "Models". Split splits only on '|', so
    /// names with spaces and parentheses such as "tx10_2 (1)" are kept whole.
    /// </summary>
    const string Models = "TypeOfModelA|TypeOfModelB|TypeOfModelBTarget|ghc-2024-MR_effec|tx1|tx2|tx3|tx4|tx5|tx6|tx7|tx8|tx9|"
        + "tx10_1|tx10_2|tx10_2 (1)|tx10_3|tx10_3 (1)|tx10_3 (2)|tx10_3 (3)|tx10_3 (4)|tx10_4|tx11_1|tx11_1 (2)";
    /// <summary>
    /// The current scene root. Load replaces it, and Find and Report look only under it.
    /// </summary>
    public static GameObject Root { get; private set; }
    /// <summary>
    /// The facts printed by the last Report, used as the baseline for the next diff.
    /// </summary>
    static HashSet<string> seen = new();

    /// <summary>Loads the scene in place of the one loaded before, and starts it.</summary>
    public static void Load()
    {
        // The previous root is hidden rather than removed. Its owners are then no longer active in
        // hierarchy, so Engine.Play drops their coroutines on the next frame.
        Root?.SetActive(false);
        Root = new GameObject("NormalRunStep");
        // Made hidden. ListenerFrameComponent.Start later calls ShowThisView on NormalRun, which
        // makes it active.
        var view = Make("NormalRun", Root.transform, false);
        // Each tuple holds a button, its selected image, its unselected image and an optional
        // hint. The trailing spaces in the EnterWater image names are part of those names, and
        // FindDeep compares names exactly.
        foreach (var (button, select, noSelect, hint) in new[] {
            ("Return", "ReturnSelect", "ReturnNoSelect", null),
            ("EnterGas", "EnterGasSelect", "EnterGasNoSelect", "EnterGasClickHint"),
            ("EnterWater", "EnterWaterSelect ", "EnterWaterNoSelect ", "EnterWaterClickHint") })
        {
            var buttonObject = Make(button, view.transform, true);
            var interactable = buttonObject.AddComponent<Interactable>();
            // The focus receiver must be added before the press receiver. Raise and
            // MRTKButtonListener read them by index 0 and 1.
            interactable.InteractableEvents.Add(new InteractableEvent { Receiver = new InteractableOnFocusReceiver() });
            interactable.InteractableEvents.Add(new InteractableEvent { Receiver = new InteractableOnPressReceiver() });
            buttonObject.AddComponent<PressableButtonHoloLens2>();
            // The selected image starts hidden and the unselected one starts shown.
            Make(select, buttonObject.transform, false).AddComponent<Image>();
            Make(noSelect, buttonObject.transform, true).AddComponent<Image>();
            if (hint != null) Make(hint, buttonObject.transform, false).AddComponent<Image>();
        }
        view.AddComponent<BaseWindowGenerateScripts>();
        view.AddComponent<NormalRun>();
        // DeviceRun is a sibling of the NormalRun view under Root, which is where
        // BaseWindow.ShowView searches (transform.parent's children).
        Make("DeviceRun", Root.transform, false).AddComponent<DeviceRun>();

        var scene = Make("Models", Root.transform, true);
        // Only names starting with "TypeOfModelB" start shown, that is TypeOfModelB and
        // TypeOfModelBTarget. Every other model starts hidden.
        foreach (var model in Models.Split('|')) Make(model, scene.transform, model.StartsWith("TypeOfModelB"));
        foreach (var animator in new[] { "tx1_1", "tx2_1", "tx3_1", "tx6_1" })
            Make(animator, Find(animator[..3]), animator != "tx2_1").AddComponent<Animator>();
        // Added after all the models exist, because AddComponent sends Awake at once.
        scene.AddComponent<NormalRunSceneComponent>();

        var audio = Make("ButtonAudio", Root.transform, true);
        Make("ButtonPressAudio", audio.transform, true).AddComponent<AudioSource>();
        Make("ButtonUnpressAudio", audio.transform, true).AddComponent<AudioSource>();
        audio.AddComponent<ButtonAudioSceneComponent>();

        // Added last because its Awake, sent at once, looks up NormalRun and the two scene
        // components under Root. Added any earlier, those fields would stay null.
        Root.AddComponent<ListenerFrameComponent>();
        // Zero seconds plays no frame and leaves the time unchanged. It only sends the queued
        // Start messages, including the one that shows NormalRun.
        Engine.Play(0);
    }

    static GameObject Make(string name, Transform parent, bool shown)
    {
        var made = new GameObject(name, parent);
        made.SetActive(shown);
        return made;
    }

    public static Transform Find(string name) => Root.transform.FindDeep(name);

    /// <summary>Raises a headset input word (focus, unfocus, press, release, touch, untouch) on the named button.</summary>
    public static void Raise(string word, string button)
    {
        // A missing object and an object without an Interactable both end up as an
        // ArgumentException, which Main catches.
        var interactable = Find(button)?.GetComponent<Interactable>() ?? throw new ArgumentException($"no button {button}");
        var pressable = interactable.GetComponent<PressableButtonHoloLens2>();
        var focus = (InteractableOnFocusReceiver)interactable.InteractableEvents[0].Receiver;
        var press = (InteractableOnPressReceiver)interactable.InteractableEvents[1].Receiver;
        switch (word)
        {
            // HasFocus changes before the event fires, so listeners see the new focus state.
            case "focus": interactable.HasFocus = true; focus.OnFocusOn.Invoke(); break;
            case "unfocus": interactable.HasFocus = false; focus.OnFocusOff.Invoke(); break;
            case "press": press.OnPress.Invoke(); break;
            case "release": press.OnRelease.Invoke(); break;
            // IsTouching is true for the duration of both ButtonPressed and ButtonReleased,
            // because touch sets it before firing and untouch clears it after.
            case "touch": pressable.IsTouching = true; pressable.ButtonPressed.Invoke(); break;
            case "untouch": pressable.ButtonReleased.Invoke(); pressable.IsTouching = false; break;
            default: throw new ArgumentException($"no input {word}");
        }
    }

    /// <summary>Prints the game time and what changed since the last report: objects shown and hidden, animator states, sounds.</summary>
    static void Report(bool always)
    {
        // Every node gives a shown or hidden fact. It adds an animator fact once a state has been
        // played and a sound fact once played, and the nulls are then dropped. Hiding X turns
        // "shown X" into the new fact "hidden X", and replaying a sound makes "sound A #2" new.
        var now = Root.transform.GetComponentsInChildren<Transform>(true).SelectMany(node => new[] {
            (node.gameObject.activeSelf ? "shown " : "hidden ") + node.name,
            node.GetComponent<Animator>() is { PlayedState: { } state } ? $"{node.name} plays \"{state}\"" : null,
            node.GetComponent<AudioSource>() is { PlayCount: > 0 and var plays } ? $"sound {node.name} #{plays}" : null,
        }).Where(fact => fact != null).ToHashSet();
        var changed = now.Except(seen).ToList();
        seen = now;
        // A per-frame report during a wait passes false, so it prints only the frames where
        // something changed.
        if (always || changed.Count > 0)
            Console.WriteLine($"{Time.time:0.00}s  {(changed.Count > 0 ? string.Join(", ", changed) : "no change")}");
    }

    public static void Main()
    {
        Load();
        Report(true);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // The line splits into at most two parts: "wait 1.5" gives ["wait", "1.5"], and a
            // blank line gives none, so only Report runs.
            var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Only ArgumentException and FormatException are caught. Any other exception, such as
            // one thrown by a listener, ends Main.
            try
            {
                // InvariantCulture reads "1.5" with a dot whatever the locale. At 100 frames per
                // second this plays 150 frames, reporting after each one.
                if (words is ["wait", var seconds]) Engine.Play(float.Parse(seconds, CultureInfo.InvariantCulture), () => Report(false));
                else if (words is [var word, var button]) Raise(word, button);
                else if (words.Length > 0) throw new ArgumentException("one word and one button, or wait SECONDS");
                // After a wait, the per-frame reports have already taken the changes, so this
                // usually prints the end time with "no change".
                Report(true);
            }
            catch (Exception e) when (e is ArgumentException or FormatException)
            {
                Console.WriteLine($"{e.Message}: focus, unfocus, press, release, touch or untouch with Return, EnterGas or EnterWater; wait SECONDS");
            }
        }
    }
}
