/*
 * Holds one ally's profile, lazily fetches their per-level scores through the owning ServerProxy,
 * looks those scores up by level name and draws header labels with IMGUI.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections;
using System;

using Boo.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable] public class AllyInfo{
	public GUIContent gui;
	public int id;
	public long uid;
	public Array scores;
	public bool me;
	public int points;
	public bool bonusEnabled;
	public object sendGift;
	ServerProxy parent;
	
	public AllyInfo(ServerProxy p) { parent = p; }
	
	Vector2 scoreScrollPosition;

	/// <summary>
	/// The first call returns a new empty Array and starts loadScores; when the response arrives,
	/// scores is replaced by a new Array, so a reference taken earlier stays empty.
	/// </summary>
	public virtual Array getScores() {
		if (scores == null) {
			scores = new Array();
			loadScores();
		}
		return scores;
	}
	
	public virtual void compareHeaderLabel(GUIContent gui, int width) {
		GUILayout.BeginHorizontal(GUILayout.Width(width));
		GUIStyle style = new GUIStyle();
		style.stretchWidth = false;
		style.stretchHeight = true;
		style.normal.textColor = Color.white;
		style.alignment = TextAnchor.MiddleLeft;
		if (gui.image) {
			style.padding.left = 14;
			GUILayout.Label(gui.image, style);
		} else
			if (gui.text != "Level") GUILayout.Space(70);
		style.padding.left = 10;
		GUILayout.Label(gui.text, style);
		GUILayout.EndHorizontal();
	}
	
	public virtual void loadScores(){
		parent.api("level_scores", new Hash(){
			{"player", id},
			{"level__with", "Max__total"}
		}, new WwwCallback(delegate(WWW response){
			return scores = (Array)RuntimeServices.Coerce(Json.parse(response.text), typeof(Array));
		}));
	}

	public virtual object getScore(string level) {
		var s = getScores();
		// Each entry must be a Hashtable whose "fields" table holds "level"; returns that table,
		// or null when no level matches.
		foreach (Hashtable hs in s) {
			if (object.Equals(level, (hs["fields"] as Hashtable)["level"]))
				return hs["fields"];
		}
		return null;
	}

	internal object ApplyScoresResponse(WWW response){
		return scores = (Array)RuntimeServices.Coerce(Json.parse(response.text), typeof(Array));
	}
}
