/*
 * Stores the sound toggle as 1 or 0, and a missing key reads as -1, so the toggle starts off.
 * Turning it on stops PlayerHandler's AudioSource, and turning it off plays it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSound : MonoBehaviour
{
    public Toggle toggle;

    void Start()
    {
        toggle.isOn = PlayerPrefs.GetInt("ToggleSound", -1) > 0;
    }

    public void OnValueChanged()
    {
        if (toggle.isOn)
        {
            PlayerPrefs.SetInt("ToggleSound", 1);
            PlayerHandler.instance.GetComponent<AudioSource>().Stop();
        }
        else
        {
            PlayerPrefs.SetInt("ToggleSound", 0);
            PlayerHandler.instance.GetComponent<AudioSource>().Play();
        }
    }
}
