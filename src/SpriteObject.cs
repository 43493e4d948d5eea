/*
 * On Awake, registers this object's sprite with the assigned SpriteManager, using the object's
 * local scale as its size and the inspector pixel rectangle.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("SpriteManager/SpriteObject")]
public class SpriteObject : MonoBehaviour
{
    public int left;
    public int bottom;
    public int width;
    public int height;
    public SpriteManager spriteManager;
    object sprite;

    public virtual void Awake()
    {
        // spriteManager must be assigned before Awake runs. The returned handle is kept in sprite.
        sprite = spriteManager.AddSprite(
            gameObject,
            transform.localScale.x,
            transform.localScale.y,
            left,
            bottom,
            width,
            height,
            false
        );
    }
}
