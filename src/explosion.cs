using UnityEngine;

/// <summary>
/// One blast sprite. Init keeps the tile, direction, range and creator; the first Update hands them
/// to player.Exploded, as the bomb that spawned it still stands on its tile until that frame ends. A
/// range below 0 only shows. The sprite removes itself after lifeTime seconds.
/// </summary>
public class explosion : MonoBehaviour {

	public int tileX;
	public int tileY;
	public int direction;
	public int range;
	public GameObject Creator;
	public float lifeTime = 0.5f;
	private bool exploded;

	public void Init(int x, int y, int dir, int rng, GameObject creator) {
		tileX = x;
		tileY = y;
		direction = dir;
		range = rng;
		Creator = creator;
	}

	void Update () {
		if (!exploded) {
			exploded = true;
			if (range >= 0) {
				GameObject player = GameObject.Find("thePlayer");
				global::player pl = player.GetComponent<global::player>();
				pl.Exploded(tileX, tileY, direction, range, Creator);
			}
		}

		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0) {
			Destroy(gameObject);
		}
	}
}
