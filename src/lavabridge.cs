/*
 * Registers a bridge tile in the player's grid by writing -9 at its tile after a 0.5 s delay. Once
 * Destroy() is called, it runs a timed crumble: sprite frames from a 4x4 sheet, then a reported
 * explosion that sets the field to 3. The renderer is hidden at 1.05 s and the object is removed
 * at 1.5 s.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class lavabridge : MonoBehaviour {
	/// <summary>
	/// A negative value means the tile is not crumbling; Destroy() sets it to 0 and Update then
	/// counts it up in seconds.
	/// </summary>
	public float destroyTime = -1.0f;
	float initTime = 0.5f;
	bool setToPlayer = false;
	int destroyed = 0;

	public int tileX, tileY;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		initTime -= Time.deltaTime;
	
		if (!setToPlayer)
		{
			if (initTime > 0) return;

			GameObject s = GameObject.Find ("thePlayer");
			if (s != null)
			{			
				player p = s.GetComponent<player>();
				// The offset from the border is divided by the tile size and negated, so x =
				// borderX - 3*tileSize gives tileX 3.
				tileX = -(int)Mathf.Round((transform.position.x - p.borderX) / p.tileSize);
				tileY = -(int)Mathf.Round((transform.position.y - p.borderY) / p.tileSize);

				p.SetField(tileX, tileY, -9);
				setToPlayer = true;
			}
		}
		else
		{
			if (destroyTime >= 0)
			{
				destroyTime += Time.deltaTime;
				if (destroyTime >= 1.05f) {
					Animate(7);
					if (renderer.enabled) renderer.enabled = false;
					if (destroyTime >= 1.5f)
					{
						Destroy(gameObject);
					}
				}
				else if (destroyTime >= 1.0f) {
					Animate(7);
				}
				else if (destroyTime >= 0.9f && destroyed == 1) {
					destroyed = 2;
					Animate (6);
					GameObject s = GameObject.Find ("thePlayer");
					player p = s.GetComponent<player>();
					p.Exploded(tileX, tileY, 0, 0, null);
					p.SetField(tileX, tileY, 3);
				}
				else if (destroyTime >= 0.9f) {
					Animate (6);
				}
				else if (destroyTime >= 0.8f) {
					Animate (5);
				}
				else if (destroyTime >= 0.7f) {
					Animate (4);
				}
				else if (destroyTime >= 0.6f) {
					Animate (3);
				}
				else if (destroyTime >= 0.5f) {
					Animate (2);
				}
				else if (destroyTime >= 0.4f) {
					Animate(1);
				}
				else if (destroyTime >= 0.3f) {
					Animate(0);
				}
	  
			}
		}
	}

	public void Destroy()
	{
	  // Timing only advances after the tile has registered with the player, because Update's
	  // crumble branch runs only then.
	  destroyed = 1;
      destroyTime = 0.0f;
      if (player.SETTING_Sound_On)
      {
        audio.pitch = Random.Range(0.9f, 1.1f);
        audio.Play(11000);
      }
	}

	void Animate(int index)
	{
		float tileSizeXa = 1.0f / 4;
		float tileSizeYa = 1.0f / 4;
		Vector2 tileSizea = new Vector2 (tileSizeXa, tileSizeYa);

		int numCols = 4; // The number of columns in the texture
		int uIndex = index % numCols;
		int vIndex = (int)index / numCols;

		float offsetX = uIndex * tileSizea.x;
		// Rows count down from the top of the texture, so index 6 gives column 2, row 1 and offset
		// (0.5, 0.5).
		float offsetY = 1.0f - tileSizea.y - vIndex * tileSizea.y;
		
		Vector2 texOffseta = new Vector2(offsetX, offsetY);

		renderer.material.SetTextureOffset("_MainTex", texOffseta);
		renderer.material.SetTextureScale("_MainTex", tileSizea);
	}
}
