using UnityEngine;

/// <summary>
/// Outline around this object's sprite; GangsterHighlight and HandGlow pulse its alpha.
/// </summary>
public class SpriteOutline : MonoBehaviour
{
    public Color color = Color.white;
}
