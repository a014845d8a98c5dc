// Stand-in for TextMeshPro's UI text (TMPro): it keeps its text; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour { public string text = ""; }
}
