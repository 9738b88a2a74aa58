/*
 * Shows or hides an object by moving it: active keeps its authored local position, inactive lifts
 * it 1000 units up. A state set before Awake is only stored and gets applied in Awake.
 */
using UnityEngine;

public class ActivableElement : MonoBehaviour {

	Vector3 InactiveOffset = new Vector3(0, 0, 0);
	Vector3 ActivePosition;
	bool m_IsActive;
	bool m_Inited;

	void Awake() {
		ActivePosition = transform.localPosition;
		InactiveOffset.y = 1000;
		m_Inited = true;

		// Applies the state set before Awake; setter calls made before Awake only store it.
		IsActive = m_IsActive;
	}

	/// <summary>
	/// Re-applies the stored state on enable, so a moved transform returns to its active or
	/// inactive spot.
	/// </summary>
	void OnEnable() {
		if(m_IsActive) {
			transform.localPosition = ActivePosition;
		} else {
			transform.localPosition = ActivePosition + InactiveOffset;
		}
	}

	public bool IsActive { 
		get { return m_IsActive; }
		set {
			m_IsActive = value;
			if(m_Inited) {
			if(value) {
				transform.localPosition = ActivePosition;
			} else {
				transform.localPosition = ActivePosition + InactiveOffset;
			}
			}
		}
	}
}
