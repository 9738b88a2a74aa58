/*
 * Flies a collected powerup toward its GUI slot using unscaled real time. When it arrives and is
 * destroyed, it credits the count to GuiPowerupsManager and ends the pickup that Start opened.
 */
using UnityEngine;

public class CollectablePowerup : MonoBehaviour
{
    public EPowerupType PowerupType;
    public int Count = 1;
    public float flySpeed = 150f;

    void OnDestroy()
    {
        GuiPowerupsManager.Instance.CollectPowerup(PowerupType, Count, false);
        GuiPowerupsManager.Instance.OnPickupEnd();
    }

	void Start ()
	{
        time = Time.realtimeSinceStartup;
        Vector3 t = GuiPowerupsManager.Instance.GetTargetPosition(PowerupType);
        GuiPowerupsManager.Instance.OnPickupStart();

        Vector3 tmp = t - transform.position;
        Vector3 dist = new Vector3(tmp.x, 0, tmp.z);

        // Speed scales with screen width against a 960-pixel baseline, and only horizontal
        // distance counts: at width 1920 with flySpeed 150, a 600-unit gap takes 600/300 = 2
        // seconds.
        float timeToFly = dist.magnitude / (flySpeed * (float)Screen.width / 960f);
        lifetime = time + timeToFly;

        velocity = (t - transform.position) / timeToFly;
	}

    private float time;

    private Vector3 velocity;
    private float lifetime;

	void Update ()
	{
	    float deltaTime = Time.realtimeSinceStartup - time;

        transform.Translate(velocity * deltaTime);
	    time += deltaTime;

        if (time >= lifetime)
            Destroy(gameObject);
	}
}
