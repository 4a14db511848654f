// Stand-in for TextMeshPro (TMPro): texts with a font asset.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
    }

    public abstract class TMP_Text : MonoBehaviour
    {
        public string text;
        public TMP_FontAsset font;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
