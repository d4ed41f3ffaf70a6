/*
 * Shows a score change by jumping the font size 20 up for a gain or 20 down for a loss and
 * displaying the magnitude. Update then eases the size back to its start value and the face colour
 * to defaultColor, using unscaled time.
 */
using UnityEngine;

public class GainedScoreHandler : MonoBehaviour
{
    public TMPro.TextMeshProUGUI goalText;
    TMPro.TextMeshProUGUI text;
    public Color defaultColor = Color.black;
    float startSize;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMPro.TextMeshProUGUI>();
        startSize = text.fontSize;
    }

    private void Update()
    {
        text.fontSize = Mathf.Lerp(text.fontSize, startSize, 2.6f * Time.unscaledDeltaTime);
        text.faceColor = Color.Lerp(text.faceColor, defaultColor, 102.3f * Time.unscaledDeltaTime);
    }
    public void DisplayScoreGained(int score, bool positiveScore)
    {
        // Also refreshes the per-stage goal shown in brackets.
        goalText.text = " (" + GameChecker.instance.GetPointsPerStage().ToString() + ")";
        if (positiveScore)
        {
            text.fontSize += 20;
        }
        else
        {
            text.fontSize -= 20;
        }

        text.text = Mathf.Abs(score).ToString();
    }
}
