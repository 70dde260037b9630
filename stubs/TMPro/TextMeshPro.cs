// Stand-in for TextMesh Pro's world-space text component (TMPro.TextMeshPro): keeps its text; draws nothing.
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; } = "";

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        /// <summary>The text as shown: without its rich-text tags (e.g. "<b>3</b>" gives "3").</summary>
        public string GetParsedText()
        {
            return text == null ? "" : Regex.Replace(text, "<[^>]*>", "");
        }
    }
}
