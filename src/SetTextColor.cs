/*
 * Restores the saved text colour sliders. On any move, it saves them and applies the sampled,
 * black-adjusted colour to the text's font material, to the score label's default colour, and to
 * every image in images at 0.8 alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class SetTextColor : MonoBehaviour
{
    Material textMaterial;
    public TextMeshProUGUI text;
    public Image sliderBackground;
    public Slider colorSlider;
    public Slider blackSlider;
    Texture2D sliderTexture;
    public Image powerupImage;
    public Image powerInfoImage;
    public Image scorePanelInfoImage;
    public Image increaseAccuracy;
    public Image pauseButtonImage;
    public Image retryButtonImage;
    public List<Image> images = new List<Image>();
    public GainedScoreHandler labelScore;

    void Start()
    {
        sliderTexture = sliderBackground.sprite.texture;
        // fontSharedMaterial is shared, so the face colour change reaches every text that uses
        // this font material.
        textMaterial = text.fontSharedMaterial;
        // The negative default black value darkens the sampled colour instead of brightening it.
        float blackValue = PlayerPrefs.GetFloat("SliderTextBlack", -0.07333314f);
        colorSlider.value = PlayerPrefs.GetFloat("SliderTextColor", 0.5385555f);
        blackSlider.value = blackValue;
    }

    public void SliderHasMoved()
    {
        PlayerPrefs.SetFloat("SliderTextColor", colorSlider.value);
        PlayerPrefs.SetFloat("SliderTextBlack", blackSlider.value);
        Color temp = sliderTexture.GetPixelBilinear(colorSlider.value, 0.5f);
        temp.r += blackSlider.value;
        temp.g += blackSlider.value;
        temp.b += blackSlider.value;
        temp.a = 1;
        textMaterial.SetColor("_FaceColor", temp);
        labelScore.defaultColor = temp;

        temp.a = 0.8f;

        foreach (Image image in images)
        {
            image.color = temp;
        }
    }
}
