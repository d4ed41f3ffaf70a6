/*
 * Shows a message on a singleton panel for five seconds of real time, then hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ErrorHandler : MonoBehaviour
{
    public TMPro.TextMeshProUGUI text;
    public Image image;
    public static ErrorHandler instance = null;
    private void Awake()
    {
        // Runs before the panel hides itself, so the panel must start active for instance to be
        // set.
        instance = this;
        gameObject.SetActive(false);
    }

    public void DisplayError(string errorMessage)
    {
        text.text = errorMessage;
        gameObject.SetActive(true);
        StartCoroutine(DisplayTime());
    }
    IEnumerator DisplayTime()
    {
        yield return new WaitForSecondsRealtime(5);
        gameObject.SetActive(false);
    }
}
