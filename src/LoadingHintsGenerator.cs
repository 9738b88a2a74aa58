/*
 * In Start, picks a random hint matching LoadingScene.hintPattern and shows it under a coloured
 * "GAME TIP" heading. With no pattern set, the label is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadingHintsGenerator : MonoBehaviour {
	
	public SpriteText HintLabel;
	public HintsList HintsSource;

	Color m_Color = new Color(253.0f/256.0f, 151.0f/256.0f, 0);
	
	void Start() {
		
		if(HintLabel == null) {
			return;
		}
		
		if(LoadingScene.hintPattern != null) {
			
			List<string> matchedHints = HintsSource.MatchHints(LoadingScene.hintPattern);
			
			// Falls back to all hints via ".*" when the pattern matches none.
			if(matchedHints.Count == 0) {
				matchedHints = HintsSource.MatchHints(".*");
				
				Debug.LogWarning("Hints matching pattern not found");
			}
			
			// The integer Range excludes its maximum, so any index in the list can be chosen.
			string hint = matchedHints[UnityEngine.Random.Range(0, matchedHints.Count)];
			
			HintLabel.Text = m_Color + "GAME TIP" + Color.white + "\n" + hint;
		}
		else {
			HintLabel.Text = string.Empty;
		}
		
	}
}
