// Stand-in for the analytics plug-in, not the plug-in: it sends nothing and prints each screen that
// is logged.
using System.Linq;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {

	/// <summary>The GoogleAnalytics in the scene, or null.</summary>
	public static GoogleAnalytics instance {
		get { return Engine.Scene.Select(g => g.GetComponent<GoogleAnalytics>()).FirstOrDefault(a => a != null); }
	}

	public void LogScreen(string title) {
		Debug.Log("GoogleAnalytics: screen " + title);
	}
}
