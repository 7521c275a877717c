/*
 * Stair tile that registers its grid cell with the player once, writing value 3 into the player's
 * field.
 */
using UnityEngine;

public class secretStairs : MonoBehaviour {
    public float offsetX = 0.0f;
    public float offsetY = 0.0f;
    public float rotation = 0.0f;
    public int tileX = 0; // field tile positions --> used by the enemies
    public int tileY = 0; // field tile positions --> used by the enemies
    GameObject player; // player reference
    player pscript; // player reference
    public bool setToPlayer = false;
    public string LevelName ="leBel43";

    /// <summary>
    /// Sets the texture offset and the rotation of this tile, and stores the level name.
    /// </summary>
    public void Init(float offX, float offY, float rot, string lname)
    {
        offsetX = offX;
        offsetY = offY;
        rotation = rot;
        Vector2 sd = new Vector2(offsetX,offsetY);        
        renderer.material.SetTextureOffset("_MainTex", sd);
        transform.Rotate(0, 0, rotation);
        LevelName = lname;
    }
    // Update is called once per frame
    void Update()
    {
        // Polled every frame until an object named "thePlayer" exists; setToPlayer then stops any
        // repeat registration.
        if (setToPlayer== false)
        {
            player = GameObject.Find("thePlayer");
            if (player != null)
            {
                pscript = (player)player.GetComponent<player>();
                // Distance from the border in tiles, rounded and negated; e.g. x minus borderX of
                // -2.4 tile sizes gives tileX 2.
                tileX = -(int)(Mathf.Round((transform.position.x - pscript.borderX) / pscript.tileSize));
                tileY = -(int)(Mathf.Round((transform.position.y - pscript.borderY) / pscript.tileSize));
                pscript.SetField(tileX, tileY,3);
                setToPlayer = true;
            }
        }
        
    }
        
}
