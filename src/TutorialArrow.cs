/*
 * Points the player somewhere with an arrow that flies from StartingPosition to where it was
 * placed, or to a followed target. On arrival it bobs along its flight direction and shows its
 * label. Awake records the destination, moves the arrow to the start and hides it. Activate shows
 * it, and HideMe hides it and clears the powerup highlight.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {

	public Vector3 StartingPosition;
	Vector3 EndingPosition;
	public float Speed = 0.05f;
	public float MinSpeed = 0.2f;
	public float Amplitude = 1.5f;
	public float SinusSpeed = 10.0f;
	public float AmplitudeGainSpeed = 3;

	bool m_Flying = true;
	Vector3 m_Direction;

	public Transform target;

	public bool HighlightPowerups;

	void Awake() {
		EndingPosition = transform.position;
		Vector3 tmp = transform.position - StartingPosition;
		tmp.y = 0;
		transform.localRotation = Quaternion.LookRotation(tmp);
		transform.position = StartingPosition;

		m_Direction = (EndingPosition - StartingPosition).normalized;

		gameObject.SetActiveRecursively(false);
		enabled = false;
	}

	[ContextMenu("Align Text Now")]
	public void AlignText() {
		Vector3 angles = TextObject.transform.rotation.eulerAngles;
		angles.x = 90;
		angles.y = 0;
		angles.z = 0;
		TextObject.transform.rotation = Quaternion.Euler(angles);
	}

	public void Activate() {
		gameObject.SetActiveRecursively(true);
		TextObject.gameObject.SetActiveRecursively(false);
		AlignText();
	}
	
	float m_Time;
	float time;
	float m_Amplitude;

	public SpriteText TextObject;
	public Transform ArrowObject;

	void Update() {
		if(target != null) {
			if(EndingPosition != target.position) {
				EndingPosition = target.position;
				m_Direction = (EndingPosition - StartingPosition).normalized;
				transform.localRotation = Quaternion.LookRotation(m_Direction);

				m_Flying = true;
				
				AlignText();
			}
		}
		if(m_Flying) {
			Vector3 current_pos = transform.position;
			// Each frame covers a share of the remaining gap equal to Speed × realTimeDelta × 50,
			// e.g. Speed 0.05 and a delta of 0.02 cover 5% of it.
			Vector3 n = current_pos * (1 - Speed * RealTimeKeeper.realTimeDelta * 50) + EndingPosition * Speed * RealTimeKeeper.realTimeDelta * 50;

			// Snaps to the end once a step is shorter than MinSpeed, since easing alone would
			// never quite arrive.
			if((transform.position - n).magnitude < MinSpeed) {
				n = EndingPosition;
			}

			transform.position = n;

			float dist = (EndingPosition - n).magnitude;
			if(dist < 0.2f) {
				transform.position = EndingPosition;
				m_Flying = false;
				time = Time.realtimeSinceStartup;

				if(TextObject != null) {
					TextObject.gameObject.SetActiveRecursively(true);
					TextObject.animation.Play();
				}
				if(HighlightPowerups) {
					GuiPowerupsManager.Instance.TutorialHighlightPowerups = true;
				}
			}
		} else {
			float ct = Time.realtimeSinceStartup;

			// dt is taken from realtimeSinceStartup. The amplitude grows toward Amplitude and can
			// overshoot it by one step.
			float dt = ct - time;

			if(m_Amplitude < Amplitude) {
				m_Amplitude += dt * AmplitudeGainSpeed;
			}

			ArrowObject.position = EndingPosition + m_Direction * Mathf.Sin(m_Time) * m_Amplitude;

			m_Time += dt * SinusSpeed;

			time = ct;
		}
	}

	public void HideMe() {
		enabled = false;
		gameObject.SetActiveRecursively(false);

		if(HighlightPowerups) {
			GuiPowerupsManager.Instance.TutorialHighlightPowerups = false;
		}
	}

	void OnDrawGizmos() {
		Gizmos.DrawSphere(StartingPosition, 0.6f);
		Gizmos.DrawLine(transform.position, StartingPosition);
	}
}
