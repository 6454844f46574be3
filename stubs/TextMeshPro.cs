// Stand-in for TextMesh Pro (TMPro) and RTLTMPro: a text component that keeps its text; nothing is drawn.
namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.MonoBehaviour
	{
		public string text = string.Empty;
	}
}

namespace RTLTMPro
{
	/// <summary>Only the namespace is used.</summary>
	internal static class RTLTMProNamespace { }
}
