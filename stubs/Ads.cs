// Stand-ins for the ad SDKs the scripts name. No ad network is reached here: AdmofiUIManager
// shows no ad, and Google Mobile Ads' AdSize and AdRequest stay empty, as nothing calls them.
using UnityEngine;

/// <summary>
/// The Admofi SDK's ad manager: ShowAdd logs the ask and counts it.
/// </summary>
public class AdmofiUIManager : MonoBehaviour
{
	public int asks;

	public void ShowAdd()
	{
		asks++;
		Debug.Log("AdmofiUIManager: ad asked for (" + asks + "), none shown");
	}
}

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}

	public class AdRequest
	{
	}
}
