/*
 * Encases a moving target in ice for a set time. StartFreezing scales the block, parents it to the
 * target and freezes the target. Update counts down and then unfreezes it, and HideMe detaches the
 * block and returns it to the pool.
 */
using UnityEngine;

public class IceblockBehaviour : MonoBehaviour {
	
	public MovementInterface Target;
	public ParticleEmitter Emitter; 
	static Vector3 vec;
	
	float m_TimeLeft;
	public float TimeLeft {
		get { return m_TimeLeft; }
	}

	public AudioClip freezeSound;
	public AudioClip breakSound;

	float m_YSize = 6.5f;

	void HideMe() {
		gameObject.SetActiveRecursively(false);
		transform.parent = null;

		if(breakSound != null)
			AudioManager.PlayClipAtPoint(breakSound, transform.position);
		Target = null;
		GuiFreezeZombieGameplay.Instance.ReturnToPool(this);
	}
	
	// Update is called once per frame
	void Update () {
		if(m_TimeLeft > 0) {
			m_TimeLeft -= Time.deltaTime;
			
			Emitter.emit = false;
			// A destroyed target compares equal to null in Unity, so the block hides itself early.
			if(Target == null)
				HideMe();
		} else {
			Target.setFrozen(false);
			HideMe();
		}
	}

	public void StartFreezing(float duration) {
		gameObject.SetActiveRecursively(true);
		m_TimeLeft = duration;
		
		// Scale is the healthbar height divided by m_YSize, e.g. 13 / 6.5 = 2; a zero offset falls
		// back to 3 / 6.5.
		float vv = Target.getHealthbarOffset().y / m_YSize;
		if(vv == 0)
			vv = 3 / m_YSize;
		vec.x = vv;
		vec.y = vv;
		vec.z = vv;
		transform.localScale = vec;
		transform.parent = Target.transform;
		transform.localPosition = Vector3.zero;
		transform.rotation = Quaternion.Euler(0, Random.Range(0,340), 0);
		
		Target.setFrozen(true);
		Emitter.emit = true;
		if(freezeSound != null)
			AudioManager.PlayClipAtPoint(freezeSound, transform.position);
	}
}
