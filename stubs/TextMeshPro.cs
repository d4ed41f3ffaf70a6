// Stand-in for TextMeshPro (TMPro): a label keeps its text, size, colour and shared material.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public float fontSize = 36;
        public Color faceColor = Color.white;
        public Material fontSharedMaterial;
    }
}
