/*
 * Breakable grid block. Once thePlayer exists, it registers itself in the player's field as value
 * 2. When Destroy starts its timer, it steps through texture frames, may spawn a self-explosion,
 * clears its tile through DestroyBlock, may spawn secret stairs, and finally removes its
 * GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class block : MonoBehaviour {
		
	public bool destroyed;
	/// <summary>
	/// Negative means not being destroyed; Destroy sets it to 0, which starts the timeline in
	/// Update.
	/// </summary>
	public float destroyTime = -1;
	

	public int tileX;
	public int tileY;
	private Vector2 initOffset;
	public int selfExplosion;
	private bool selfExploded;
	public GameObject Explosion;
	public GameObject Creator;
	public GameObject Stairs;
	public bool SecretStairs;
	public float SecretOffsetX;
	public float SecretOffsetY;
	public float SecretRotation;
	public string SecretLevelName = string.Empty;

	private bool setToPlayer;

	void Start () {
		initOffset = renderer.material.GetTextureOffset ("_MainTex"); 
	}
	
	void Update () {
		if (!setToPlayer) {
			GameObject player = GameObject.Find("thePlayer");
			
			if (player != null) {
				global::player pl = player.GetComponent<global::player>();
				// World to tile: with borderX 0, tileSize 1 and x -3, tileX is 3; tiles grow
				// toward negative world coordinates.
				tileX = - (int)Mathf.Round((transform.position.x - pl.borderX)/pl.tileSize);
				tileY = - (int)Mathf.Round((transform.position.y - pl.borderY)/pl.tileSize);
				pl.SetField(tileX,tileY,2);
				setToPlayer = true;
			}
		}
		
		if (destroyTime >= 0) {
			destroyTime+= Time.deltaTime;
			
			// At 0.35 s the block hides and hands its tile to the player, passing false when
			// secret stairs replace it. The object lingers until 2 s.
			if (destroyTime >= 0.35f) {
				if (renderer.enabled) {
					renderer.enabled = false;
					GameObject player = GameObject.Find("thePlayer");
					global::player pl = player.GetComponent<global::player>();
					pl.DestroyBlock(tileX, tileY,!SecretStairs);
					
					if (SecretStairs) {
						Vector3 pos = transform.position;
						pos.z = 5;
						GameObject stairs = Instantiate(Stairs, pos, transform.rotation) as GameObject;
						secretStairs st = stairs.GetComponent<secretStairs>();
						st.Init(SecretOffsetX,SecretOffsetY,SecretRotation,SecretLevelName);
					}
				} else if (destroyTime >= 2) {
					Destroy(gameObject);
				}
			} else if (destroyTime >= 0.3f) {
				Animate(3);
			} else if (destroyTime >= 0.25f) {
				Animate(2);
			} else if (destroyTime >= 0.1f && selfExplosion > 0 && !selfExploded) {
				selfExploded = true;
				if (selfExplosion > 0) {
					Vector3 pos = transform.position;
					pos.z = 150;
					GameObject ex = Instantiate(Explosion, pos, transform.rotation) as GameObject;
					explosion exp = ex.GetComponent<explosion>();
					exp.Init(tileX, tileY, 0, selfExplosion, gameObject);
				}
			}
		}
	}

	public void Destroy () {
		destroyed = true;
		destroyTime = 0;
		
		Animate(1);
		
		if (player.SETTING_Sound_On ) {
			audio.pitch = Random.Range (1.0f,2.0f);
			// Random pitch and a random start delay, given in samples, make repeated break sounds
			// differ.
			audio.Play((ulong)Random.Range (1000, 11000));
		}
	}
	
	public void Animate(int index) {
		float xs = 0.25f;
		float ys = 0.25f;
		
		Vector2 size = new Vector2( xs, ys );		
		
		// Frames are quarter-size cells in a row of four; index 3 gives x offset 0.75, while y
		// keeps the offset read in Start.
		int u = index % 4;
		float xo = (u * size.x);
		float yo = initOffset.y;
		
		Vector2 offset = new Vector2(xo,yo);
		
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale  ("_MainTex", size);
	}
}
