/// <summary>
/// Each GUI pass draws the cursor image at the mouse and hides the system cursor; with no image
/// set, the system cursor is shown instead.
/// </summary>
[System.Serializable]
public class CustomCursor : UnityEngine.MonoBehaviour {
	public CursorInfo cursor;

	public CustomCursor() {
	}
	public virtual void OnGUI() {
		UnityEngine.GUI.depth = 0;
		if (!this.cursor.image)
		{
			UnityEngine.Screen.showCursor = true;
			return;
		}
		UnityEngine.Screen.showCursor = false;
		UnityEngine.Vector2 v = UnityEngine.Event.current.mousePosition;
		// Shifting by hotSpot puts that pixel of the image under the pointer.
		v -= this.cursor.hotSpot;
		UnityEngine.Rect r = new UnityEngine.Rect(v.x, v.y, (float)((UnityEngine.Texture)this.cursor.image).width, (float)((UnityEngine.Texture)this.cursor.image).height);
		UnityEngine.GUI.DrawTexture(r, (UnityEngine.Texture)this.cursor.image);
	}
	public virtual void SetCursor(CursorInfo c) {
		this.cursor = c;
	}
}
