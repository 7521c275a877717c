using UnityEngine;

public class wall : MonoBehaviour {
    public int tileX = 0; // field tile positions --> used by the enemies
    public int tileY = 0; // field tile positions --> used by the enemies
    bool setToPlayer = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Retried each frame until the player exists, then registers once.
        if (setToPlayer == false)
        {
            GameObject playerObj= GameObject.Find("thePlayer");
            if (playerObj != null)
            {
                player pscript = (player)playerObj.GetComponent<player>();
                tileX = -(int)(Mathf.Round((transform.position.x - pscript.borderX) / pscript.tileSize));
                tileY = -(int)(Mathf.Round((transform.position.y - pscript.borderY) / pscript.tileSize));
                // Marks this tile with code 9 on the player's field.
                pscript.SetField(tileX, tileY,9);
                setToPlayer=true;
            }
        }
	}
    
}
