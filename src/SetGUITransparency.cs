/*
 * Loads the saved transparency and applies it at start. On each move it saves the value and
 * changes only the GUI material's alpha, leaving the colour to the colour setter.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetGUITransparency : MonoBehaviour
{
    public Material guiMaterial;
    public Slider transparencySlider;

    void Start()
    {
        transparencySlider.value = PlayerPrefs.GetFloat("SliderTransparency", 0.3879779f);
        SliderHasMoved();
    }
    
    public void SliderHasMoved()
    {
        PlayerPrefs.SetFloat("SliderTransparency", transparencySlider.value);
        Color temp = guiMaterial.color;
        temp.a = transparencySlider.value;
        guiMaterial.color = temp;
    }
}
