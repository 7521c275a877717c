/*
 * Measures frame rate with a coroutine that runs forever and samples the frame count every
 * frequency seconds. It writes the result to the required GUIText, and OnGUI also draws it as a
 * label while the static player.SETTING_FPS is set.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour {

	public float frequency = 0.5f;
	public int FramesPerSec { get; protected set; }
	
	private void Start () {
		StartCoroutine(FPS());
	}

	private void OnGUI() {
		if (player.SETTING_FPS) {
			GUI.Label (new Rect (10,Screen.height/2,150,20), "FPS: " + FramesPerSec.ToString());
		}
	}
	
	private IEnumerator FPS() {

		for(;;) {
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			
			yield return new WaitForSeconds(frequency);
			
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			
			// Example: 30 frames over 0.5 s gives 60.
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);

			guiText.text = FramesPerSec.ToString() + " fps";
		}
	}
}
