/*
 * Persists the static-background toggle, which starts off when nothing is saved. When on, it
 * zeroes the shader's WaveSpeed vector; when off, it sets (3, 1, -3, -15).
 */
using UnityEngine;
using UnityEngine.UI;

public class SetStaticBackground : MonoBehaviour
{
    public Toggle toggle;
    public Material backgroundMaterial;

    void Start()
    {
        toggle.isOn = PlayerPrefs.GetInt("ToggleStatic", -1) > 0;
    }

    public void OnValueChanged()
    {
        if (toggle.isOn)
        {
            PlayerPrefs.SetInt("ToggleStatic", 1);
            backgroundMaterial.SetVector("WaveSpeed", new Vector4(0, 0, 0, 0));
        }
        else
        {
            PlayerPrefs.SetInt("ToggleStatic", 0);
            backgroundMaterial.SetVector("WaveSpeed", new Vector4(3, 1, -3, -15));
        }
    }
}
