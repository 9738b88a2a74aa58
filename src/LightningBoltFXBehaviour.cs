/*
 * Animates a lightning bolt as a LineRenderer polyline from Source to Target. SetupPath lays out
 * SegmentsCount evenly spaced base points. Every Update offsets each point by time-driven Perlin
 * noise plus random jitter. While the component is enabled, a coroutine swaps the line's material
 * among LightningMaterials at random real-time intervals, so the swapping is independent of
 * Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]

public class LightningBoltFXBehaviour : MonoBehaviour
{
    public List<Material> LightningMaterials = new List<Material>();
	public float MinChangeTime = 0.1f;
    public float MaxChangeTime = 0.4f;
	public int SegmentsCount = 4;
	public float SegmentsRandomization = 0.25f;
	public float Speed = 0.2f;
	public float PerlinStrength = 2.0f;

    private Perlin m_Noise;
    private LineRenderer m_LineRenderer;

    public Vector3 Source;
    public Vector3 Target;

    private List<Vector3> m_BasePoints;

    private void Awake()
    {
        m_LineRenderer = this.transform.GetComponent<LineRenderer>();
    }

    /// <summary>
    /// Measures realtimeSinceStartup and checks once per frame end, so the wait ignores time
    /// scaling.
    /// </summary>
    static IEnumerator WaitForRealSeconds(float t)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + t)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator UpdateLightningMaterials()
    {
        // With fewer than two materials nothing is swapped and the line keeps its current
        // material.
        if(LightningMaterials.Count < 2) yield break;

        while(true)
        {
            // The same index can be picked twice in a row.
            int index = UnityEngine.Random.Range(0, LightningMaterials.Count);
            m_LineRenderer.material = LightningMaterials[index];

            float interval = UnityEngine.Random.Range(MinChangeTime, MaxChangeTime);
            yield return StartCoroutine(WaitForRealSeconds(interval));
        }
    }

    void Start()
    {
        m_Noise = new Perlin();
        SetupPath(Source, Target);
    }
	
	void OnEnable()
	{
		// Restarted on each enable; OnDisable stops it with all other coroutines.
		StartCoroutine(UpdateLightningMaterials());
	}

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetupPath(Vector3 source, Vector3 target)
    {
        Source = source;
        Target = target;

        m_BasePoints = new List<Vector3>();

        // Dividing by SegmentsCount-1 lands the last point exactly on target, so at least 2
        // segments are needed. E.g. 4 segments from (0,0,0) to (6,0,0) give a step of 2 and points
        // at 0, 2, 4 and 6.
        Vector3 step = (target - source) / (SegmentsCount-1);
        Vector3 pos = source;
        m_LineRenderer.SetVertexCount(SegmentsCount);
        for (int i = 0; i < SegmentsCount; ++i)
        {
            m_BasePoints.Add(pos);
            m_LineRenderer.SetPosition(i, pos);
            pos += step;
        }
    }

    void Update()
    {
        UpdatePoints();
    }

    public void UpdatePoints()
    {
        // Three different multipliers make the x, y and z noise samples move at unrelated rates.
        float t1 = Time.time * Speed * 0.1365143f;
        float t2 = Time.time * Speed * 1.21688f;
        float t3 = Time.time * Speed * 2.5564f;

        for (int i = 0; i < SegmentsCount; ++i)
        {
            Vector3 basePos = m_BasePoints[i];
            Vector3 noisePos = new Vector3(
                m_Noise.Noise(t1 + basePos.x, t1 + basePos.y, t1 + basePos.z),
                m_Noise.Noise(t2 + basePos.x, t2 + basePos.y, t2 + basePos.z),
                m_Noise.Noise(t3 + basePos.x, t3 + basePos.y, t3 + basePos.z)
                );

            // The endpoints are displaced too, so both ends of the bolt wander around Source and
            // Target.
            Vector3 pos = basePos + UnityEngine.Random.insideUnitSphere * SegmentsRandomization + noisePos * PerlinStrength;
            m_LineRenderer.SetPosition(i, pos);
        }

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(Source, 0.5f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(Target, 0.5f);
    }
}
