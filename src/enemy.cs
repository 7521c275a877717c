using UnityEngine;

/// <summary>
/// A foe on the board. It walks from tile centre to tile centre over tiles whose field is 0 or below,
/// keeps its way where it can and turns at random where it can't, and keeps out of marked blast lines
/// (GetBombMask) unless it stands in one already, when it leaves. With bombTotal above 0 it drops a
/// bomb every bombDelay seconds at a tile centre, the way the player does.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class enemy : MonoBehaviour {

	public int dead;
	public int tileX;
	public int tileY;
	public int ScoreValue = 50;
	public int bombTotal;
	public int bombCount;
	public int bombRange = 1;

	private float speed = 100;
	private float bombDelay = 3;
	private int heading;
	private int dstTileX;
	private int dstTileY;
	private bool setToPlayer;
	private float bombPlacingTime;
	private float deadTime;
	private bool fallingDeath;
	private Vector3 initScale;
	private int blastFrames;

	// Heading codes as the player's: 1 up (y-1), 2 right (x+1), 3 down (y+1), 4 left (x-1).
	private static readonly int[] stepX = {0, 0, 1, 0, -1};
	private static readonly int[] stepY = {0, -1, 0, 1, 0};

	void Start () {
		bombCount = bombTotal;
		initScale = transform.localScale;
	}

	void Update () {
		GameObject playerObj = GameObject.Find("thePlayer");
		if (playerObj == null) {
			return;
		}
		player pl = playerObj.GetComponent<player>();

		if (dead == 1) {
			deadTime += Time.deltaTime;
			blastFrames--;
			if (fallingDeath) {
				// Shrinks as the player's fall does: 120/128 of its size a second, the last half twice as fast.
				float scale = 1 - deadTime * 120 / 128;
				if (scale < 0) scale = 0;
				if (scale < 0.5f) scale /= 2;
				transform.localScale = new Vector3(initScale.x * scale, initScale.y * scale, initScale.z);
			}
			if (deadTime >= 1.5f) {
				// Out of sight from then on; it leaves the scene once each bomb it dropped has gone off
				// and that blast, which names it as its creator, has spread.
				renderer.enabled = false;
				if (bombCount == bombTotal && blastFrames < 0) {
					Destroy(gameObject);
				}
			}
			return;
		}

		if (!setToPlayer) {
			tileX = - (int)Mathf.Round((transform.position.x - pl.borderX)/pl.tileSize);
			tileY = - (int)Mathf.Round((transform.position.y - pl.borderY)/pl.tileSize);
			dstTileX = tileX;
			dstTileY = tileY;
			setToPlayer = true;
		}

		bombPlacingTime += Time.deltaTime;

		Vector3 pos = transform.position;
		float dstX = -dstTileX * pl.tileSize + pl.borderX;
		float dstY = -dstTileY * pl.tileSize + pl.borderY;
		float step = speed * Time.deltaTime;

		if (Mathf.Abs(dstX - pos.x) + Mathf.Abs(dstY - pos.y) <= step) {
			// At the centre of the target tile: drop a bomb if one is due, then pick the next tile.
			pos.x = dstX;
			pos.y = dstY;
			tileX = dstTileX;
			tileY = dstTileY;
			bool inBlast = pl.GetBombMask(tileX, tileY) > 0;
			if (bombCount > 0 && !inBlast && bombPlacingTime >= bombDelay && pl.GetField(tileX, tileY) == 0) {
				DropBomb(pl);
				inBlast = true;
			}
			heading = NextHeading(pl, inBlast);
			dstTileX = tileX + stepX[heading];
			dstTileY = tileY + stepY[heading];
		} else {
			// The way was closed meanwhile (a bomb was dropped there): back to the tile it came from.
			if (pl.GetField(dstTileX, dstTileY) > 0) {
				heading = (heading + 1) % 4 + 1;
				dstTileX += stepX[heading];
				dstTileY += stepY[heading];
			}
			// World x and y fall as the tile index rises.
			pos.x -= stepX[heading] * step;
			pos.y -= stepY[heading] * step;
		}
		transform.position = pos;
		tileX = - (int)Mathf.Round((pos.x - pl.borderX)/pl.tileSize);
		tileY = - (int)Mathf.Round((pos.y - pl.borderY)/pl.tileSize);
	}

	/// <summary>
	/// Keeps the heading while that way is open, else picks an open way at random, 0 when there is
	/// none. Inside a blast line, ways out of all lines come first, then any open way.
	/// </summary>
	int NextHeading(player pl, bool inBlast) {
		int[] ways = new int[4];
		int count = 0;
		for (int pass = 0; pass < 2 && count == 0; pass++) {
			for (int h = 1; h <= 4; h++) {
				int x = tileX + stepX[h];
				int y = tileY + stepY[h];
				if (pl.GetField(x, y) <= 0 && (pl.GetBombMask(x, y) <= 0 || (pass == 1 && inBlast))) {
					ways[count++] = h;
				}
			}
		}
		if (count == 0) {
			return 0;
		}
		for (int i = 0; i < count; i++) {
			if (ways[i] == heading) {
				return heading;
			}
		}
		return ways[Random.Range(0, count)];
	}

	void DropBomb(player pl) {
		pl.SetField(tileX, tileY, 1);

		Vector3 vec;
		vec.x = -tileX * pl.tileSize + pl.borderX;
		vec.y = -tileY * pl.tileSize + pl.borderY;
		vec.z = 50f;
		GameObject bmb = Instantiate(pl.Bomb, vec, transform.rotation) as GameObject;
		bomb s = bmb.GetComponent<bomb>();
		s.Init(tileX, tileY, 4, bombRange, gameObject);
		if (player.SETTING_Sound_On) {
			audio.Play();
		}
		bombCount--;
		pl.bombsGlobal++;
		bombPlacingTime = 0;
	}

	public void ReleaseBomb() {
		bombCount++;
		// The blast spreads a tile a frame, bombRange tiles from the bomb's own.
		blastFrames = bombRange + 1;
	}

	public void Die(bool falling) {
		if (dead == 0) {
			dead = 1;
			fallingDeath = falling;
			deadTime = 0;
		}
	}
}
