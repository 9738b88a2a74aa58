/*
 * Pools GameObjects. The Recycling component on a template acts as a factory holding a stack of
 * inactive clones. Instantiate on it pops a stocked clone, or makes a new one that remembers its
 * factory. Destroy on a clone deactivates it and pushes it back onto that factory's stock. The
 * static helpers fall back to plain Unity Instantiate and Destroy for objects without a Recycling
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Recycling : MonoBehaviour
{
    public bool destroyOnLoad;
    /// <summary>
    /// The template that created this clone. It is null on the template itself, so destroying a
    /// template only deactivates it.
    /// </summary>
    private Recycling factory;
    public bool disableRecursively;
    public bool autoReturnToPool;
    /// <summary>
    /// Inactive clones ready for reuse, created lazily on the first Instantiate.
    /// </summary>
    private Stack<Recycling> stock;

    public static Component Instantiate(Component original, Vector3 position, Quaternion rotation)
    {
        Recycling component = original.GetComponent<Recycling>();
        // Returns the component of the same type as original on the pooled clone.
        return (!component ? (Component) UnityEngine.Object.Instantiate(original, position, rotation) : component.Instantiate(position, rotation).GetComponent(original.GetType()));
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        Recycling component = original.GetComponent<Recycling>();
        return (!component ? (GameObject) UnityEngine.Object.Instantiate(original, position, rotation) : component.Instantiate(position, rotation).gameObject);
    }

    public virtual void Destroy()
    {
        // Cancels a pending delayed Destroy, so a clone returned early isn't deactivated again
        // after it has been reused.
        this.CancelInvoke("Destroy");
        // Only an active object is pushed, so a second Destroy call doesn't put the same clone on
        // the stock twice.
        if (this.gameObject.active)
        {
            if (this.disableRecursively)
            {
                this.gameObject.SetActiveRecursively(false);
            }
            else
            {
                this.gameObject.active = false;
            }
            if (this.factory != null)
            {
                this.factory.stock.Push(this);
            }
        }
    }

    public virtual void Destroy(float t)
    {
        this.Invoke("Destroy", t);
    }

    public static void Destroy(GameObject go)
    {
        Recycling component = go.GetComponent<Recycling>();
        if (component)
        {
            component.Destroy();
        }
        else
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    public static void Destroy(GameObject go, float t)
    {
        Recycling component = go.GetComponent<Recycling>();
        if (component)
        {
            component.Destroy(t);
        }
        else
        {
            UnityEngine.Object.Destroy(go, t);
        }
    }

    public virtual Recycling Instantiate(Vector3 position, Quaternion rotation)
    {
        if (this.stock == null)
        {
            this.stock = new Stack<Recycling>();
        }
        Recycling component = null;
        // Discards popped entries that compare equal to null, which includes clones Unity has
        // destroyed.
        while ((this.stock.Count > 0) && component == null)
        {
            component = this.stock.Pop();
        }
        if (component == null)
        {
            // A new clone comes back as instantiated, without Rewake calls. Unless destroyOnLoad
            // is set, it survives scene loads.
            component = (Recycling) UnityEngine.Object.Instantiate(this, position, rotation);
            component.factory = this;
            if (!this.destroyOnLoad)
            {
                UnityEngine.Object.DontDestroyOnLoad(component);
            }
            return component;
        }
        component.transform.position = position;
        component.transform.rotation = rotation;
        // Includes inactive children, so IRecycled components get Rewake, passing the template's
        // GameObject, before the clone is reactivated.
        MonoBehaviour[] componentsInChildren = component.GetComponentsInChildren<MonoBehaviour>(true);
        int index = 0;
        int length = componentsInChildren.Length;
        while (index < length)
        {
            MonoBehaviour behaviour = componentsInChildren[index];
            IRecycled recycled = behaviour as IRecycled;
            if (recycled != null)
            {
                recycled.Rewake(this.gameObject);
            }
            index++;
        }
        if (this.disableRecursively)
        {
            component.gameObject.SetActiveRecursively(true);
        }
        else
        {
            component.gameObject.active = true;
        }
        return component;
    }

    public virtual void OnDestroy()
    {
        // Destroying a template destroys its stocked clones. Clones that are still active are not
        // in the stock and remain.
        while ((this.stock != null) && (this.stock.Count > 0))
        {
            Recycling recycling = this.stock.Pop();
            UnityEngine.Object.Destroy(recycling.gameObject);
        }
    }

    public virtual void OnLevelWasLoaded()
    {
        if (this.autoReturnToPool)
        {
            if (this.disableRecursively)
            {
                // Destroy below disables it recursively, and only an active object goes back to
                // the stock.
            }
            else
            {
                // Without recursive disabling, the object is moved to x = 10000 before being
                // deactivated.
                Vector3 position = this.transform.position;
                position.x = 10000;
                this.transform.position = position;
            }
            this.Destroy();
        }
    }

    /// <summary>
    /// Creates clones until the stock holds count; if it already holds more, nothing happens.
    /// Instantiate takes stocked clones first, so count clones are taken and all given back.
    /// </summary>
    public virtual void PreCache(int count)
    {
        Stack<Recycling> stack = new Stack<Recycling>();
        for (int i = 0; i < count; i++)
        {
            // Holding every clone until this loop ends keeps Instantiate from handing back one
            // just made.
            stack.Push(this.Instantiate(Vector3.zero, Quaternion.identity));
        }
        while (stack.Count > 0)
        {
            Recycling cached = stack.Pop();
            cached.Destroy();
        }
    }

    public virtual void Reset()
    {
        if (this.stock != null)
        {
            // Only forgets the stock. Stocked clones stay in the scene inactive and are no longer
            // destroyed with the template.
            this.stock = null;
        }
    }

    public virtual void Main()
    {
    }
}
