/*
 * Builds a credits list from an XML TextAsset the first time its panel is brought in, then scrolls
 * it upward each frame. LoadCredits creates one SpriteText line per Line element, stacked downward
 * from StartingPos, and leaves gaps for Separator elements. Later bring-ins only reset the group
 * to the saved start. Update moves the whole group and wraps it back below the start once the last
 * line rises past y 110.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class CreditsPage : MonoBehaviour
{
    public Transform LinePrefab;
    public Transform CreditsGroup;
    public TextAsset CreditsText;
    public float Speed = 5;
    public Vector3 StartingPos = new Vector3(0, -110, -5);
    bool m_IsLoaded = false;
    Vector3 m_StartPos;

    void OnPanelAction(UIPanelManager.SHOW_MODE mode)
    {
        // Only BRINGIN matters; dismissals leave the group where it is.
        if(mode != UIPanelManager.SHOW_MODE.BRINGIN)
            return;
        if (CreditsText != null && !m_IsLoaded)
        {
            LoadCredits();
            m_IsLoaded = true;
        }
        
        // If CreditsText is null nothing loads, and m_StartPos keeps its default zero vector.
        CreditsGroup.position = m_StartPos;
    }

    List<Transform> m_Lines = new List<Transform>();
    void LoadCredits()
    {
        Debug.Log("loaded");
        XmlTextReader reader = new XmlTextReader(new StringReader(CreditsText.text));
        Vector3 currentPos = StartingPos;
        CreditsGroup.position = currentPos;
        m_StartPos = currentPos;
        while(reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "Line")
                {
                    string sz = reader.GetAttribute("size");
                    // Maps the size attribute to a character size; a missing or unknown value
                    // falls back to 14, e.g. size="big" gives 16.
                    int charSize = 14;
                    if (sz == "huge")
                        charSize = 19;
                    else if (sz == "big")
                        charSize = 16;
                    else if (sz == "medium")
                        charSize = 14;
                    else if (sz == "small")
                        charSize = 11;
                    else if (sz == "tiny")
                        charSize = 9;
                    // Advances to the element's child node, whose Value becomes the line's text; a
                    // literal backslash-n in the XML turns into a real line break.
                    reader.Read();
                    Transform currentLine = Instantiate(LinePrefab) as Transform;
                    currentLine.parent = CreditsGroup;
                    currentLine.position = currentPos;
                    SpriteText txt = currentLine.GetComponent<SpriteText>();
                    txt.SetCharacterSize(charSize);
                   
                    txt.Text = reader.Value.Replace("\\n", "\n");
                  
                    currentPos.y -= txt.TopLeft.y - txt.BottomRight.y + 1;
                    m_Lines.Add(currentLine);
                }
                else if (reader.Name == "Separator")
                {
                    Debug.Log("separator");
                    string sz = reader.GetAttribute("size");
                    int charSize = 14;
                    if (sz == "huge")
                        charSize = 19;
                    else if (sz == "big")
                        charSize = 16;
                    else if (sz == "medium")
                        charSize = 14;
                    else if (sz == "small")
                        charSize = 11;
                    else if (sz == "tiny")
                        charSize = 9;
                    // A separator only adds vertical space equal to its character size and creates
                    // no object.
                    currentPos.y -= charSize;
                }
            }
        }
    }

    void Update()
    {
        // Nothing scrolls until credits have been loaded.
        if (m_Lines.Count == 0)
            return;
        CreditsGroup.Translate(0, Speed * Time.deltaTime, 0);
        if (m_Lines[m_Lines.Count - 1].position.y >  110)
        {
            // Wraps the group to 150 below its start (for an unrotated group starting at y -110,
            // to -260) so the credits scroll in again from below.
            CreditsGroup.Translate(0 ,m_StartPos.y - CreditsGroup.position.y - 150, 0);
        }

    }

    void TranslateAll(float val)
    {
        foreach (Transform t in m_Lines)
        {
            t.Translate(0, val, 0);
        }
    }

}
