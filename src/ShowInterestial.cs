using UnityEngine;
using System;

public class ShowInterestial : MonoBehaviour
{
	private static bool firstTime = true;
	private static DateTime lastTime;

	static ShowInterestial()
	{
		lastTime = System.DateTime.Now.Subtract(System.DateTime.Now.AddMinutes(5).Subtract(System.DateTime.Now));
	}

	// Use this for initialization
	void Start()
	{
		if (!firstTime)
		{
			if (System.DateTime.Now.Subtract(lastTime).TotalMinutes >= 10)
			{
				lastTime = System.DateTime.Now;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (firstTime)
		{
			firstTime = false;
		}
	}
}
