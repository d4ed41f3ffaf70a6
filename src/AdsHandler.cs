using System.Collections;
using UnityEngine;

public class AdsHandler : MonoBehaviour
{
    public static AdsHandler instance;

    void Awake()
    {
        instance = this;
    }

    public IEnumerator waitForReady()
    {
        yield break;
    }
}
