/*
 * Emits one particle above each given object and records the object under a running index stored
 * in the particle's velocity.x. While static Uphold is true, Update holds particles whose object
 * still exists at a pulsing size. All other particles lose energy and shrink.
 */
using System.Collections.Generic;
using UnityEngine;

public class FistParticleAnimator : MonoBehaviour
{
    public float DisappearFactor = 0.9f;
    public float SizeAmplitude = 0.5f;
    public float MinSize = 1f;
    public float FluctuationSpeed = 0.25f;

    //particle.velocity.x is index of element in uphold particle dictionary

    private ParticleEmitter m_Emitter;
    private int m_LastIndex;
    private Dictionary<int, GameObject> m_UpholdParticle = new Dictionary<int, GameObject>();

    public static bool Uphold = false;

    private Vector3 vel = Vector3.zero;

    void Awake()
    {
        m_Emitter = GetComponent<ParticleEmitter>();
    }

    public void Clear()
    {
        // Index and map are reset together, because Add throws if an index already exists as a
        // key.
        m_LastIndex = 0;
        m_UpholdParticle.Clear();
    }

    public void EmitParticles(GameObject[] objects)
    {
        foreach (GameObject obj in objects)
        {
            EmitParticle(obj);
        }
    }

    public void EmitParticle(GameObject go)
    {
        Vector3 position = Vector3.zero;
        // Ends at the last collider's center raised by its full height; an object without
        // colliders emits at the origin.
        foreach (Collider c in go.GetComponentsInChildren<Collider>())
        {
            position = c.bounds.center;
            position.y += c.bounds.size.y;
        }

        vel.x = m_LastIndex;

        m_Emitter.Emit(position, vel, 1, 1, Color.white);
        m_UpholdParticle.Add(m_LastIndex, go);
        m_LastIndex++;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        Particle[] particles = m_Emitter.particles;

        // With the defaults, size pulses between 0.5 and 1.5 over about 25 seconds (2π/0.25).
        float size = MinSize+SizeAmplitude*Mathf.Sin(Time.realtimeSinceStartup*FluctuationSpeed);

        for (int i = 0; i < particles.Length; i++)
        {
            int index = (int)particles[i].velocity.x;
            if (Uphold && m_UpholdParticle.ContainsKey(index) && m_UpholdParticle[index] != null)
            {
                particles[i].size = size;
                continue;
            }

            particles[i].energy -= dt;
            // Shrinks by a fixed factor per frame: 10% at the default 0.9.
            particles[i].size = particles[i].size*DisappearFactor;
        }

        // Writes the edited array back to the emitter so the energy and size changes apply.
        m_Emitter.particles = particles;
    }
}
