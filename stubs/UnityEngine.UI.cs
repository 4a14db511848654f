// Stand-in for the engine's UI and events (UnityEngine.UI, UnityEngine.Events): what the plug-in
// reads and writes of them.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text;
        public Font font;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
    }
}
