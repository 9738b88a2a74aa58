/*
 * Pops an icon in from zero to scale 2 while it follows Target plus Offset, with a sine-wave pulse
 * on top. When Target is lost or StartShrinking is called, it shrinks and hands itself to
 * Recycling. Reset prepares a reused instance.
 */
using UnityEngine;

public class SlowAllIconBehaviour : MonoBehaviour
{
    private float m_StartingScale;
    private float m_EndignScale = 2f;

    public float ShowingSpeed = 1f;
    public float Amplitude = 0.3f;
    public float SinTime = 3f;
    private float m_SinTime;

    public Transform Target;
    public Vector3 Offset;

    void Awake()
    {
    }

    void Update()
    {
        // 1.999 rather than 2 stops growth without depending on an exact float match.
        if (m_StartingScale < 1.999f)
        {
            m_StartingScale += ShowingSpeed * Time.deltaTime;

            if (m_StartingScale > 2)
                m_StartingScale = 2;
        }

        // A value of exactly 2 means not shrinking; StartShrinking's 1.999 marks the start.
        if (m_EndignScale < 2)
        {
            m_EndignScale -= ShowingSpeed * Time.deltaTime;

            if (m_EndignScale < 0.01f)
            {
                Recycling recycling = transform.GetComponent<Recycling>();
                recycling.Destroy();
            }
        }
        else
        {
            if (Target == null)
            {
                StartShrinking();
            }
            else
            {
                transform.position = Target.position + Offset;
            }
        }

        // Taking the minimum lets shrinking begin mid-growth without a jump. Amplitude 0.3 makes
        // the pulse factor range from 0.7 to 1.3.
        float scale = (1 + Mathf.Sin(m_SinTime) * Amplitude) * Mathf.Min(m_StartingScale, m_EndignScale);
        transform.localScale = new Vector3(scale, scale, scale);

        m_SinTime += Time.deltaTime*SinTime;
    }

    public void Reset()
    {
        m_StartingScale = 0;
        m_EndignScale = 2f;
        m_SinTime = 0;
        // Faces the icon in the main camera's orientation.
        transform.rotation = Camera.mainCamera.transform.rotation;
    }

    public void StartShrinking()
    {
        m_EndignScale = 1.999f;
    }
}
