/*
 * Scrolls its sprite material's texture sideways at 2.5 offset units per second and wraps back to
 * 0 once the offset reaches 1. It sets the horizontal tiling to half the object's x scale, so
 * longer beams repeat the texture instead of stretching it.
 */
using UnityEngine;

public class ScrollBeam : MonoBehaviour
{
    float speed = 2.5f;
    Material _material;

    void Start()
    {
        _material = GetComponent<SpriteRenderer>().material;
    }

    void Update()
    {
        if (_material.mainTextureOffset.x >= 1)
        {
            _material.mainTextureOffset = new Vector2(0, 0);
        }
        else
        {
            float temp = _material.mainTextureOffset.x + (speed * Time.deltaTime);
            _material.mainTextureOffset = new Vector2(temp, 0);
            _material.mainTextureScale = new Vector2(transform.localScale.x / 2, 1);
        }
    }
}
