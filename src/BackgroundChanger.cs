/*
 * Cross-fades a stack of child sprites by a value chosen for each UI panel, and fades a cover
 * sprite in or out when the panel changes. Start builds one alpha curve per child and hooks the
 * scroll lists. Update watches PanelManager.CurrentPanel and, on a change, picks the matching
 * SScreenBackground. ApplyValue then turns the value into each sprite's alpha.
 */
using UnityEngine;

public class BackgroundChanger : MonoBehaviour
{
	/// <summary>
	/// Per-panel setting: the value comes from the list's scroll position or from FixedValue,
	/// UsePrevious keeps the last value, and Cover makes the cover fade in.
	/// </summary>
	[System.Serializable]
	public class SScreenBackground {
		public UIPanelBase panel;
		public UIScrollList listbox;
		public float FixedValue;
		public bool UsePrevious = true;
		public bool Cover = true;
		
		/// <summary>
		/// Gives a position measured in list items, e.g. scroll 0.5 over 5 items gives 2.0; without
		/// a list it returns FixedValue.
		/// </summary>
		public float GetValue() {
			if(listbox != null) {
				return listbox.ScrollPosition * (listbox.Count - 1);
			}
			
			return FixedValue;
		}
	}
	
	public UIPanelManager PanelManager;
	public SScreenBackground[] ScreenBackgrounds;
	private float m_CurrentValue;
	
	public SScreenBackground DefaultBackground;
	
	private UIPanelBase m_CurrentPanel;
	private SScreenBackground m_CurrentBackground;
	private AutoSprite[] m_Sprites;
	private AnimationCurve[] m_Curves;
	
	public AutoSprite m_Cover;
	private float m_CoverAlpha;
	private float m_DestCoverAlpha;
	public float m_Speed = 5.0f;
	
	/// <summary>
	/// The first entry whose panel is the current panel wins; entries without a panel are skipped,
	/// and DefaultBackground is the fallback.
	/// </summary>
	private SScreenBackground GetDestinationBackground() {
		if(PanelManager == null) {
			return DefaultBackground;
		}
		
		foreach(SScreenBackground background in ScreenBackgrounds) {
			if(background.panel == null) {
				continue;
			}
			
			if(background.panel == PanelManager.CurrentPanel) {
				return background;
			}
		}

		return DefaultBackground;
	}
	
	void Start()
	{
		int count = transform.GetChildCount();
		m_Sprites = new AutoSprite[count];
		m_Curves = new AnimationCurve[count];
		float range = 0.0f;
		// Child i gets keys at (i-1)*step, i*step, (i+1)*step and (i+2)*step with alphas 0, 1, 1,
		// 0, so with 3 children (step 0.5) child 1 is fully shown from 0.5 to 1.0.
		float step = 1.0f / (count - 1);
		for(int i = 0; i < count; ++i) {
			m_Sprites[i] = transform.GetChild(i).transform.GetComponent<AutoSprite>();
			m_Curves[i] = new AnimationCurve();
			m_Curves[i].AddKey(new Keyframe(range - step, 0.0f));
			m_Curves[i].AddKey(new Keyframe(range, 1.0f));
			m_Curves[i].AddKey(new Keyframe(range + step, 1.0f));
			m_Curves[i].AddKey(new Keyframe(range + 2.0f * step, 0.0f));
			range += step;
		}
		
		m_CurrentPanel = null;
		
		m_CurrentBackground = GetDestinationBackground();
		// Dividing by count-1 maps a child index into 0..1, so a value of 2 with 3 children
		// becomes 1.0.
		m_CurrentValue = m_CurrentBackground.GetValue() / (count - 1);
		
		Color c = Color.white;
		c.a = m_CoverAlpha;
		if(m_Cover != null)
			m_Cover.SetColor(c);
		
		ApplyValue();
		
		foreach(SScreenBackground background in ScreenBackgrounds) {
			if(background.listbox != null) {
				background.listbox.AddScrollChangedDelegate(SetValue);
			}
		}
	}
	
	public void Update() {
		UIPanelBase panel = PanelManager != null ? PanelManager.CurrentPanel : null;
		if(m_CurrentPanel != panel) {
			m_CurrentBackground = GetDestinationBackground();
			m_CurrentPanel = panel;

			if(!m_CurrentBackground.UsePrevious) {
				m_CurrentValue = m_CurrentBackground.GetValue() / (m_Sprites.Length - 1);
			}
			
			ApplyValue();
			
			if(m_Cover != null) {
				if(m_CurrentBackground.Cover) {
					m_DestCoverAlpha = 1.0f;
				} else {
					m_DestCoverAlpha = 0.0f;
				}
			}
		} else {
			// Moves the cover alpha toward the target by m_Speed per second, clamps it to 0..1,
			// snaps to the target within 0.01, and hides the cover once it is nearly transparent.
			if(Mathf.Abs(m_CoverAlpha - m_DestCoverAlpha) > 0.01f) {
				float dif = m_CoverAlpha - m_DestCoverAlpha;
				if(dif < 0) {
					m_CoverAlpha += m_Speed * Time.deltaTime;
				} else {
					m_CoverAlpha -= m_Speed * Time.deltaTime;
				}
				
				if(m_CoverAlpha < 0.0f) {
					m_CoverAlpha = 0.0f;
				} else if(m_CoverAlpha > 1.0f) {
					m_CoverAlpha = 1.0f;
				}

				if(Mathf.Abs(m_CoverAlpha - m_DestCoverAlpha) < 0.01f) {
					m_CoverAlpha = m_DestCoverAlpha;
				}

				Color c = Color.white;
				c.a = m_CoverAlpha;
				m_Cover.SetColor(c);
				
				if(m_CoverAlpha <= 0.01f) {
					m_Cover.gameObject.SetActiveRecursively(false);
				} else {
					m_Cover.gameObject.SetActiveRecursively(true);
				}
			}
		}
	}
	
	public void SetValue(UIScrollList list, float value) {
		// The scroll value passed in is ignored; only the current background's list moves the
		// sprites.
		if(list == m_CurrentBackground.listbox) {
			m_CurrentValue = m_CurrentBackground.GetValue() / (m_Sprites.Length - 1);
			ApplyValue();
		}
	}
	
	public void ApplyValue() {
		if(m_CurrentValue < 0.0f) {
			m_CurrentValue = 0.0f;
		}
		
		for(int i = 0; i < m_Sprites.Length; ++i) {
			float a = m_Curves[i].Evaluate(m_CurrentValue);
			if(a > 0.0f) {
				Color c = m_Sprites[i].Color;
				c.a = a;
				m_Sprites[i].Color = c;
				m_Sprites[i].gameObject.SetActiveRecursively(true);
			} else {
				m_Sprites[i].gameObject.SetActiveRecursively(false);
			}
		}
	}
}
