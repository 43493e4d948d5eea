/*
 * Registers this object with a SpriteManager at start, using the pixel rectangle given by left,
 * bottom, width and height and a quad scale that keeps its aspect ratio.
 */
using UnityEngine;

/// <summary>
/// Renders a single sprite on a flat plane.
/// </summary>
[AddComponentMenu("Rendering/Sprite Renderer")]
public class SpriteRenderer : MonoBehaviour
{
    public int left;
    public int bottom;
    public int width;
    public int height;

    public SpriteManager spriteManager;
    private Sprite sprite;

    void Start()
    {
        float ratio;
        float scaleX;
        float scaleY;

        // The longer side keeps its full localScale and the shorter side is shrunk by the ratio,
        // so a rect 32 wide and 64 high gets half of localScale.x.
        if (height >= width)
        {
            ratio = (float)width / (float)height;
            scaleX = ratio * transform.localScale.x;
            scaleY = 1.0f * transform.localScale.y;
        } else
        {
            ratio = (float)height / (float)width;
            scaleX = 1.0f * transform.localScale.x;
            scaleY = ratio * transform.localScale.y;
        }

        sprite = spriteManager.AddSprite(gameObject, scaleX, scaleY, left, bottom, width, height, true);
    }
}
