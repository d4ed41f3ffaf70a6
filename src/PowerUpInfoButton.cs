/*
 * Holds an inspector-set PowerUp reference and has no behaviour of its own.
 */
using UnityEngine;

public class PowerUpInfoButton : MonoBehaviour
{
    public PowerUp powerUp;

    void Start()
    {
    }
}
