/*
 * Uses the same slider colour scheme as the background setter. It applies the colour to the GUI
 * material while keeping its alpha, so the transparency setting survives, and to the error
 * material at full opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetGUIColor : MonoBehaviour
{
    public Material guiMaterial;
    public Material errorMaterial;
    public Image sliderBackground;
    public Slider colorSlider;
    public Slider blackSlider;
    Texture2D sliderTexture;

    void Start()
    {
        sliderTexture = sliderBackground.sprite.texture;
        float blackValue = PlayerPrefs.GetFloat("SliderGUIBlack", 0.2052748f);
        colorSlider.value = PlayerPrefs.GetFloat("SliderGUIColor", 0.5721775f);
        blackSlider.value = blackValue;
    }

    public void SliderHasMoved()
    {
        PlayerPrefs.SetFloat("SliderGUIColor", colorSlider.value);
        PlayerPrefs.SetFloat("SliderGUIBlack", blackSlider.value);
        // Samples the middle row of the slider's sprite texture at the hue position;
        // GetPixelBilinear requires that texture to be readable.
        Color temp = sliderTexture.GetPixelBilinear(colorSlider.value, 0.5f);
        temp.r += blackSlider.value;
        temp.g += blackSlider.value;
        temp.b += blackSlider.value;
        temp.a = guiMaterial.color.a;
        guiMaterial.color = temp;

        temp.a = 1;
        errorMaterial.color = temp;
    }
}
