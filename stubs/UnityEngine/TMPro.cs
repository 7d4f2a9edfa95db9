// A stand-in for the engine's text package: a text that knows its length, and a dropdown.
using System.Collections.Generic;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = "";
        public int maxVisibleCharacters { get; set; } = 99999;
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void ForceMeshUpdate()
        {
            // No rich-text tags here: every character of the text is a visible one.
            textInfo.characterCount = text.Length;
            textInfo.characterInfo = new TMP_CharacterInfo[text.Length];
            for (int i = 0; i < text.Length; i++) textInfo.characterInfo[i].character = text[i];
        }
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo;
    }

    public struct TMP_CharacterInfo
    {
        public char character;
    }

    public class TMP_Dropdown : UnityEngine.Component
    {
        // -1 while a dropdown with a placeholder has no choice.
        public int value;
        public List<string> options { get; } = new List<string>();
    }
}
