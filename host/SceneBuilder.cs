using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Does the part of the scene files: creates the game's objects with their inspector fields, the prefabs and pools,
/// then activates them so that the engine stand-in runs Awake, OnEnable and Start. Each area of the game builds its
/// own objects in its own partial file (Scene*.cs).
/// </summary>
public partial class SceneBuilder
{
    private readonly List<GameObject> roots = new List<GameObject>();

    partial void BuildBoot();
    partial void BuildServer();
    partial void BuildMatch();
    partial void BuildSocial();
    partial void BuildFacebook();
    partial void BuildPlatforms();
    partial void BuildStore();
    partial void BuildUpgrades();

    partial void ScreenBoot(StringBuilder sb);
    partial void ScreenMatch(StringBuilder sb);
    partial void ScreenSocial(StringBuilder sb);
    partial void ScreenServer(StringBuilder sb);
    partial void ScreenFacebook(StringBuilder sb);
    partial void ScreenStore(StringBuilder sb);
    partial void ScreenUpgrades(StringBuilder sb);

    /// <summary>
    /// Clears the engine stand-in and builds the whole scene: every root object is made inactive, filled, then
    /// activated in the order it was made (Global first, as its Awake loads the data the others read).
    /// </summary>
    public static SceneBuilder Build()
    {
        FrameDriver.Reset();
        SceneBuilder b = new SceneBuilder();
        b.BuildBoot();
        b.BuildServer();
        b.BuildMatch();
        b.BuildSocial();
        b.BuildFacebook();
        b.BuildPlatforms();
        b.BuildStore();
        b.BuildUpgrades();
        foreach (GameObject go in b.roots)
        {
            go.SetActive(true);
        }
        FrameDriver.Step(0f);
        return b;
    }

    /// <summary>A root object of the scene, inactive until the whole scene is built.</summary>
    public GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>A child object.</summary>
    public static GameObject Obj(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A child object with one component.</summary>
    public static T Obj<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel l = Obj<UILabel>(name, parent);
        l.text = text;
        return l;
    }

    public static UISprite Sprite(string name, Transform parent, string spriteName = "")
    {
        UISprite s = Obj<UISprite>(name, parent);
        s.spriteName = spriteName;
        return s;
    }

    /// <summary>Turns a finished object into a prefab asset, outside the scene.</summary>
    public static T Prefab<T>(T component) where T : Component
    {
        FrameDriver.MakePrefab(component.gameObject);
        return component;
    }

    /// <summary>The path of an object from its root, as GameObject.Find takes it.</summary>
    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// What a player would see now: the shown windows and dialog texts, the header, each area's own view, and the
    /// texts and sprites of the active labels.
    /// </summary>
    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        ScreenBoot(sb);
        ScreenMatch(sb);
        ScreenSocial(sb);
        ScreenServer(sb);
        ScreenFacebook(sb);
        ScreenStore(sb);
        ScreenUpgrades(sb);
        sb.AppendLine("-- labels");
        foreach (UILabel l in Object.FindObjectsOfType<UILabel>().OrderBy(x => PathOf(x.transform)))
        {
            if (!string.IsNullOrEmpty(l.text))
            {
                sb.AppendLine("  " + PathOf(l.transform) + ": " + l.text);
            }
        }
        sb.AppendLine("-- sprites");
        foreach (UISprite s in Object.FindObjectsOfType<UISprite>().OrderBy(x => PathOf(x.transform)))
        {
            if (!string.IsNullOrEmpty(s.spriteName))
            {
                sb.AppendLine("  " + PathOf(s.transform) + ": " + s.spriteName);
            }
        }
        return sb.ToString();
    }
}
