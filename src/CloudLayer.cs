/*
 * Gathers the MovingCould children, gives each this layer and its speed, and leaves active only
 * those already in view. A cloud that leaves its range calls back and is deactivated. A cloud that
 * passes its trigger point starts a random inactive cloud from its start position.
 */
using UnityEngine;

public class CloudLayer : MonoBehaviour {
	public float Speed = 10;
	private MovingCould[] m_Clouds;
	
	private void Start() {
		m_Clouds = new MovingCould[transform.GetChildCount()];
		
		int idx = 0;
		for(int i = 0; i < transform.GetChildCount(); i++) {
			var moving = transform.GetChild(i).GetComponent<MovingCould>();
			
			if (moving != null) {
				moving.Index = idx;
				moving.Layer = this;
				m_Clouds[idx] = moving;
				
				moving.Speed = Speed;
				moving.Initialize();
								
				moving.gameObject.SetActiveRecursively(moving.IsInsideVisibleRange());
				
				idx++;
			}
		}
		System.Array.Resize(ref m_Clouds, idx);
	}
	
	public void OnCloudFinished(MovingCould cloud) {
		cloud.gameObject.SetActiveRecursively(false);
	}
	
	public void OnNextCloud() {
		// Makes up to ten random picks; if each one lands on an active cloud, no cloud starts this
		// time.
		for(int i = 0; i < 10; i++) {
			var cloud = m_Clouds[Random.Range(0, m_Clouds.Length)];
			if (cloud.gameObject.active) {
				continue;
			}
			cloud.gameObject.SetActiveRecursively(true);
			cloud.SetStartup();
			break;
		}
	}
}
