/*
 * Moves one randomly chosen group at a time across the x band between min_x and max_x. A coroutine
 * picks the group and a random speed signed by its x scale, then polls until Update sees the group
 * pass a bound. Update clamps the group there, mirrors it and stops it, and the next group is
 * picked after a random pause. The mirroring makes the same group walk back the other way on its
 * next run.
 */
using UnityEngine;
using System.Collections;

public class MovingZombie : MonoBehaviour {
	public Transform[] groups;
	public float min_x;
	public float max_x;
	public float min_wait_time = 1;
	public float max_wait_time = 5;
	public float StartSpeedFrom = 20;
	public float StartSpeedTo = 30;
	public float speed_sync = 20;
	public float min_initial_wait = 1;
	public float max_initial_wait = 3;
	public bool startOfScreen;
	public float min_sound_x = -200;
	public float max_sound_x = 200;
	public bool always_wait = false;
	
	private Transform currentGroup;
	private AudioSource m_AudioSource;
	private bool done = false;
	private Vector3 speed = new Vector3(0, 0, 0);
	
	private bool m_SoundPlayed;
		
	void Start () {
		if (groups == null || groups.Length == 0) {
			// With no groups assigned, this object itself is the only group.
			groups = new Transform[] { transform };
		}
		
		StartCoroutine (Schedule ());
	}
	
	IEnumerator Schedule () {
		// Random.Range on ints excludes the upper bound, giving 0 to 9, so the initial delay
		// happens half the time unless always_wait is set.
		if (always_wait || Random.Range (0, 10) < 5) {
			yield return new WaitForSeconds (Random.Range (min_initial_wait, max_initial_wait));
		}
		
		if (startOfScreen) {
			foreach (Transform group in groups) {
				if (Random.value > 0.5) {
					Vector3 scale = group.localScale;
					scale.x *= -1.0f;
					group.localScale = scale;
					
					Vector3 pos = group.position;
					pos.x = max_x;
					group.position = pos;
				} else {
					Vector3 pos = group.position;
					pos.x = min_x;
					group.position = pos;
				}
			}
		}
		
		while (true) {
			currentGroup = groups [Random.Range (0, groups.Length)];
			
			m_AudioSource = currentGroup.audio;
			
			// Update subtracts speed, so a positive x scale moves the group toward min_x; a speed
			// of 25, for example, carries it 25 units left each second.
			speed.x = Random.Range (StartSpeedFrom, StartSpeedTo) * Mathf.Sign(currentGroup.localScale.x);
			
			m_SoundPlayed = false;
			
			// Polled every 0.2 s; done is cleared only after the pause, so the flag Update set
			// stays on until then.
			while (!done) {
				yield return new WaitForSeconds (0.2f);
			}
			
			yield return new WaitForSeconds (Random.Range (min_wait_time, max_wait_time));
			done = false;
		}
	}

	void Update () {
		if (currentGroup == null) {
			return;
		}
		
		// The clip plays once per run, on the first frame the threshold test for the group's scale
		// sign holds.
		if (m_AudioSource != null && m_AudioSource.clip != null && !m_SoundPlayed) {
			if ((currentGroup.localScale.x > 0 && currentGroup.position.x > min_sound_x) || 
				(currentGroup.localScale.x < 0 && currentGroup.position.x < max_sound_x)) {
				m_AudioSource.Play();
				m_SoundPlayed = true;
			}
		}

		if (currentGroup.position.x < min_x) {
			Vector3 scale = currentGroup.localScale;
			scale.x *= -1.0f;
			currentGroup.localScale = scale;

			Vector3 pos = currentGroup.position;
			pos.x = min_x;
			currentGroup.position = pos;
			
			speed.x = 0;
			
			done = true;
			
		} else if (currentGroup.position.x > max_x) {
			Vector3 scale = currentGroup.localScale;
			scale.x *= -1.0f;
			currentGroup.localScale = scale;
			
			Vector3 pos = currentGroup.position;
			pos.x = max_x;
			currentGroup.position = pos;
			
			speed.x = 0;
			
			done = true;
		}
		
		Vector3 new_pos = currentGroup.position + (-speed) * Time.deltaTime;
		currentGroup.position = new_pos;
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.cyan;

		Vector3 left_bottom = new Vector3 ();
		left_bottom.x = min_x;
		left_bottom.y -= 20;

		Vector3 right_top = new Vector3 ();
		right_top.x = max_x;
		right_top.y += 20;

		Gizmos.DrawWireCube ((left_bottom + right_top) / 2, left_bottom - right_top);
	}
}
