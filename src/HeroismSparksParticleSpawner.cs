/*
 * Emits rising sparks at a list of transforms on a fixed interval and animates the particles by
 * hand each frame. EmitParticles replaces the list and starts the loop if it is not running, and
 * EmitParticle adds to the list. Stop ends the loop after its current wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroismSparksParticleSpawner : MonoBehaviour {

	List<Transform> m_EmitPlaces = new List<Transform>();

	public float Energy = 1;
	public float EnergyVariance = 0.2f;
	public float StartSize = 1;
	public float EndSize;
	public Vector3 Velocity = new Vector3(0, 1, 0);
	public float EmitterSize = 0.5f;
	public float EmitDelay = 0.5f;

	ParticleEmitter m_Emitter;
	/// <summary>
	/// Prevents a second coroutine from starting while one already runs.
	/// </summary>
	bool Uphold = false;


	// Use this for initialization
	void Awake () {
		m_Emitter = GetComponent<ParticleEmitter>();
	}
	
	public void EmitParticles(GameObject[] objects) {
		m_EmitPlaces.Clear();
		foreach(GameObject go in objects)
			m_EmitPlaces.Add(go.transform);

		if(!Uphold) {
			Uphold = true;
			StartCoroutine(EmitCoroutine());
		}
	}

	public void EmitParticle(GameObject go) {
		m_EmitPlaces.Add(go.transform);
	}


	public void Stop() {
		Uphold = false;
	}

	IEnumerator EmitCoroutine() {
		while(Uphold) {
			foreach(Transform tr in m_EmitPlaces) {
				EmitSpark(tr);
			}
			yield return new WaitForSeconds(EmitDelay);
		}
	}
	
	void EmitSpark(Transform tr) {
		if(tr == null)
			return;
		// Jitters the spawn point only horizontally; the sphere sample's y feeds z, so each offset
		// stays within EmitterSize.
		vec = tr.position;
		Vector3 rand = Random.insideUnitSphere;
		vec.x += rand.x * EmitterSize;
		vec.z += rand.y * EmitterSize;

		m_Emitter.Emit(vec, Velocity, StartSize, Energy + Random.Range(0, EnergyVariance), Color.white);
	}

	Vector3 vec;

	void Update() {
		float delta = Time.deltaTime;
		
		Particle[] particles = m_Emitter.particles;
		for(int i = 0; i < particles.Length; ++i) {
			particles[i].position += Velocity * delta;
			particles[i].energy -= delta;
			// Size blends linearly with energy; for example, energy 0.25, StartSize 1 and EndSize
			// 0 give 0.25, and energy above 1 from EnergyVariance extrapolates past StartSize.
			particles[i].size = particles[i].energy * StartSize + (1 - particles[i].energy) * EndSize;
		}
		
		m_Emitter.particles = particles;
	}
}
