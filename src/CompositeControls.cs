/*
 * Helpers for Unity's immediate-mode GUI that build tables, face buttons, modal windows, tooltips,
 * animated textures and progress bars from GUILayout calls. Table sizes its flexible columns from
 * the header width it stored on an earlier Repaint pass. ModalWindow wraps each window body in
 * BeginModalWindow and EndModalWindow. Those two calls share the static windowStack, activeWindows
 * and minCtrlId: the last stacked window is brought to the front and focused, and the hot control
 * is released when it lies outside that window's range of control IDs. Several helpers keep
 * per-control data through GUIUtility.GetStateObject or act only on Repaint, when layout rects are
 * real.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;

[System.Serializable]
public class CompositeControls : MonoBehaviour
{
	/// <summary>
	/// Window IDs in push order; the last entry is treated as the top modal window. Being static,
	/// it is shared by every window that uses these calls.
	/// </summary>
	[NonSerialized]
	static UnityScript.Lang.Array windowStack = new UnityScript.Lang.Array();
	/// <summary>
	/// Window IDs marked on Repaint since the last Layout cleanup; on Layout, stacked windows
	/// missing from it are dropped from windowStack.
	/// </summary>
	[NonSerialized]
	static Hashtable activeWindows = new Hashtable();
	/// <summary>
	/// First control ID taken inside the top window's body; zero means no BeginModalWindow is
	/// waiting for its EndModalWindow.
	/// </summary>
	[NonSerialized]
	static int minCtrlId;
	[NonSerialized]
	static int currentWindow;
	/// <summary>
	/// Wraps labelStyle in a header callback that draws each header cell as a label of the column's
	/// width, then delegates to the callback overload.
	/// </summary>
	public static Vector2 Table(Vector2 scrollPosition, GUIContent[,] contents, GUIStyle headerStyle, GUIStyle backStyle, GUIStyle oddRowStyle, GUIStyle labelStyle, int[] colWidths, Boo.Lang.ICallable customizeStyle)
	{
		return Table(scrollPosition, contents, headerStyle, backStyle, oddRowStyle, ((Boo.Lang.ICallable)(new CompilerGenerated.TableHeaderLabel(new HeaderLabelCallable(labelStyle).Invoke))), colWidths, customizeStyle);
	}
	private class HeaderLabelCallable
	{
		internal GUIStyle labelStyle;
		public HeaderLabelCallable(GUIStyle labelStyle)
		{
			this.labelStyle = labelStyle;
		}
		public void Invoke(GUIContent gui, int width)
		{
			GUILayout.Label(gui, labelStyle, GUILayout.Width(width));
		}
	}
	/// <summary>
	/// Row 0 of contents is the header and the remaining rows are the body. A column width above
	/// zero is fixed in pixels; zero or less marks a column that shares the leftover width.
	/// </summary>
	public static Vector2 Table(Vector2 scrollPosition, GUIContent[,] contents, GUIStyle headerStyle, GUIStyle backStyle, GUIStyle oddRowStyle, Boo.Lang.ICallable headerLabel, int[] colWidths, Boo.Lang.ICallable customizeStyle)
	{
		GUILayout.BeginVertical(backStyle);
		GUILayout.BeginHorizontal(headerStyle);
		int controlId = GUIUtility.GetControlID(FocusType.Passive);
		// The state is keyed by this control ID. Its value starts at 0, so on the first pass
		// partSize comes out negative until a Repaint has stored a real width.
		IntState state = (IntState)GUIUtility.GetStateObject(typeof(IntState), controlId);
		// With no widths given, every column shares the width equally.
		if (colWidths == null || colWidths.Length == 0)
		{
			colWidths = new int[contents.GetLength(1)];
		}
		// A copy, so the caller's star columns stay star columns on later calls.
		colWidths = (int[])colWidths.Clone();

		int fixedSpace = 0;
		int parts = 0;
		for (int i = 0; i < colWidths.Length; i++)
		{
			if (colWidths[i] > 0)
			{
				fixedSpace += colWidths[i];
			}
			else
			{
				parts++;
			}
		}

		int partSize = 0;
		if (parts > 0)
		{
			// Integer arithmetic, e.g. header width 600, fixed columns 200, padding 0, two shared
			// columns: (600 - 200 - 0 - 25) / 2 - 1 = 187 - 1 = 186 pixels each.
			partSize = (state.value - fixedSpace - GUI.skin.scrollView.padding.horizontal - 25) / parts - 1;
			
		}

		for (int i = 0; i < colWidths.Length; i++)
		{
			if (colWidths[i] <= 0)
			{
				colWidths[i] = partSize;
			}
		}

		// The callback gets the header cell content and its column width as a two-element argument
		// array.
		for (int x = 0; x < contents.GetLength(1); x++)
		{
			headerLabel.Call(new object[]
			{
				contents[0, x],
				colWidths[x]
			});
		}

		GUILayout.EndHorizontal();
		// The header width is stored only after the header row has been laid out, and only on
		// Repaint, when the rect is real; the next pass reads it to size the star columns.
		if (Event.current.type == EventType.Repaint)
			state.value = (int)GUILayoutUtility.GetLastRect().width;
		
		// The vertical scrollbar is forced on, so it shows even when all rows fit.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
		int colCount = 0;
		// Body rows alternate between an empty style and oddRowStyle, with y counted from the
		// first body row, so the second body row uses oddRowStyle.
		GUIStyle[] styles = new GUIStyle[]
		{
			new GUIStyle(),
			oddRowStyle
		};
		// The header row is skipped, so body row y reads contents row y + 1.
		for (int y = 0; y < contents.GetLength(0) - 1; y++)
		{
			GUILayout.BeginHorizontal(GUIContent.none, styles[y % 2]);
			colCount = 0;
			for (; colCount < contents.GetLength(1); colCount++)
			{
				// Each cell starts from a clipped copy of the skin's label style. customizeStyle
				// receives the body row, the column and a further copy, and whatever it returns,
				// cast with as, becomes the cell style.
				GUIStyle tmpStyle = new GUIStyle(GUI.skin.label);
				tmpStyle.clipping = TextClipping.Clip;
				
				if (customizeStyle != null)
				{
					tmpStyle = (customizeStyle.Call(new object[]
					{
						y,
						colCount,
						new GUIStyle(tmpStyle)
					}) as GUIStyle);
				}
				GUILayout.Label(contents[y + 1, colCount], tmpStyle,
					new GUILayoutOption[]
					{
						GUILayout.Width(colWidths[colCount])
					});
			}
			GUILayout.EndHorizontal();
			
		}
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		return scrollPosition;
	}

	/// <summary>
	/// Returns the toggle's new value. On Repaint it paints gui's text at the top, its image in the
	/// middle and its tooltip at the bottom, all within the style's padding.
	/// </summary>
	public static bool Facebutton(bool value, GUIContent gui, GUIStyle style)
	{
		value = GUILayout.Toggle(value, "\n", style);
		if (Event.current.type == EventType.Repaint)
		{
			Rect rect = GUILayoutUtility.GetLastRect();
			rect.xMin = (rect.xMin + style.padding.left);
			rect.yMin = (rect.yMin + style.padding.top);
			rect.xMax = (rect.xMax - style.padding.right);
			rect.yMax = (rect.yMax - style.padding.bottom);
			GUIStyle lbl = new GUIStyle(GUI.skin.label);
			lbl.alignment = TextAnchor.UpperCenter;
			lbl.imagePosition = ImagePosition.ImageAbove;
			GUI.Label(rect, gui.text, lbl);
			// Example: padded rect from y 0 to 100 with a line height of 16. The text is
			// top-aligned in 0–100, the image is centred in 16–84, and the tooltip gets the 16
			// pixels from 84 to 100.
			rect.yMin = (rect.yMin + lbl.lineHeight);
			rect.yMax = (rect.yMax - lbl.lineHeight);
			lbl.alignment = TextAnchor.MiddleCenter;
			GUI.Label(rect, gui.image, lbl);
			rect.yMin = rect.yMax;
			rect.height = lbl.lineHeight;
			GUI.Label(rect, gui.tooltip, lbl);
		}

		return value;
	}
	
	[Boo.Lang.DuckTyped]
	public static System.Object GetLastRect()
	{
		int controlID = GUIUtility.GetControlID(FocusType.Passive);
		StateObject state = (StateObject)GUIUtility.GetStateObject(typeof(StateObject), controlID);
		object result;
		if (Event.current.type == EventType.Repaint)
		{
			state.data = GUILayoutUtility.GetLastRect();
		}
		else if (state.data == null)
		{
			result = default(Rect);
			return result;
		}
		result = state.data;
		return result;
	}
	public static void AlwaysOnTop(int windowId)
	{
		// A window that is not last on the stack is dropped from this frame's active set, so the
		// next Layout pass removes it and the other windows stay above it. Before any window is
		// pushed there is nothing to stay above.
		if (windowStack.length > 0 && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(windowStack[windowStack.length - 1], windowId))
			activeWindows.Remove(windowId);
		
	}
	
	/// <summary>
	/// Call at the start of a window body. On Layout it prunes stale windows, and on Repaint it
	/// marks this window as active. A window that is not last on the stack is sent to the back; the
	/// last one is brought to the front, focused, and takes the control ID that marks the lower
	/// bound of its controls.
	/// </summary>
	public static void BeginModalWindow(int windowId)
	{
		// A non-zero value means an earlier BeginModalWindow was not closed by EndModalWindow or
		// BreakModalWindow.
		if (minCtrlId != 0)
		{
			Debug.LogWarning("BeginModalWindow mismatch!");
		}
		GUI.depth = 1;
		if (Event.current.type == EventType.Layout)
		{
			// Pruning happens only once some Repaint has marked a window, so stacked windows are
			// not removed before any of them has been painted.
			if (activeWindows.Count > 0)
			{
				int index = default(int);
				for (index = 0; index < windowStack.length; index++)
				{
					// A missing key reads as null and ToBool treats it as false, so a window not
					// painted since the last cleanup is removed.
					if (!Boo.Lang.Runtime.RuntimeServices.ToBool(activeWindows[windowStack[index]]))
					{
						windowStack.RemoveAt(index);
						// Steps back so the element that shifted into the removed slot is checked
						// too.
						index--;
					}
				}

				activeWindows.Clear();
			}
		}
		else if (Event.current.type == EventType.Repaint)
		{
			activeWindows[windowId] = true;
		}

		// Copies the stack into an int array to test membership, so each ID is pushed at most
		// once.
		if (System.Array.Exists((int[])windowStack.ToBuiltin(typeof(int)), new Predicate<int>((v) => (v == windowId))) == false)
			windowStack.Push(windowId);
			
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(windowId, windowStack[windowStack.length - 1]))
		{
			GUI.BringWindowToBack(windowId);
		}
		else
		{
			GUI.BringWindowToFront(windowId);
			GUI.FocusWindow(windowId);
			minCtrlId = GUIUtility.GetControlID(FocusType.Native);
			// A lower hot control ID belongs to a control created before this window's body, so it
			// is released.
			if (GUIUtility.hotControl < minCtrlId)
				setHotControl(0);
		}
	}
	/// <summary>
	/// After this, EndModalWindow returns early and the next BeginModalWindow logs no warning.
	/// </summary>
	public static void BreakModalWindow()
	{
		minCtrlId = 0;
	}
	
	/// <summary>
	/// Takes a second control ID as the upper bound. A hot control below the window's first ID, or
	/// above this one when the ID is valid, is set to -1. While it is -1, prepareTooltip shows
	/// nothing.
	/// </summary>
	public static void EndModalWindow()
	{
		if (minCtrlId == 0)
		{
			return;
		}
		if (Event.current.type == EventType.Repaint)
		{
			currentWindow = minCtrlId;
		}
		int currCtrlId = GUIUtility.GetControlID(FocusType.Native);
		if (GUIUtility.hotControl < minCtrlId || (GUIUtility.hotControl > currCtrlId && currCtrlId != -1))
		{
			setHotControl(-1);
		}
		minCtrlId = 0;
	}
	public static Rect ModalWindow(Rect rect, string title, Boo.Lang.ICallable windowFunction)
	{
		return ModalWindow(rect, title, windowFunction, GUI.skin.window, false);
	}
	/// <summary>
	/// The window ID is a fresh passive control ID from the calling context, so it stays the same
	/// only while the order of calls in OnGUI stays the same. The body runs AlwaysOnTop first when
	/// stayTop is set.
	/// </summary>
	public static Rect ModalWindow(Rect rect, string title, Boo.Lang.ICallable windowFunction, GUIStyle style, bool stayTop)
	{
		return GUILayout.Window(GUIUtility.GetControlID(FocusType.Passive), rect, new GUI.WindowFunction((id) => {
			if (stayTop)
				AlwaysOnTop(id);
			
			BeginModalWindow(id);
			windowFunction.Call(new object[0]);
			EndModalWindow();
		}), title, style);
	}
	
	/// <summary>
	/// Changes the hot control only when the mouse, converted to screen coordinates, is inside the
	/// screen; otherwise it leaves it unchanged.
	/// </summary>
	public static void setHotControl(int id)
	{
		var screenRect = new Rect(0, 0, Screen.width, Screen.height);
		if (screenRect.Contains(GUIUtility.GUIToScreenPoint(Event.current.mousePosition)))
		{
			GUIUtility.hotControl = id;
		}
	}

	// A few standard functions written so that they fit into composite controls
	
	public static Texture2D AnimateTexture(Texture2D tex, int frameCount, float fps)
	{
		try
		{
			AnimatedTextureState animData = (AnimatedTextureState)GUIUtility.GetStateObject(typeof(AnimatedTextureState), GUIUtility.GetControlID(FocusType.Passive));
			if (Time.realtimeSinceStartup - animData.timestamp >= 1.0f / fps || !animData.texture)
			{
				// The previous frame's texture is released before the next is cut.
				if (animData.texture)
					UnityEngine.Object.Destroy(animData.texture);
				animData.texture = new Texture2D(tex.width / frameCount, tex.height);
				animData.texture.SetPixels(tex.GetPixels(animData.frame % frameCount * animData.texture.width, 0, animData.texture.width, animData.texture.height));
				// Builds mipmaps and makes the frame texture no longer readable.
				animData.texture.Apply(true, true);
				animData.timestamp = Time.realtimeSinceStartup;
				animData.frame++;
			}
			return animData.texture;
		}
		catch (System.Exception)
		{
			return tex;
		}
	}
	
	/// <summary>
	/// While the mouse is over the button and no control is hot, onHover receives the tooltip text
	/// on every event.
	/// </summary>
	public static bool ButtonTip(GUIContent gui, GUIStyle style, Boo.Lang.ICallable onHover, GUILayoutOption option)
	{
		bool result = GUILayout.Button(gui, style,option);
		if (GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition) && GUIUtility.hotControl == 0)
			onHover.Call(new object[] { gui.tooltip });
		
		return result;
	}
	
	public static bool ImageButton(GUIContent gui, string style, bool inverted)
	{
		return ImageButton(gui, style, inverted, new GUILayoutOption[0]);
	}


	/// <summary>
	/// Draws the button without its image, then paints the image, scaled to fit, in the left
	/// padding strip, or in the right one when inverted. Example: padding.left 40 and an image 32
	/// wide move rect.x by (40 - 32) / 2 = 4 and set the width to 32.
	/// </summary>
	public static bool ImageButton(GUIContent gui, string style, bool inverted, GUILayoutOption[] options)
	{
		GUIContent textOnly = new GUIContent(gui);
		textOnly.image = null;
		GUIStyle btnStyle = GUI.skin.GetStyle(style);
		bool result = GUILayout.Button(textOnly, btnStyle, options);
		Rect rect = GUILayoutUtility.GetLastRect();
		if (inverted)
			rect.xMin = rect.xMax - btnStyle.padding.right;
		else
			rect.width = btnStyle.padding.left;

		rect.yMin += btnStyle.padding.top;
		rect.yMax -= btnStyle.padding.bottom;
		
		rect.x += (rect.width - gui.image.width) / 2;
		rect.width = gui.image.width;
		GUI.DrawTexture(rect, gui.image, ScaleMode.ScaleToFit);
		return result;
	}
	
	/// <summary>
	/// Draws the text eight times in black, offset by size in each direction, then once in white on
	/// top. GUI.color is left white afterwards.
	/// </summary>
	public static void OutlineLabel(Rect rect, string text, GUIStyle style, int size)
	{
		Vector2[] outlinePos = {
			new Vector2(-size, -size), new Vector2(-size, 0), new Vector2(0, -size),
			new Vector2(size, 0), new Vector2(0, size),
			new Vector2(size, size), new Vector2(-size, size), new Vector2(size, -size)
			};

		GUI.color = Color.black;
		foreach (Vector2 o in outlinePos)
		{
			GUI.Label(new Rect(rect.x + o.x, rect.y + o.y, rect.width, rect.height), text, style);
		}
		
		GUI.color = Color.white;
		GUI.Label(rect, text, style);
	}
	
	public static void showTooltip(String tooltip, GUIStyle style)
	{
		showTooltip(tooltip, style, TipPosition.Above);
	}
	
	public static void showTooltip(String tooltip, GUIStyle style, TipPosition position)
	{
		showTooltip(tooltip, style, position, new Rect(0, 0, Screen.width, Screen.height));
	}
	
	public static void showTooltip(String tooltip, GUIStyle style, TipPosition position, Rect bounds)
	{
		var tip = prepareTooltip(tooltip, style, position, bounds);
		if (tip != null)
			tip();
	}
	
	/// <summary>
	/// Returns a draw callback only when the tooltip is non-empty, the hot control is not -1 and
	/// the mouse is over the last layout rect; the callback can then be run later in the frame.
	/// Above centres the tip over that rect with its bottom touching the rect's top, Right places
	/// it at the rect's right edge, and Mouse places it 5 pixels right of and 10 below the cursor.
	/// </summary>
	public static CompilerGenerated.Callback prepareTooltip(String tooltip, GUIStyle style, TipPosition position, Rect bounds)
	{
		if (String.IsNullOrEmpty(tooltip) || GUIUtility.hotControl == -1)
			return null;
			
		Rect last = GUILayoutUtility.GetLastRect();
		return last.Contains(Event.current.mousePosition) ? 	
			new CompilerGenerated.Callback( () => {
		
				Vector2 minSize = style.CalcSize(new GUIContent(tooltip));
				Rect rect = new Rect(0, 0, minSize.x, minSize.y);
				Vector2 pos = new Vector2(last.x + (last.width - minSize.x) / 2, last.y - minSize.y);
				
				if (position == TipPosition.Right)
					pos = new Vector2(last.xMax, last.y);
				else if (position == TipPosition.Mouse)
					pos = Event.current.mousePosition + new Vector2(5,10);
				
				// Only x is kept inside bounds. With bounds 0–800 and a tip 100 wide, x = 750
				// becomes 700.
				rect.x = Mathf.Clamp(pos.x, bounds.x, bounds.xMax - minSize.x);
				rect.y = pos.y;
				GUI.Box(rect, tooltip, style);

			}) : null;
	}
	
	/// <summary>
	/// Interpolates each component separately; Mathf.Lerp clamps t to the range 0–1.
	/// </summary>
	public static Rect Lerp(Rect from, Rect to, float t)
	{
		Rect result;
		result = default(Rect);
		Rect res = result;
		res.x = Mathf.Lerp(from.x, to.x, t);
		res.y = Mathf.Lerp(from.y, to.y, t);
		res.width = Mathf.Lerp(from.width, to.width, t);
		res.height = Mathf.Lerp(from.height, to.height, t);
		return res;
	}
	
	/// <summary>
	/// Reserves a rect with the skin's progressBar style. On Repaint it fills the padded interior
	/// by (current - min) / (max - min), e.g. min 0, max 200, current 50 fills a quarter. showValue
	/// draws the number over the bar with the background removed.
	/// </summary>
	public static void ProgressBar(float min, float max, float current, bool showValue, params GUILayoutOption[] options)
	{
		var style = new GUIStyle("progressBar");
		GUILayout.Label(GUIContent.none, style, options);
		if (Event.current.type != EventType.Repaint)
			return;

		var rect = GUILayoutUtility.GetLastRect();

		Rect contentsRect = new Rect(style.padding.Remove(rect));
		contentsRect.width *= (current - min) / (max - min);
		GUI.Label(contentsRect, GUIContent.none, "progressBarIndicator");

		if (showValue)
		{
			style.normal.background = null;
			GUI.Label(rect, current.ToString(), style);
		}
	}

	
	public void Main()
	{ }
}
