// Stands in for the Unity engine's text components: they hold their text; nothing is drawn.
namespace UnityEngine.UI
{
    public class InputField : Component
    {
        public string text { get; set; } = "";
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text { get; set; } = "";
    }
}
