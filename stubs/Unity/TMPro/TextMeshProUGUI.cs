// Stand-in for TMPro.TextMeshProUGUI: a TMP_Text on a canvas.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
