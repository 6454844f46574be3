using UnityEngine;
using PaperPlaneTools;

public class ShowRateusScript : MonoBehaviour
{
	private const float WAIT_TIME = 1f;
	private static float time = 0;
	// Use this for initialization
	void Start()
	{
		time = Time.time + WAIT_TIME;
		RateBoxPrefabScript rateBoxRef = gameObject.GetComponent<RateBoxPrefabScript>();
		if (rateBoxRef != null)
		{
			rateBoxRef.title = TextUtils.Instance.getText(DalsadexUtils.NAME_IS_HELP_US);
			rateBoxRef.message = TextUtils.Instance.getText("help_rateus");
			rateBoxRef.rateButton = TextUtils.Instance.getText("ratebox_rate");
			rateBoxRef.postponeButton = TextUtils.Instance.getText("ratebox_later");
			rateBoxRef.rejectButton = TextUtils.Instance.getText("ratebox_reject");
		}
	}

	// Update is called once per frame
	void Update()
	{

		if (time < Time.time)
		{
			RateBox.Instance.Show();
			time = Time.time + WAIT_TIME;
		}
	}
}
