using UnityEngine;

/// <summary>
/// Animates Color (from an animation clip or a script) and pushes it onto the EZ GUI sprites and
/// labels of its GameObject each frame.
/// </summary>
public class EZGuiColorAnimationHelper : MonoBehaviour
{
    public Color Color = Color.white;

    public void LateUpdate()
    {
        foreach (SpriteRoot sprite in GetComponents<SpriteRoot>())
        {
            sprite.SetColor(Color);
        }
        foreach (SpriteText text in GetComponents<SpriteText>())
        {
            text.SetColor(Color);
        }
    }
}
