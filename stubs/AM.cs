// Stand-in for the ads plugin (no ad service here): an interstitial is only logged, no ad is shown.
using UnityEngine;

public class AM : MonoBehaviour
{
	public static AM cs;

	void Awake()
	{
		cs = this;
	}

	public void ShowInterstitial()
	{
		Debug.Log("AM interstitial: no ad is shown");
	}
}
