/*
 * Components added to the main camera's object run a stored callback on every OnGUI and pass
 * themselves in. ModalWindow's callback draws a CompositeControls modal window centred on screen,
 * and its rect is kept in the closure across passes. Animate's callback moves a label from near
 * the mouse towards a target rect and destroys the widget once its callback returns false.
 */
using UnityEngine;
using System;

[Serializable]
public class Widget : MonoBehaviour
{
	private Boo.Lang.ICallable contents;
	public static Widget Create(Boo.Lang.ICallable contents)
	{
		var widget = (Widget)Camera.mainCamera.gameObject.AddComponent(typeof(Widget));
		widget.contents = contents;
		return widget;
	}

	public static Widget Create(Action<object> contents)
	{
		return Create(new CompilerGenerated.WidgetBody(self => contents(self)));
	}

	public new void OnGUI()
	{
		contents.Call(new object[] { this });
	}
	
	public static Widget ModalWindow(string title, Boo.Lang.ICallable windowFunction, GUIStyle style)
	{
		return ModalWindow(title, windowFunction, style, false);
	}
	
	public static Widget ModalWindow(string title, Boo.Lang.ICallable windowFunction, GUIStyle style, bool stayTop)
	{
		var widget = (Widget)Camera.mainCamera.gameObject.AddComponent(typeof(Widget));
		Rect rect = default(Rect);
		// The window starts as wide as the title and with zero height.
		rect.width = style.CalcSize(new GUIContent(title)).x;
		
		widget.contents = new CompilerGenerated.WidgetBody((self) => {
			// Until the window has been measured, GUI.color is fully transparent, so the first
			// passes draw nothing visible.
			if (rect.height <= 1)
				GUI.color = new Color(0,0,0,0);
			rect = CompositeControls.ModalWindow(rect, title, (Boo.Lang.ICallable)new CompilerGenerated.Closure(() => windowFunction.Call(new object[] { self })), style, stayTop);
			rect.x = (Screen.width - rect.width) / 2;
			rect.y = (Screen.height - rect.height) / 2;
		});

		return widget;
	}
	
	public static Widget Animate(GUIContent gui, Vector2 startSize, Rect finish, Boo.Lang.ICallable callback, GUIStyle style)
	{
		var start = default(Rect);
		float progress = 0;
		
		return Create(new CompilerGenerated.AnimatedWidgetBody((self) => {
			// The start rect is fixed on the first call, offset from the mouse by half of
			// startSize.
			if (start == default(Rect))
				start = new Rect(Event.current.mousePosition.x + startSize.x / 2, Event.current.mousePosition.y + startSize.y / 2, startSize.x, startSize.y);
			
			if (Event.current.type != EventType.Repaint)
				return;
			
			GUI.Label(CompositeControls.Lerp(start, finish, progress), gui, style);
			// Progress rises 0.05 per Repaint, so 20 repaints reach 1. Beyond that, Lerp holds the
			// label at finish until the callback returns false.
			progress += 0.05f;
			if (!Boo.Lang.Runtime.RuntimeServices.ToBool(callback.Call(new object[] { progress })))
				Destroy(self);
		}));
	}
	
	public void Main()
	{ }
}
