/*
 * Shows a credits balance in a text field only while that field's object is active, and finds a
 * named transform anywhere below a given one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class UpgradesPage : MonoBehaviour
{
    public SpriteText starCounter;
    public SpriteText creditsCounter;
    public Transform upgrades;

    public virtual void OnDisable()
    {
    }

    public virtual void OnUpdateCredits(int balance)
    {
        Debug.Log("Credits: " + balance);

        // While the counter is inactive, the balance is logged but the shown text stays unchanged.
        if (creditsCounter.gameObject.active)
        {
            creditsCounter.Text = balance.ToString();
        }
    }

    /// <summary>
    /// Searches direct children first, then each child's subtree depth-first, so a shallower
    /// direct-child match wins; returns a null transform when nothing matches.
    /// </summary>
    public virtual Transform DeepFind(Transform t, string n)
    {
        Transform transform = t.Find(n);
        if (transform)
        {
            return transform;
        }
        else
        {
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(t);
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                transform = DeepFind(current as Transform, n);
                if (transform)
                {
                    // Stopping here keeps the found match; otherwise the last child's failed
                    // search result is returned.
                    break;
                }
            }
        }
        return transform;
    }

    public virtual void Main()
    {
    }
}
