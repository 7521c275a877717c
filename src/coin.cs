/*
 * Marks its tile as -1 in the player's field once, on the first frame a thePlayer object is found,
 * and does nothing after that.
 */
using UnityEngine;

public class coin : MonoBehaviour {
		
	public int tileX;
	public int tileY;
	private bool setToPlayer;

	void Update () {
		if (!setToPlayer) {
			GameObject player = GameObject.Find("thePlayer");
			
			if (player != null) {
				global::player pl = player.GetComponent<global::player>();
				// Tile indices come from the negated, rounded offset from the board border.
				tileX = - (int)Mathf.Round((transform.position.x - pl.borderX)/ pl.tileSize);
				tileY = - (int)Mathf.Round((transform.position.y - pl.borderY)/ pl.tileSize);
				pl.SetField(tileX,tileY,-1);
				setToPlayer = true;
			}
		}
	}
}
