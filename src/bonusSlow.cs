/*
 * Pickup that writes -7 into its tile of the player's field once thePlayer exists. It expires at
 * 12 s, when the tile is reset to 0 and the object destroyed; blinking starts at 10.8 s, so it
 * lasts only 1.2 s.
 */
using UnityEngine;

public class bonusSlow : MonoBehaviour {
	
	public int tileX;
	public int tileY;
	private bool setToPlayer;
	public float timeout;
	private float blink;
	
	void Update () {
		if (!setToPlayer) {
			GameObject player = GameObject.Find("thePlayer");
			
			if (player != null) {
				global::player pl = player.GetComponent<global::player>();
				// Same world-to-tile mapping as the block and coin scripts.
				tileX = - (int)Mathf.Round((transform.position.x - pl.borderX)/pl.tileSize);
				tileY = - (int)Mathf.Round((transform.position.y - pl.borderY)/pl.tileSize);
				pl.SetField(tileX,tileY,-7);
				setToPlayer = true;
			}
		} else {
			timeout +=Time.deltaTime;
			
			if (timeout >= 12f) {
				GameObject player = GameObject.Find("thePlayer");
				global::player pl = player.GetComponent<global::player>();
				pl.SetField(tileX,tileY,0);
				Destroy(gameObject);
			} else if (timeout >= 10.8f) {
				blink+= Time.deltaTime;
				
				// Each blink shows the pickup 0.2 s and hides it 0.1 s.
				if (renderer.enabled && blink >= 0.2f) {
					blink = 0;
					renderer.enabled = false;
				} else if (!renderer.enabled && blink >= 0.1f) {
					blink = 0;
					renderer.enabled = true;
				}
			}
		}
	}
}
