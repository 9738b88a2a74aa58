using UnityEngine;

/// <summary>
/// Plays its reveal animation once IntroControl sets m_Revealing when the level's intro ends.
/// </summary>
public class RevealAnimator : MonoBehaviour
{
    public bool m_Revealing;
    private bool revealed;

    void Update()
    {
        if (m_Revealing && !revealed)
        {
            revealed = true;
            if (animation)
            {
                animation.Play();
            }
        }
    }
}
