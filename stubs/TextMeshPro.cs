// Stand-in for TextMesh Pro, Unity's text-rendering package: a component that keeps the values set on it.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TextMeshPro : Component
    {
        public TextAlignmentOptions alignment;
        public float fontSize;
        public string text;
        public Color color;
    }
}
