using UnityEngine;

/// <summary>
/// Plays its GameObject's animations on the real clock, so they move on while Time.timeScale is 0.
/// </summary>
public class RealTimeAnimation : MonoBehaviour
{
    private float startTime;

    public void RestartAnimations()
    {
        startTime = Time.realtimeSinceStartup;
        enabled = true;
        Animation anim = animation;
        if (anim)
        {
            anim.Play();
        }
    }

    void OnEnable()
    {
        startTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Sets each state's time from the real time passed since the restart.
    /// </summary>
    void Update()
    {
        Animation anim = animation;
        if (!anim)
        {
            return;
        }
        float elapsed = Time.realtimeSinceStartup - startTime;
        foreach (AnimationState state in anim)
        {
            if (state.enabled)
            {
                state.time = elapsed * state.speed;
            }
        }
        anim.Sample();
    }
}
