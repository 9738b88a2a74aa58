using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GuiTutorialDialog : MonoBehaviour
{
	public UIButton3D 		m_Button;					// Button that allow this dialog to get closed
	SpriteText 				m_Label;					// Message to display as text
	SpriteText 				m_LabelBig;					// Message to display as prepared long sentence
	public Transform        TapText;                    // Reference to the tap text object to display

	public AnimationClip 	ShowAnim;					// Animation to play when this dialog is show up
	public AnimationClip 	HideAnim;					// Animation to play when this dialog needs to be closed

	string					m_TextToDisplay;			// Text we want to display
	SpriteText				m_TextField;				// Text field where text is displayed
	Vector3					m_TextPos;					// Text to display position in screen

	Vector3					m_LabelPos;					// Text to display position in screen for small text
	Vector3					m_LabelBigPos;				// Text to display position in screen for big text

	public AudioClip[]		MumblingSounds;				// List of mumbling sounds the guides are playing when they are speaking
	private int				m_CurrentMumblingIndex = 0;	// Index of the current mumbling sound to play
	AudioSource				m_CurrentMumbling;			// On going mumblink noise if any

	[HideInInspector]
	public	bool 			IsShown = false;			// Current state
	[HideInInspector]
	public	bool    		IsButtonPressed = false;	// Dialog button

	public AudioClip		ShowSound;					// Sound to play when dialog is shown

	PackedSprite[]          m_Icon = new PackedSprite[3];	// Associated icon to display in dialog

	void Awake()
	{
		m_Label = transform.Find("Label").transform.GetComponent<SpriteText>();
		m_LabelPos = m_Label.transform.localPosition;

		if (transform.Find("LabelLong"))
		{
			m_LabelBig = transform.Find("LabelLong").transform.GetComponent<SpriteText>();
			m_LabelBigPos = m_LabelBig.transform.localPosition;
		}

		HideIcons();
	}

	// Routine that handle text boxes display
	IEnumerator PrintText()
	{
		int l = 0;
		m_TextField.SetAnchor(SpriteText.Anchor_Pos.Upper_Left);
		m_TextField.Text = m_TextToDisplay;
		// Moves the field so its upper-left anchor puts the text's center on the stored position,
		// then reads back the laid-out string so typing follows the same wrapping.
		m_TextField.gameObject.transform.localPosition = m_TextPos - m_TextField.GetCenterPoint();
		m_TextToDisplay = m_TextField.DisplayString;
		// Cleared after layout so the reveal starts from nothing; the whole text was only set to
		// measure it.
		m_TextField.Text = string.Empty;

		// l runs from 0 to Length, so a 50-character string takes 51 steps of 0.02 s, about one
		// second of real time, unaffected by Time.timeScale.
		while (m_TextField != null && m_TextToDisplay != string.Empty && m_TextField.Text != m_TextToDisplay && l <= m_TextToDisplay.Length)
		{
			m_TextField.Text = m_TextToDisplay.Substring(0, l);
			++l;
			// Real-time wait so the typing keeps going while the game is paused.
			yield return StartCoroutine(WaitForRealSeconds(0.02f));
		}
		yield break;
	}

	public void Display(string text, string button_text, bool text_field)
	{
		gameObject.SetActiveRecursively(true);

		if (ShowSound != null)
		{
			AudioManager.PlayClipAtPoint(ShowSound, transform.position);
		}

		HideIcons();
		// Stops a typing or show/hide routine left over from an earlier Display before this
		// message starts.
		StopAllCoroutines();
		m_TextToDisplay = text;

		if (text_field)
		{
			// Tutorial text box
			m_TextField = m_Label;
			m_Label.Text = string.Empty;
			if (m_LabelBig != null)
			{
				m_LabelBig.Text = string.Empty;
			}
			m_TextPos = m_LabelPos;
		}
		else
		{
			// Tutorial 'TapToPlay' text box
            m_Label.Text = string.Empty;
            if (m_LabelBig != null)
            {
			    m_LabelBig.Text = string.Empty;
			    m_TextField = m_LabelBig;
			    m_TextPos = m_LabelBigPos;
            }
            else
            {
                m_TextField = m_Label;
			    m_TextPos = m_LabelPos;
            }
		}
		// Started by name because Hide stops it with StopCoroutine("PrintText"), which only
		// matches coroutines started by string.
		StartCoroutine("PrintText");

		// Stop the previous mumbling and play the next one
		if (m_CurrentMumbling != null)
		{
			m_CurrentMumbling.Stop();
		}
		// Cycles through the mumbling clips; with three clips the index goes 0, 1, 2, 0. An empty
		// MumblingSounds array fails here.
		m_CurrentMumbling = AudioManager.PlayClipAtPoint(MumblingSounds[m_CurrentMumblingIndex], transform.position);
		m_CurrentMumblingIndex = (m_CurrentMumblingIndex + 1) % MumblingSounds.Length;

		// Called on every Display; the handler is taken off first so it is added only once.
		m_Button.RemoveInputDelegate(OnInputButton);
		m_Button.AddInputDelegate(OnInputButton);

		TapText.gameObject.SetActiveRecursively(button_text != string.Empty);

		// Start displaying time
		transform.animation.Play(ShowAnim.name);
		// The idle loop is queued to start once the show animation ends.
		transform.animation.PlayQueued("TutorialDialogIdle");
		AnimationState state = transform.animation[ShowAnim.name];

		// The animation has to be sampled at once, or the first frame would show the previous
		// pose.
		GetComponent<RealTimeAnimation>().RestartAnimations();
		// We need to explicitly call sample to force an update right away
		animation.Sample();
		
		EZGuiColorAnimationHelper[] graphics = transform.GetComponentsInChildren<EZGuiColorAnimationHelper>();
		foreach (EZGuiColorAnimationHelper graphic in graphics)
		{
			// Called by hand so colors taken from the sampled animation apply this frame rather
			// than the next.
			graphic.LateUpdate();
		}

		// IsShown turns true only once the show animation's length has passed in real time, so
		// Hide before then does nothing.
		StartCoroutine(ShownAfterRealTime(state.length));
	}
	
	public static IEnumerator WaitForRealSeconds(float t)
	{
		float start = Time.realtimeSinceStartup;
		// Measured with realtimeSinceStartup, so the wait holds while timeScale is zero.
		while (Time.realtimeSinceStartup - start < t)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator ShownAfterRealTime(float time)
	{
		yield return StartCoroutine(WaitForRealSeconds(time));
		IsShown = true;
	}
	IEnumerator HideAfterRealTime(float time)
	{
		yield return StartCoroutine(WaitForRealSeconds(time));
		IsShown = false;
		// Deactivation waits until the hide animation has run its length.
		gameObject.SetActiveRecursively(false);
	}

	public void Hide()
	{
		if (IsShown)
		{
			transform.animation.Play(HideAnim.name);
			AnimationState state = transform.animation[HideAnim.name];
			
			GetComponent<RealTimeAnimation>().RestartAnimations();
			// We need to explicitly call sample to force an update right away
			animation.Sample();
			
			StartCoroutine(HideAfterRealTime(state.length));
			// Stops the typing so it cannot keep writing text while the dialog fades out.
			StopCoroutine("PrintText");
			if (m_CurrentMumbling != null)
			{
				m_CurrentMumbling.Stop();
			}
		}
	}

	void OnInputButton(ref POINTER_INFO ptr)
	{
		// The dialog button counts as pressed when released or tapped
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
			(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && ptr.initialObj == ptr.targetObj))
		{
			IsButtonPressed = true;
		}
	}
	
	void HideIcons()
	{
		for (int i = 0; i < transform.GetChildCount(); ++i)
		{
			if (transform.GetChild(i).name.Contains("_icon"))
			{
				transform.GetChild(i).GetComponent<ActivableElement>().IsActive = false;
			}
		}
	}

	public void ShowIcon(string name, int index)
	{
		Transform icon = transform.Find(name);
		if (icon != null)
		{
			icon.GetComponent<ActivableElement>().IsActive = true;
			// index must be 0 to 2, the size of m_Icon.
			m_Icon[index] = icon.GetComponent<PackedSprite>();

			Color c = Color.white;
			// Icons take the label's alpha so they fade in and out with the text.
			c.a = m_Label.Color.a;
			m_Icon[index].SetColor(c);
		}
	}

	// Update way the transparency of all text element to show/hide the dialog nicely
	void Update()
	{
		Color c = Color.white;
		c.a = m_Label.Color.a;
		for (int i = 0; i < m_Icon.Length; ++i)
		{
			if (m_Icon[i] != null)
			{
				m_Icon[i].SetColor(c);
			}
		}
	}
}
