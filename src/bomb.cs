/*
 * Bomb on the grid. Init marks every tile its blast reaches in the player's bomb mask. Update
 * counts the fuse down; on expiry it removes the bomb, reports it through DestroyBomb, and spawns
 * an explosion with the same range and creator.
 */
using UnityEngine;
using System.Collections;

public class bomb : MonoBehaviour {

	private float timeout;
	private int range;
	public int fieldx;
	public int fieldy;
	public GameObject Explosion;
	public GameObject Creator;

	public void Init(int x, int y, float tout, int rng, GameObject creator) {
		fieldx = x;
		fieldy = y;
		timeout = tout;
		range = rng;
		Creator = creator;

		GameObject player = GameObject.Find("thePlayer");
		global::player pl = player.GetComponent<global::player>();

		pl.AddBombMask(x,y);

		// Each of the four directional scans covers up to rng tiles. A value above 3 stops the
		// scan without marking; 1 or 2 is marked and then stops it. Example: rng 3 over values 0
		// then 2 marks two tiles.
		for(int i=1;i<=rng;i++) {
			int field = pl.GetField(x,y-i);
			if (field <= 3) {
				pl.AddBombMask(x,y-i);
				if (field == 1 || field == 2) {
					break;
				}
			} else {
				break;
			}
		}

		for(int i=1;i<=rng;i++) {
			int field = pl.GetField(x+i,y);
			if (field <= 3) {
				pl.AddBombMask(x+i,y);
				if (field == 1 || field == 2) {
					break;
				}
			} else {
				break;
			}
		}

		for(int i=1;i<=rng;i++) {
			int field = pl.GetField(x,y+i);
			if (field <= 3) {
				pl.AddBombMask(x,y+i);
				if (field == 1 || field == 2) {
					break;
				}
			} else {
				break;
			}
		}

		for(int i=1;i<=rng;i++) {
			int field = pl.GetField(x-i,y);
			if (field <= 3) {
				pl.AddBombMask(x-i,y);
				if (field == 1 || field == 2) {
					break;
				}
			} else {
				break;
			}
		}
	}

	public void HitBomb() {
		// Zeroing the fuse makes the next Update detonate the bomb.
		timeout = 0f;
	}

	void Start() {
		// The renderer is switched on only after a short delay.
		StartCoroutine(WaitAndEnable(0.01f));

	}
	
	System.Collections.IEnumerator WaitAndEnable(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		renderer.enabled = true;
	}

	void Update () {
		timeout -= Time.deltaTime;

		if (timeout <= 0) {
			GameObject player = GameObject.Find("thePlayer");
			global::player pl = player.GetComponent<global::player>();

			// While victory is 1 the bomb neither explodes nor is removed.
			if (pl.victory == 1) {
				return;
			}

			Destroy(gameObject);

			pl.DestroyBomb(fieldx,fieldy, Creator);
			
			Vector3 pos = transform.position;
			pos.z = 150;
			GameObject ex = Instantiate(Explosion, pos, transform.rotation) as GameObject;
			explosion exp = ex.GetComponent<explosion>();
			exp.Init(fieldx, fieldy, 0, range, Creator);
		}
	}
}
