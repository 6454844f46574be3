// Stand-in for PaperPlaneTools' rate box, an app-store rating prompt: Show prints that the prompt was
// shown; nobody ever rates.
namespace PaperPlaneTools
{
	public class RateBox
	{
		static readonly RateBox instance = new RateBox();

		public static RateBox Instance { get { return instance; } }

		public void Show() { UnityEngine.Debug.Log("RateBox: prompt shown"); }
	}

	public class RateBoxPrefabScript : UnityEngine.MonoBehaviour
	{
		public string title;
		public string message;
		public string rateButton;
		public string postponeButton;
		public string rejectButton;
	}
}
