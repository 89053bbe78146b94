/*
 * Builds scene objects in code: plain objects parented by local position, solid boxes and ground
 * plots with a box collider and a renderer, and UI canvases, panels, images, labels and buttons.
 * The builders stack on one another: Box and Plot start from Obj, Img and Label start from Panel,
 * and Btn starts from Img. Art comes from Spr, Tex, Mat and Clip as blank assets that carry only a
 * name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Small helpers to lay out a scene in code the way a scene file would hold it: objects, boxes with
/// colliders, canvases, labels, images and buttons with their persistent listeners. Art is a blank
/// placeholder (an empty sprite, texture or material with a name).
/// </summary>
public static class Kit
{
    public static T Add<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }

    public static GameObject Obj(string name, GameObject parent, Vector3 pos = default(Vector3))
    {
        var go = new GameObject(name);
        // Parenting with worldPositionStays false and then setting localPosition makes pos
        // relative to the parent; with no parent, pos is a world position.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = pos;
        return go;
    }

    /// <summary>A solid with a box collider the size of its scale, and a renderer.</summary>
    public static GameObject Box(string name, GameObject parent, Vector3 pos, Vector3 size, string tag = null)
    {
        var go = Obj(name, parent, pos);
        // The box collider keeps its default unit size, so the scale alone sets its extent: a size
        // of (2, 1, 3) gives a 2 by 1 by 3 solid.
        go.transform.localScale = size;
        go.Add<BoxCollider>();
        go.Add<MeshRenderer>().material = Mat(name);
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>A flat plot lying on the ground: its local x/y plane faces up, as the fields expect.</summary>
    public static GameObject Plot(string name, Vector3 pos, float size, string tag)
    {
        var go = Obj(name, null, pos);
        // A 90 degree turn about x lays the local x/y plane flat, facing up.
        go.transform.localEulerAngles = new Vector3(90, 0, 0);
        go.transform.localScale = new Vector3(size, size, 1);
        // The collider is thin along local z, which becomes the vertical after the turn, so size 4
        // gives a 4 by 4 slab 0.02 thick.
        go.Add<BoxCollider>().size = new Vector3(1, 1, 0.02f);
        go.Add<MeshRenderer>().material = Mat(name);
        go.tag = tag;
        return go;
    }

    public static GameObject Canvas(string name, bool enabled = true, GameObject parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // A canvas with no parent is centred on the screen: on a 1920 by 1080 screen it sits at
        // (960, 540, 0).
        if (parent != null) go.transform.SetParent(parent.transform, false);
        else go.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        go.Add<Canvas>().enabled = enabled;
        return go;
    }

    public static GameObject Panel(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Unlike Obj, this needs a non-null parent, because it reads parent.transform directly.
        go.transform.SetParent(parent.transform, false);
        ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
        // An inactive panel stays in the hierarchy but is hidden, along with its children.
        go.SetActive(active);
        return go;
    }

    public static Image Img(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var img = Panel(name, parent, x, y, active).Add<Image>();
        img.sprite = Spr(name);
        return img;
    }

    public static Text Label(string name, GameObject parent, string text = "", float x = 0, float y = 0)
    {
        var t = Panel(name, parent, x, y).Add<Text>();
        t.text = text;
        return t;
    }

    public static Button Btn(string name, GameObject parent, float x, float y, Object target = null, string method = null, params object[] args)
    {
        var go = Img(name, parent, x, y).gameObject;
        var b = go.Add<Button>();
        // With no target the button gets no listener; Wire can add one later.
        if (target != null) b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    public static void Wire(this Button b, Object target, string method, params object[] args) { b.onClick.AddPersistentListener(target, method, args); }

    public static Sprite Spr(string name) { return new Sprite { name = name }; }
    public static Texture Tex(string name) { return new Texture2D { name = name }; }
    /// <summary>
    /// A null color gives white.
    /// </summary>
    public static Material Mat(string name, Color? color = null) { return new Material { name = name, color = color ?? Color.white }; }
    public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
    public static ParticleSystem Particles(string name, GameObject parent, Vector3 pos = default(Vector3))
    {
        return Obj(name, parent, pos).Add<ParticleSystem>();
    }
    public static GameObject[] Children(GameObject go)
    {
        var list = new GameObject[go.transform.childCount];
        // Only direct children are collected, in transform order.
        for (int i = 0; i < list.Length; i++) list[i] = go.transform.GetChild(i).gameObject;
        return list;
    }
}
