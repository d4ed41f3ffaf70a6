using UnityEngine;

public class BeamChildHandler : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public BoxCollider2D boxCollider;

    // Start is called before the first frame update
    void Start()
    {
        // This replaces any references set in the inspector with this object's own components.
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider = GetComponent<BoxCollider2D>();      
    }
}
