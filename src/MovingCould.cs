/*
 * Scrolls a sprite along local x at Speed, with start, end and trigger positions mirrored by the
 * sign of Speed. Initialize must run before Update uses these positions. Past the end, the cloud
 * reports to its layer; past the trigger, it asks the layer once for another cloud, until
 * SetStartup clears the flag.
 */
using UnityEngine;

public class MovingCould : MonoBehaviour {
	
	private float m_StartPos;
	private float m_NextPos;
	private float m_EndPos;
	private bool m_NextSpawned;
	
	[HideInInspector]
	public CloudLayer Layer;
	[HideInInspector]
	public int Index;
	
	public float Speed = 2;
	
	public void Initialize() {
		AutoSprite sprite = transform.GetComponent<AutoSprite>();
		
		float width = sprite.width;
		
		float side = Speed > 0 ? 1 : -1;
		
		// With width 50 and positive Speed, start is -180, end is 175 and the trigger is 120; a
		// negative Speed flips all three signs.
		m_StartPos = -(310 + width) * 0.5f * side;
		m_EndPos = (300 + width) * 0.5f * side;
		m_NextPos = 120 * side;
	}

	public bool IsInsideVisibleRange() {
		float side = Speed > 0 ? 1 : -1;
		return transform.localPosition.x * side < m_EndPos * side && transform.localPosition.x * side > m_StartPos * side;
	}
	
	private void Update() {
		Vector3 pos = transform.localPosition;
		
		pos.x += Speed * Time.deltaTime;
		
		transform.localPosition = pos;
		float side = Speed > 0 ? 1 : -1;
		
		if (pos.x * side > m_EndPos * side) {
			pos.x = m_StartPos;
			
			if (Layer != null) {
				Layer.OnCloudFinished(this);
			}
		}
		
		if (!m_NextSpawned && pos.x * side > m_NextPos * side) {
			m_NextSpawned = true;
			if (Layer != null) {
				Layer.OnNextCloud();
			}
		}
	}
	
	public void SetStartup() {
		Vector3 pos = transform.localPosition;
		
		pos.x = m_StartPos;
		transform.localPosition = pos;
		
		m_NextSpawned = false;
	}
}
