// Stand-in for TextMesh Pro's TextMeshPro component (TMPro), written from this project's callers.
using UnityEngine;

namespace TMPro
{
    /// <summary>A 3D text; keeps its text (rich-text tags such as &lt;sprite=1&gt; are kept as written).</summary>
    public class TextMeshPro : MonoBehaviour
    {
        public string text = string.Empty;
    }
}
