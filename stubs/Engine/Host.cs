// Stand-in for the engine's player loop and input (not a Unity name): frames run Start, coroutines,
// Invoke, tweens and the end-of-frame Destroy; input goes to the pointer handlers and buttons.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
    internal static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    internal static readonly List<UnityEngine.Coroutine> coroutines = new List<UnityEngine.Coroutine>();
    internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
    internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();

    /// <summary>
    /// Unlike Unity's player loop, a frame here never calls Update, LateUpdate or FixedUpdate; only
    /// Start, coroutine steps, due Invokes, tweens and deferred destroys run.
    /// </summary>
    public static void Frame()
    {
        Time.Tick();
        while (pendingStart.Count > 0)
        {
            MonoBehaviour behaviour = pendingStart[0];
            pendingStart.RemoveAt(0);
            if (behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                started.Add(behaviour);
                behaviour.Call("Start");
            }
        }
        foreach (UnityEngine.Coroutine coroutine in coroutines.ToArray())
        {
            if (coroutines.Contains(coroutine) && coroutine.Ready) coroutine.Step();
        }
        foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToArray())
        {
            invokes.Remove(invoke);
            if (invoke.owner != null) invoke.owner.Call(invoke.method);
        }
        foreach (Tween tween in Tween.running.ToArray())
        {
            if (tween.target is UnityEngine.Object target && target == null) tween.Kill();
            else if (tween.IsActive()) tween.Update();
        }
        foreach (GameObject go in pendingDestroy.ToArray()) DestroyNow(go);
        pendingDestroy.Clear();
    }

    private static void DestroyNow(GameObject go)
    {
        if (go.destroyed) return;
        go.destroyed = true;
        go.Refresh();
        go.transform.SetParent(null);
        GameObject.roots.Remove(go);
        foreach (Component component in go.GetComponentsInChildren<Component>(true))
        {
            component.destroyed = true;
            component.gameObject.destroyed = true;
            coroutines.RemoveAll(c => c.owner == (object)component);
            invokes.RemoveAll(i => i.owner == (object)component);
        }
    }

    public static void Run(float seconds)
    {
        RunUntil(() => false, seconds);
    }

    // Runs frames (about 60 a second) until the condition holds or the time is up.
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        do
        {
            Frame();
            if (condition()) return true;
            Thread.Sleep(16);
        }
        while (DateTime.UtcNow < end);
        return condition();
    }

    // Every active scene object in hierarchy order.
    public static IEnumerable<GameObject> AllObjects()
    {
        return GameObject.roots.ToArray().SelectMany(root => root.GetComponentsInChildren<Transform>(false)).Select(t => t.gameObject);
    }

    // NAME or NAME#2 (the second active object of that name in hierarchy order).
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        return AllObjects().Where(go => go.name == parts[0]).Skip(index).FirstOrDefault();
    }

    /// <summary>
    /// Events go only to the target's own components, whereas Unity's EventSystem passes each up
    /// the parent chain to the nearest object that handles it, so clicking a button's child text
    /// presses the button in Unity but not here.
    /// </summary>
    private static void Pointer(GameObject target, PointerEventData.InputButton button, bool down, bool up)
    {
        if (target == null || !target.activeInHierarchy) return;
        var data = new PointerEventData { button = button };
        Behaviour[] handlers = target.components.OfType<Behaviour>().Where(b => b.enabled).ToArray();
        Safely(() =>
        {
            if (down) foreach (IPointerDownHandler h in handlers.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
            if (!up) return;
            foreach (IPointerUpHandler h in handlers.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (IPointerClickHandler h in handlers.OfType<IPointerClickHandler>()) h.OnPointerClick(data);
            Button buttonComponent = target.GetComponent<Button>();
            if (button == PointerEventData.InputButton.Left && buttonComponent != null && buttonComponent.enabled && buttonComponent.interactable && target.activeInHierarchy)
            {
                buttonComponent.onClick.Invoke();
            }
        });
    }

    public static void Click(GameObject target) { Pointer(target, PointerEventData.InputButton.Left, true, true); }

    public static void RightClick(GameObject target) { Pointer(target, PointerEventData.InputButton.Right, true, true); }

    public static void Hold(GameObject target, float seconds)
    {
        Pointer(target, PointerEventData.InputButton.Left, true, false);
        Run(seconds);
        Pointer(target, PointerEventData.InputButton.Left, false, true);
    }

    public static void Hover(GameObject target)
    {
        if (target != null && target.activeInHierarchy)
            Safely(() => { foreach (IPointerEnterHandler h in target.components.OfType<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData()); });
    }

    public static void Leave(GameObject target)
    {
        if (target != null && target.activeInHierarchy)
            Safely(() => { foreach (IPointerExitHandler h in target.components.OfType<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData()); });
    }

    // The typed text replaces the field's text.
    public static void Type(GameObject target, string text)
    {
        TMP_InputField field = target.GetComponent<TMP_InputField>();
        field.text = text;
    }

    public static void Submit(GameObject target)
    {
        TMP_InputField field = target.GetComponent<TMP_InputField>();
        Safely(() => field.onSubmit.Invoke(field.text));
    }

    internal static void Safely(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogError(e.InnerException ?? e);
        }
    }

    // Destroys every scene object, so that the next scene's singletons take over.
    public static void Unload()
    {
        foreach (GameObject root in GameObject.roots.ToArray()) DestroyNow(root);
        pendingStart.Clear();
        started.Clear();
        coroutines.Clear();
        invokes.Clear();
        pendingDestroy.Clear();
        foreach (Tween tween in Tween.running.ToArray()) tween.Kill();
    }

    // Every active text and input field (under the named object, if given) with its object's name.
    public static void Show(TextWriter writer, string under = null)
    {
        IEnumerable<GameObject> objects = under == null ? AllObjects() : Find(under)?.GetComponentsInChildren<Transform>().Select(t => t.gameObject) ?? Enumerable.Empty<GameObject>();
        foreach (GameObject go in objects)
        {
            string label = go.transform.parent == null ? go.name : go.transform.parent.name + "/" + go.name;
            foreach (TextMeshProUGUI text in go.components.OfType<TextMeshProUGUI>().Where(t => t.enabled && t.text != ""))
                writer.WriteLine(label + ": " + text.text);
            foreach (TMP_InputField field in go.components.OfType<TMP_InputField>())
                writer.WriteLine(label + ": [" + field.text + "]");
        }
    }

    // Commands, one a line, while frames keep running: click, rightclick, hold, hover, leave, type,
    // submit, wait, show, quit.
    public static void RunCommands(TextReader reader, TextWriter writer)
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = reader.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!lines.IsCompleted)
        {
            Frame();
            if (!lines.TryTake(out string command, 16)) continue;
            string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") return;
            if (words[0] == "wait") { Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); continue; }
            if (words[0] == "show") { Show(writer, words.Length > 1 ? words[1] : null); continue; }
            GameObject target = words.Length > 1 ? Find(words[1]) : null;
            if (target == null)
            {
                writer.WriteLine("No active object named " + (words.Length > 1 ? words[1] : "(none)"));
                continue;
            }
            switch (words[0])
            {
                case "click": Click(target); break;
                case "rightclick": RightClick(target); break;
                case "hold": Hold(target, float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "hover": Hover(target); break;
                case "leave": Leave(target); break;
                case "type": Type(target, words.Length > 2 ? words[2] : ""); break;
                case "submit": Submit(target); break;
                default: writer.WriteLine("Unknown command " + words[0]); break;
            }
        }
    }
}
