/*
 * Drops a nuke and damages every enemy at once. Start lifts the nuke by FallTime × Velocity; e.g.
 * 5 s × 20 gives 100 units. Update moves it along -forward until FallTime runs out. It then spawns
 * Explosion and sends applyPierce, with the StoreItem damage, to every Attacker-tagged object
 * before destroying itself.
 */
using UnityEngine;

public class NukeBehaviour : MonoBehaviour
{
	public Transform	Explosion;
	public float FallTime = 5f; 										// nuke's fall time in seconds
	public float Velocity = 20f;
	
	private float m_TimeLeft;
	
	private Vector3 vec = Vector3.zero;
	
	void Start()
	{
		vec.y = this.FallTime * Velocity;
		transform.position += vec;
		m_TimeLeft = this.FallTime;
	}

	void Update()
	{
		// Returns to the start height only if forward points up, because the lift above was along
		// world y.
		this.transform.position -= (this.transform.forward * Velocity * Time.deltaTime);
		m_TimeLeft -= Time.deltaTime;
		if(m_TimeLeft <= 0f)
		{
			if(Explosion)
			{
				Instantiate(Explosion, this.transform.position, Quaternion.identity);
			}
			
			GameObject[] attackers = GameObject.FindGameObjectsWithTag("Attacker");
			DamageInfo di = new DamageInfo(GetComponent<StoreItem>().getDamage(), Vector3.zero);
			
			foreach(GameObject enemy in attackers)
			{
				enemy.SendMessage( "applyPierce", di, SendMessageOptions.DontRequireReceiver );
			}

			Destroy(transform.gameObject);
		}
	}
}
