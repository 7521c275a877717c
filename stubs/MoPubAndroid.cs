// Stand-in for the ad plug-in, not the plug-in: it shows no ad and prints one line for each call.
using UnityEngine;

public static class MoPubAndroid {

	public static void requestInterstitalAd(string adUnitId) {
		Debug.Log("MoPubAndroid: interstitial ad requested for " + adUnitId);
	}

	public static void showInterstitalAd() {
		Debug.Log("MoPubAndroid: no ad shown");
	}
}
