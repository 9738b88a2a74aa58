// Stand-in for EZ GUI's sprites and labels (SpriteRoot, SpriteBase, AutoSprite, PackedSprite, SpriteText): nothing is drawn; a label's text change prints one line, as a player would read it.
using System;
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
    public Color Color = Color.white;
    public float width = 1f, height = 1f;
    public Camera renderCamera;
    bool m_Hidden;

    public virtual void SetColor(Color c) { Color = c; }
    public virtual void Hide(bool tf) { m_Hidden = tf; }
    public bool IsHidden() { return m_Hidden; }
    public virtual void SetSize(float w, float h) { width = w; height = h; }
}

public class SpriteBase : SpriteRoot
{
    protected int stateIndex;
    public virtual void SetState(int index) { stateIndex = index; }
}

public class AutoSpriteBase : SpriteBase { }
public class PackedSprite : AutoSpriteBase { }
public class AutoSprite : AutoSpriteBase { }

public class SpriteText : MonoBehaviour
{
    public enum Anchor_Pos { Upper_Left, Upper_Center, Upper_Right, Middle_Left, Middle_Center, Middle_Right, Lower_Left, Lower_Center, Lower_Right }

    [SerializeField] string text = "";
    public Color Color = Color.white;
    public float characterSize = 1f;
    public float lineSpacing = 1.1f;
    public Anchor_Pos anchor;
    public Camera RenderCamera;
    bool m_Hidden;

    public string Text
    {
        get { return text; }
        set
        {
            if (text == value) return;
            text = value ?? "";
            EZGUIOutput.Show("[text] " + EZGUIOutput.PathOf(gameObject) + ": " + DisplayString.Replace("\n", " / "));
        }
    }

    /// The text without its colour tags, as it is shown.
    public string DisplayString { get { return EZGUIOutput.StripColorTags(text); } }

    public void SetColor(Color c) { Color = c; }
    public void SetAnchor(Anchor_Pos a) { anchor = a; }
    public void SetCharacterSize(float size) { characterSize = size; }
    public void Hide(bool tf) { m_Hidden = tf; }
    public bool IsHidden() { return m_Hidden; }

    int Lines { get { return DisplayString.Split('\n').Length; } }
    float Width { get { int w = 0; foreach (string l in DisplayString.Split('\n')) w = Math.Max(w, l.Length); return w * characterSize * 0.6f; } }
    float Height { get { return Lines * characterSize * lineSpacing; } }

    /// The label's corners in its local space, from a plain measure of its lines.
    public Vector3 TopLeft { get { return new Vector3(0f, 0f, 0f); } }
    public Vector3 BottomRight { get { return new Vector3(Width, -Height, 0f); } }
    public Vector3 GetCenterPoint() { return new Vector3(Width / 2f, -Height / 2f, 0f); }
}

/// What a player would see: one line each on standard output.
public static class EZGUIOutput
{
    static GameObject unsaid;

    /// Shows or hides a panel without a line: its transition says so, and the panels that the
    /// manager hides at the start were never seen.
    internal static void Unsaid(GameObject panel, bool active)
    {
        GameObject outer = unsaid;
        unsaid = panel;
        panel.SetActiveRecursively(active);
        unsaid = outer;
    }

    /// A GUI group, control or panel that was shown or hidden, or a panel that was copied onto the screen.
    internal static void Visibility(GameObject go, bool visible)
    {
        if (go == unsaid) return;
        if (go.GetComponent<UIPanelBase>() == null && go.GetComponentsInChildren<IUIObject>(true).Length == 0 && go.GetComponentsInChildren<SpriteText>(true).Length == 0) return;
        Show("[gui] " + PathOf(go) + (visible ? " shown" : " hidden"));
    }

    public static void Show(string line) { Debug.Log(line); }

    public static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    /// Drops the colour tags that a Color's ToString leaves in a label's text.
    public static string StripColorTags(string s)
    {
        return System.Text.RegularExpressions.Regex.Replace(s ?? "", @"RGBA\([^)]*\)|\[#[0-9A-Fa-f]{6,8}\]", "");
    }
}
