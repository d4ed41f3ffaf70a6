/*
 * Restores the saved background colour sliders. On any slider move, it saves both values and sets
 * the background shader's _horizonColor to the slider texture's colour at the hue position, raised
 * by the black value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetBackgroundColor : MonoBehaviour
{
    public Material gameBackgroundMaterial;
    public Image sliderBackground;
    public Slider colorSlider;
    public Slider blackSlider;
    Texture2D sliderTexture;

    void Start()
    {
        sliderTexture = sliderBackground.sprite.texture;
        // Read before colorSlider is assigned: if that assignment fires SliderHasMoved, the
        // handler saves the black slider's current value over the stored one.
        float blackValue = PlayerPrefs.GetFloat("SliderBackgroundBlack", 0.8555559f);
        colorSlider.value = PlayerPrefs.GetFloat("SliderBackgroundColor", 0.6388889f);
        blackSlider.value = blackValue;
    }

    public void SliderHasMoved()
    {
        PlayerPrefs.SetFloat("SliderBackgroundColor", colorSlider.value);
        PlayerPrefs.SetFloat("SliderBackgroundBlack", blackSlider.value);
        Color temp = sliderTexture.GetPixelBilinear(colorSlider.value, 0.5f);
        temp.r += blackSlider.value;
        temp.g += blackSlider.value;
        temp.b += blackSlider.value;
        temp.a = 1;
        gameBackgroundMaterial.SetColor("_horizonColor", temp);
    }
}
