// Stand-in for the NGUI window manager's UIWindow, written from this project's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dialog window with an id (WindowId), registered on Awake so that GetWindow finds it (a window
/// built inactive is found in the scene too).
/// Show runs onShowBegin and onShowWindow, activates the object and prints "[window] shown id";
/// HideAlternative deactivates it.
/// </summary>
public class UIWindow : MonoBehaviour
{
    static readonly Dictionary<string, UIWindow> windows = new Dictionary<string, UIWindow>();

    static UIWindow()
    {
        FrameDriver.OnReset += windows.Clear;
    }

    public string WindowId;

    public List<EventDelegate> onShowBegin = new List<EventDelegate>();

    public event Action onShowWindow;

    void Awake()
    {
        if (!string.IsNullOrEmpty(WindowId)) windows[WindowId] = this;
    }

    /// <summary>The window with the id: the one registered on Awake, else one in the scene that has not woken yet; or null.</summary>
    public static UIWindow GetWindow(string id)
    {
        UIWindow w;
        if (id == null) return null;
        if (windows.TryGetValue(id, out w))
        {
            if (w != null) return w;
            windows.Remove(id);
        }
        foreach (UIWindow found in FindObjectsOfType<UIWindow>(true))
        {
            if (found.WindowId == id)
            {
                windows[id] = found;
                return found;
            }
        }
        return null;
    }

    /// <summary>Stand-in helper for the host: whether the window with the id is shown.</summary>
    public static bool IsShown(string id)
    {
        UIWindow w = GetWindow(id);
        return w != null && w.gameObject.activeInHierarchy;
    }

    /// <summary>Stand-in helper for the host: the ids of the shown windows, in id order.</summary>
    public static List<string> ShownIds()
    {
        var ids = new List<string>();
        foreach (var id in new List<string>(windows.Keys)) if (IsShown(id)) ids.Add(id);
        ids.Sort(StringComparer.Ordinal);
        return ids;
    }

    public void Show()
    {
        EventDelegate.Execute(onShowBegin);
        if (onShowWindow != null) onShowWindow();
        gameObject.SetActive(true);
        Debug.Log("[window] shown " + WindowId);
    }

    public void HideAlternative()
    {
        gameObject.SetActive(false);
        Debug.Log("[window] hidden " + WindowId);
    }
}
