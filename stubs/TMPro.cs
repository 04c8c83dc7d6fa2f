// Stand-in for TextMesh Pro (TMPro), which no registry serves: text components that keep their text.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
