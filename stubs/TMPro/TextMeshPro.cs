// Stand-in for TextMesh Pro, written for this project: TMP_Text (a UI Graphic, as in Unity) holds
// the shown text, its colour and alpha, and font size; TextMeshPro (world text) and
// TextMeshProUGUI (canvas text) are its two kinds. With UnityEngine.StandIn.EchoTexts on, each new
// text is printed as "[object name] text" (the console is the screen).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        private string shown = "";


        public virtual string text
        {
            get { return shown; }
            set
            {
                value = value ?? "";
                if (value == shown) return;
                shown = value;
                if (StandIn.EchoTexts) Console.WriteLine("[" + (gameObject ? gameObject.name : GetType().Name) + "] " + value);
            }
        }

        public void SetText(string sourceText) { text = sourceText; }

        /// <summary>The colour's alpha.</summary>
        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
