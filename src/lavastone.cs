/*
 * Once the player object exists, converts this lava stone's position to a grid tile, writes field
 * value 3 over the cells its tag covers, and then stops.
 */
using UnityEngine;

public class lavastone : MonoBehaviour {
	bool setToPlayer = false;
	public int tileX, tileY;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if (!setToPlayer)
		{
            GameObject s = GameObject.Find("thePlayer");
            if (s != null)
            {
              player p = s.GetComponent<player>();
              tileX = -(int)Mathf.Round((transform.position.x - p.borderX) / p.tileSize);
              tileY = -(int)Mathf.Round((transform.position.y - p.borderY) / p.tileSize);
              
              // A 3x3 stone is centred on its tile, filling its eight neighbours as well as
              // itself.
              if (transform.tag == "lava3x3") {
                p.SetField(tileX - 1, tileY - 1, 3);
                p.SetField(tileX, tileY - 1, 3);
                p.SetField(tileX + 1, tileY - 1, 3);
                
                p.SetField(tileX - 1, tileY, 3);
                p.SetField(tileX, tileY, 3);
                p.SetField(tileX + 1, tileY, 3);
                
                p.SetField(tileX - 1, tileY + 1, 3);
                p.SetField(tileX, tileY + 1, 3);
                p.SetField(tileX + 1, tileY + 1, 3);
              }
              else if (transform.tag == "lava2x1") {
                p.SetField(tileX - 1, tileY, 3);
                p.SetField(tileX, tileY, 3);
              }
              else if (transform.tag == "lava1x2") {
                p.SetField(tileX, tileY, 3);
                p.SetField(tileX, tileY + 1, 3);
              }
              
              // This is set only after the player is found, so registration retries every frame
              // until then and never repeats.
              setToPlayer = true;
            }
		}
	}
}
