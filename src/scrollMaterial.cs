using UnityEngine;

public class scrollMaterial : MonoBehaviour {
    public Vector2 scrollVelocity; // Scrolling speed of texture
    
    public scrollMaterial() {
        this.scrollVelocity = new Vector2(0.1f, 0.0f);
    }

    // Update is called once per frame
    public virtual void Update() {
        // The offset grows with elapsed time, so the default 0.1 on x moves one texture width
        // every 10 seconds.
        GetComponent<Renderer>().material.mainTextureOffset = Time.time * scrollVelocity;
    }
}
