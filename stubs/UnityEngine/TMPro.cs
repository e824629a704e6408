// Stand-in for the Unity engine (TextMeshPro package): not the project's code.
namespace TMPro;

public class TextMeshProUGUI : UnityEngine.UI.Graphic
{
    public string text { get; set; } = "";
}
