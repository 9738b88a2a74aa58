/*
 * Adds a component to the main camera's object that shows a centred GUILayout window with the
 * fixed ID 99. The window has a caption, a content label and a buttons callback, and that callback
 * receives the MessageBox component itself on every window pass.
 */
using UnityEngine;

[System.Serializable]
public class MessageBox : MonoBehaviour
{
	private GUIContent caption;
	private GUIContent contents;
	private Boo.Lang.ICallable buttons;
	private Rect windowRect;
	public MessageBox()
	{
		windowRect = default(Rect);
	}
	
	public static void Create(GUIContent caption, GUIContent contents, Boo.Lang.ICallable buttons)
	{
		// Each call adds a new component, and every box uses window ID 99.
		var box = Camera.mainCamera.gameObject.AddComponent(typeof(MessageBox)) as MessageBox;
		box.caption = caption;
		box.contents = contents;
		box.buttons = buttons;
	}
	
	public new void OnGUI()
	{
		// windowRect is empty only before the first window call, so the box is brought to the
		// front and focused just once.
		bool initPos = (windowRect == default(Rect));
		windowRect = GUILayout.Window(99, windowRect, CompilerGenerated.WindowFunctionAdapter.Adapt(new CompilerGenerated.Callback(windowFunction)), caption,
			new GUILayoutOption[]{GUILayout.MinWidth(220)});

		// The box is re-centred each pass from the size the window measured.
		windowRect.x = (Screen.width - windowRect.width) / 2;
		windowRect.y = (Screen.height - windowRect.height) / 2;
		
		if (initPos)
		{
			GUI.BringWindowToFront(99);
			GUI.FocusWindow(99);
		}
		
	}
	
	private void windowFunction()
	{
		GUILayout.Label(contents);
		buttons.Call(new object[]
		{
			this
		});
	}
	
	public void Main()
	{ }
}
