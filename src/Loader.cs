/*
 * Boot scene controller. Outside the editor, it downloads the asset bundle or reuses a cached
 * copy, then loads the configured level; in the editor, it loads the level at once. While the
 * download runs, OnGUI centres the logo and draws a progress bar from the shared request.
 */
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour {

	public string url;
	
	public string loadLevel;
	[System.NonSerialized]
	private static	WWW request;
	
	public Texture logo;
	public GUISkin guiSkin;
	
	[System.NonSerialized]
	public static string loadedLevelName;
	
	public void Awake() {
		Application.runInBackground = true;
	}

	public IEnumerator Start () {
		if (!Application.isEditor) {
			TextAsset verAsset = Resources.Load("version", typeof(TextAsset)) as TextAsset;
			// The version resource must exist and hold a plain integer, or this line throws before
			// any download starts.
			int version = int.Parse(verAsset.text);
			string address = url;
			// A relative url is appended to the page address, cut just after its last slash.
			if (!System.Uri.IsWellFormedUriString(address, System.UriKind.Absolute))  //this is relative URL
				address = Application.absoluteURL.Substring(0, Application.absoluteURL.LastIndexOf("/") + 1) + address;
				
			request = WWW.LoadFromCacheOrDownload(address, version + 2);    //hardcoded version offset
			// Start resumes only when the download completes; until then OnGUI keeps redrawing the
			// progress.
			yield return request;
			AssetBundle bundle = request.assetBundle;
		}
		LoadLevel(loadLevel); 
	}
	
	public static void LoadLevel(string scene) {
		loadedLevelName = scene;
		// loadedLevelName keeps the caller's casing, but the scene is loaded by its lower-case
		// name.
		Application.LoadLevel(scene.ToLower());
	}
	
	public static AsyncOperation LoadLevelAsync(string scene) {
		loadedLevelName = scene;
		return Application.LoadLevelAsync(scene.ToLower());
	}
	
	public void OnGUI() {
		GUI.skin = guiSkin;
		GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(GUILayout.Height(Screen.height));
		GUILayout.FlexibleSpace(); 
		GUILayout.Label(logo);
		if (request != null)
			CompositeControls.ProgressBar(0, 1f, request.progress, false, GUILayout.Width(logo.width));
		GUILayout.Space(28);
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
}
