/*
 * Runs one level of a grid bomb game from the player's side. A 13×9 integer board holds the cell
 * codes that bombs, explosions, enemies and pickups read and write through GetField, SetField and
 * the public callbacks here. Each Update handles menu taps first. It then ages the bomb mask,
 * resolves enemy contact and pickups, pays out combos, and checks for victory or death. Last, it
 * turns key, touch-stick or tilt input into a move snapped to tile centres, places bombs and
 * spawns timed bonuses. Exploded resolves one blast cell and spreads the blast by spawning
 * explosion objects. OnGUI draws the HUD, fog, level banner and menus, and performs the delayed
 * scene load queued in LoadLevel; while paused, Time.timeScale is 0, so those timers run on real
 * time (GlobalTime).
 */
using UnityEngine;


/// <summary>
/// RequireComponent guarantees only one AudioSource, but Start reads indices 1 through 11 from
/// GetComponents, so the object must carry at least twelve sources.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class player : MonoBehaviour {

/// <summary>
/// Reference height that both world and GUI layout are measured in. Start sets it to 800 on screens
/// of 4:3 or narrower and to 752 otherwise, and the camera size and every GUI scale factor are
/// derived from it.
/// </summary>
static public float ORIG_SCREEN_H = 752;
/// <summary>
/// Reference layout width; the touch and GUI code in this class work with the same width written as
/// the literals 1280 and its half, 640.
/// </summary>
static public float ORIG_SCREEN_W = 1280;

// THE OUTSIDE WORLD
static public bool   ORIG_SCREEN_RATIO43 = false;

// PERSISTENT SETTINGS
static public bool	SETTING_Sound_On = true;

/// <summary>
/// With tilt control on, a touch anywhere only fires a bomb, and the tilt supplies direction when
/// no key or stick input is present.
/// </summary>
static public bool   SETTING_Use_Accelerometer = false;
/// <summary>
/// Chooses which half of the screen is the touch stick: true puts the stick on the right and the
/// fire area on the left, false swaps them.
/// </summary>
static public bool SETTING_OSC_RIGHT = true;
static public bool   SETTING_FPS = false;

/// <summary>
/// Board size in tiles. Movement clamps its destination tile to 0..12 and 0..8, which match these
/// values minus one.
/// </summary>
static public int BOARD_W = 13;
static public int BOARD_H = 9;

// INSTANCE/LEVEL SETTINGS
public bool   AllowBonusShield = false;
/// <summary>
/// Bonus kinds 4 (shield) and 5 (fog) in the spawn cycle are only placed when these flags allow
/// them; otherwise that spawn turn places nothing.
/// </summary>
public bool   AllowBonusFog    = false;
/// <summary>
/// When true, Update treats the level as always having enemies, so clearing them never triggers the
/// standard victory.
/// </summary>
public bool   AllowNoEnemies   = false;

/// <summary>
/// Speeds are in world units per second. SetPlayerSpeed clamps every change to min..max, and each
/// speed or slow pickup moves the speed by playerSpeedBonus. Example: 140 → 180 → 220 → 260, and a
/// fourth speed pickup stays at 260.
/// </summary>
public int    playerSpeedInit  = 140;
public int    playerSpeedMin   = 60;
public int    playerSpeedMax   = 260;
public int    playerSpeedBonus = 40;
/// <summary>
/// Blast reach in tiles, handed to each placed bomb; fire pickups step it through 1, 2, 3, 4, 6, 8
/// and 12.
/// </summary>
public int    bombRange        = 1;
/// <summary>
/// Bomb capacity. bombCount is reset to it in ResetLevel and is the number that can be placed right
/// now.
/// </summary>
public int    bombTotal        = 1;
/// <summary>
/// Set to 1 while the fog bonus is active, which makes OnGUI draw the fog texture centred on the
/// player.
/// </summary>
public int    playerFog        = 0;

/// <summary>
/// Seconds of delay before gameplay starts. During it Update still handles menu taps and recomputes
/// the current tile, then returns.
/// </summary>
public float  playerInit       = 0.25f;
/// <summary>
/// Bounds in seconds for the random wait between bonus spawns, drawn by SetBonusTime.
/// </summary>
public float  BonusMinTime     = 20;
public float  BonusMaxTime     = 30;

/// <summary>
/// Star thresholds. They are overwritten when victory is detected, relative to the score at that
/// moment.
/// </summary>
public int    Score1Star       = 60;
public int    Score2Stars      = 70;
public int    Score3Stars      = 80;

public string LevelName        = "Slaughter house";
/// <summary>
/// Counts down on repaint in OnGUI. The level banner is drawn while this is between 7 and 0, so it
/// first appears about 4.3 seconds in.
/// </summary>
private float LevelNameTimout = 11.3f;
public string SecretLevelName = "";
private float LevelNameAlpha  = 0;

/// <summary>
/// Number of combo payouts in this level, kill chains and block chains together. Two or more lowers
/// every star threshold by one at victory.
/// </summary>
private int scoreMultipleCount = 0;

/// <summary>
/// One flag per sound paused by MenuClick. Index 0 is the bomb source, then footsteps, coin,
/// destroyed, death, bonus and combo, so closing the menu restarts exactly those.
/// </summary>
bool[] MenuSounds = new bool[7];

// LEVEL
int playerSpeed;
/// <summary>
/// Heading codes: 0 idle, 1 decreasing tileY, 2 increasing tileX, 3 increasing tileY, 4 decreasing
/// tileX. playerHeadingOld keeps the previous frame's value, which is used to start and stop
/// footsteps.
/// </summary>
int playerHeading;
int playerHeadingOld;
int playerShield;
/// <summary>
/// Live bomb count: raised here on each placement and lowered in DestroyBomb, which stops this
/// object's bomb sound when the count reaches zero.
/// </summary>
public int bombsGlobal;

public GameObject Bomb;
public GameObject Explosion;
public GameObject Block;
public GameObject Coin;
public GameObject EnemyDead;

public GameObject BonusBomb;
public GameObject BonusFire;
public GameObject BonusSpeed;
public GameObject BonusShield;
public GameObject BonusFog;
public GameObject BonusSlow;

public GameObject Arrow1;
public GameObject Arrow2;
public GameObject Arrow3;
public GameObject ScoreUp;
public GameObject PlayerShield;

public Texture TexFog;
public Texture TexRing1;
public Texture TexRing2;

public GUISkin skinScore1;
public GUISkin skinScore2;
public GUISkin skinLevel1;
public GUISkin skinLevel2;




/// <summary>
/// Cell codes as this class uses them: 0 floor, 1 bomb, 2 a cell that DestroyBlock may turn into a
/// coin and that the victory check counts, 3 secret stairs. Any positive code blocks walking, and
/// codes above 3 block blasts. Negative codes are pickups: -1 coin, -2 extra bomb, -3 fire, -4
/// speed, -5 shield, -6 fog, -7 slow, -9 lava bridge.
/// </summary>
int[,] board = new int[BOARD_W, BOARD_H];
/// <summary>
/// Per-cell counters, raised by AddBombMask and lowered by one per elapsed second in Update; this
/// class reads them only through GetBombMask.
/// </summary>
public int[,] bombs = new int[BOARD_W, BOARD_H];
/// <summary>
/// World position of the centre of tile (0,0). Tile (x,y) sits at (-x*tileSize + borderX,
/// -y*tileSize + borderY), so world x falls as tileX rises. With tileSize 80, tile (12,8) lands at
/// (-480, -321), which centres the 1040×720 board on the origin.
/// </summary>
public int borderX = 420 + 60;
public int borderY = 260 + 59;
public int tileSize = 80;
/// <summary>
/// Current tile, recomputed from the transform every Update. dstTileX/Y is the tile the player is
/// walking toward.
/// </summary>
public int tileX;
public int tileY;
int dstTileX;
int dstTileY;

anim animScript;

/// <summary>
/// Tile centre minus player position, recomputed each moving frame. Being within centerTolerance on
/// both axes counts as centred.
/// </summary>
float centerDX;
float centerDY;
float centerTolerance = 2.0f;

/// <summary>
/// Subtracted from the transform's y before the tile lookup, so the tile is taken at a point 8
/// units below the sprite origin.
/// </summary>
int playerBorderY = 8;

int bombCount = 0;
/// <summary>
/// Seconds since the last bomb placement; a new bomb needs at least 0.2.
/// </summary>
float bombPlacingTime;
/// <summary>
/// Fuse length handed to each bomb's Init; AddBombMask marks cells for this many seconds plus one.
/// </summary>
int bombTimeout = 4;

/// <summary>
/// dead and victory are 0/1 flags. victoryStars is the number of stars shown so far on the victory
/// screen, victorySet turns true once progress is saved, and victoryStarAdd is the number of newly
/// earned stars animated onto the HUD counter.
/// </summary>
int dead = 0;
public int victory = 0;
float deadTime = 0.0f;
float victoryTime = 0.0f;
int victoryStars = 0;
bool victorySet = false;
int victoryStarAdd = 0;

/// <summary>
/// bonusTime counts down to the next bonus spawn. speedTime, shieldTime and fogTime count up from
/// their pickups.
/// </summary>
float bonusTime = 0;
float speedTime = 0;
float shieldTime = 0;
float fogTime = 0;

/// <summary>
/// Previous frame's input axes, compared each frame to find which axis changed most recently.
/// </summary>
float lastAX = 0;
float lastAY = 0;

/// <summary>
/// Direction code (1–4) of the axis whose input changed most recently, used to break diagonal ties.
/// </summary>
int lastButton = 0;

/// <summary>
/// Scene to load after a short delay. While it is non-empty, gameplay, menu taps and MenuClick are
/// all blocked. LoadLevelTime accumulates real seconds in OnGUI.
/// </summary>
string LoadLevel = "";
float LoadLevelTime = 0;

public Texture TexScore;
public Texture TexMenu;
public Texture TexMenuIngame;
public Texture TexMenuIngameConfirm;
public Texture TexMenuVictory;
public Texture TexStar;

int Score = 0;
/// <summary>
/// Counts bonus spawns; values 1 through 12 select the bonus type in a fixed cycle.
/// </summary>
int bonusCount = 0;
/// <summary>
/// Chain counters for kills and block hits caused by this player's own blasts. Each hit within 0.5
/// s of the last one extends the chain, and the timers measure the time since that last hit.
/// </summary>
int lastKills = 0;
float lastKillTime = 0;
int lastDestroys = 0;
float lastDestroyTime = 0;

/// <summary>
/// Carries the leftover fraction of a second between frames, so the bomb mask drops by exactly one
/// per elapsed second however the frames fall.
/// </summary>
private float bombMaskResetTime = 0;

AudioSource audioFootsteps;
AudioSource audioCoin;
AudioSource audioDestroyed;
AudioSource audioDeath;
AudioSource audioBonus;
AudioSource audioCombo;
AudioSource audioMenu;
AudioSource audioMenuMusic;
AudioSource audioLevel;
AudioSource audioVictory;
AudioSource audioStar;

/// <summary>
/// Set by Die. While dead, Update shrinks the sprite only when this is true.
/// </summary>
bool fallingDeath;


/// <summary>
/// Fetches the audio sources and anim script, starts the real-time clock, resets the board, then
/// sizes the camera for the screen aspect.
/// </summary>
void Start () {

// Index 0 is not taken here; the bomb sound plays through the component's audio property.
AudioSource[] sources = GetComponents<AudioSource>();
audioFootsteps = sources[1];
audioCoin      = sources[2];
audioDestroyed = sources[3];
audioDeath     = sources[4];
audioBonus     = sources[5];
audioCombo     = sources[6];
audioMenu      = sources[7];
audioMenuMusic = sources[8];
audioLevel     = sources[9];
audioVictory   = sources[10];
audioStar      = sources[11];

animScript = GetComponent<anim>();

// realtimeSinceStartup keeps advancing while Time.timeScale is 0, so OnGUI can time menus and
// scene loads from the difference of these two stamps.
GlobalTimeOld = Time.realtimeSinceStartup;
GlobalTime    = GlobalTimeOld;

Screen.sleepTimeout = SleepTimeout.NeverSleep;

// This runs after animScript and audioFootsteps are assigned because SetPlayerSpeed writes to
// both.
ResetLevel();

if (SETTING_Sound_On)
    audioLevel.Play();

// Example: 1024×768 gives 1.333, which is at most 4/3, so 800 is used; 1920×1080 gives 1.78, so
// 752 is used.
if ((float)Screen.width / (float)Screen.height <= 4f/3f)
{
    ORIG_SCREEN_H = 800;
    ORIG_SCREEN_RATIO43 = true;
}
else
{
    ORIG_SCREEN_H = 752;
    ORIG_SCREEN_RATIO43 = false;
}

// An orthographic size is half the visible height, so one world unit equals one reference unit
// vertically.
Camera.main.orthographicSize = ORIG_SCREEN_H / 2f;

Debug.Log (Screen.width.ToString());
Debug.Log (Screen.height.ToString());

Debug.Log (Camera.main.orthographicSize.ToString());

// The analytics screen event is sent only when an instance exists.
if (GoogleAnalytics.instance)
{
    GoogleAnalytics.instance.LogScreen ("Start");

}

// The interstitial is requested at level start; ReloadLevel shows it.
MoPubAndroid.requestInterstitalAd(_interstitialAdUnitId);


}

/// <summary>
/// Clears both grids to floor and zero, marks the player alive, refills bombs to bombTotal,
/// restores the initial speed and schedules the first bonus.
/// </summary>
void ResetLevel()
{
for (int my = 0; my < BOARD_H; my++)
{
	for (int mx = 0; mx < BOARD_W; mx++)
    {
    	board[mx, my] = 0;
        bombs[mx, my] = 0;
    }
}
dead = 0;
deadTime = 0;

bombCount = bombTotal;

SetPlayerSpeed(playerSpeedInit);

SetBonusTime();
}

/// <summary>
/// Clamps the speed, then derives animation rate and footstep pitch from it, so every speed change
/// goes through here.
/// </summary>
void SetPlayerSpeed(int newSpeed)
{
if (newSpeed < playerSpeedMin)
    newSpeed = playerSpeedMin;
if (newSpeed > playerSpeedMax)
    newSpeed = playerSpeedMax;
playerSpeed = newSpeed;

// The animation rate follows the speed: 140/9 = 15.6 → 16 fps, while 260/9 = 28.9 is capped at 20.
// The 6 floor is only reached below a speed of 50.
float animSpeed = Mathf.RoundToInt(playerSpeed / 9.0f);
if (animSpeed < 6) animSpeed = 6;
if (animSpeed > 20) animSpeed = 20;
animScript.fps = Mathf.RoundToInt(animSpeed);

// Footstep pitch is the speed relative to the initial speed, clamped to 0.66..2. At 260 with an
// initial 140 the pitch is 1.86; at 60 it is 0.43, which is raised to 0.66.
float audioSpeed = (float)playerSpeed / (float)playerSpeedInit;
if (audioSpeed < 0.66f) audioSpeed = 0.66f;
if (audioSpeed > 2.0f) audioSpeed = 2.0f;
audioFootsteps.pitch = audioSpeed;
}

/// <summary>
/// Clears the cell only if it still holds a bomb code (1), so a value written there meanwhile
/// survives. ReleaseBomb is sent to the placer, which for the player returns one bomb to bombCount.
/// </summary>
public void DestroyBomb(int x, int y, GameObject creator)
{
if (board[x, y] == 1) board[x, y] = 0;

bombsGlobal--;
if (bombsGlobal <= 0)
    audio.Stop();

if (creator != null)
    creator.SendMessage("ReleaseBomb");
}

/// <summary>
/// Receiver of the SendMessage from DestroyBomb when this object placed the bomb; it undoes the
/// decrement made at placement.
/// </summary>
public void ReleaseBomb()
{
bombCount++;
}

/// <summary>
/// Only floor (0) or code-2 cells become coin cells (-1). The coin object is spawned at z 50 when
/// generateCoin is set.
/// </summary>
public void DestroyBlock(int x, int y, bool generateCoin)
{
if (board[x, y] == 0 || board[x, y] == 2)
{
    board[x, y] = -1;
    if (generateCoin)
    {
        Vector3 obj;
        obj.x = -x * tileSize + borderX;
        obj.y = -y * tileSize + borderY;
        obj.z = 50.0f;
        Instantiate(Coin, obj, transform.rotation);
    }
}
}

/// <summary>
/// Resolves one blast cell. It clears pickup codes, hits the player and enemies, triggers bombs,
/// destroys blocks, coins and bonuses on the cell, and then, unless a bomb or block stopped it and
/// range remains, spawns explosions into the next cell. direction 0 spreads to all four neighbours;
/// 1–4 continue in one direction using the heading codes.
/// </summary>
public void Exploded(int x, int y, int direction, int range, GameObject creator)
{
GameObject objExp;
int exRange;
bool theEnd = false;

// Any pickup code from -8 to -1 reverts to floor; the tag loops below remove the matching objects.
if (board[x, y] >= -8 && board[x, y] <= -1)
    board[x, y] = 0;


Vector3 vecExpPosition;

vecExpPosition.x = -x * tileSize + borderX;
vecExpPosition.y = -y * tileSize + borderY;
vecExpPosition.z = 0;

// A cheap tile-distance prefilter runs before the radius test. The player is hit when on the same
// tile or within 0.7 tile (56 units at tileSize 80). A blast with no creator passes true, which
// selects the shrinking death.
if (Mathf.Abs(x - tileX) <= 2 && Mathf.Abs(y - tileY) <= 2)
    if ((x == tileX && y == tileY) || InRange(vecExpPosition, transform.position, tileSize * 0.7f))
        Die(creator == null);

// A bomb on this cell is detonated through HitBomb and ends the blast's spread here.
GameObject[] objs = GameObject.FindGameObjectsWithTag("Bomb");
foreach (var obj in objs)
{
    bomb script = obj.GetComponent<bomb>();
    if (script.fieldx == x && script.fieldy == y)
    {
        theEnd = true;
        script.HitBomb();
    }
}

objs = GameObject.FindGameObjectsWithTag("Destruct");
foreach (var obj in objs)
{
    block script = obj.GetComponent<block>();
    // Blocks that are not yet destroyed stop the blast. When this player's blast hits one, the
    // block chain grows: the first hit starts the count at 1, and each further hit within 0.5 s
    // adds one and restarts the window.
    if ((!script.destroyed) && (script.tileX == x) && (script.tileY == y))
    {
        theEnd = true;
        script.Destroy();
        if (creator == gameObject)
        {
            if (lastDestroys == 0)
            {
                lastDestroys = 1;
                lastDestroyTime = 0;
            }
            else
                if (lastDestroyTime < 0.5f)
                {
                    lastDestroys++;
                    lastDestroyTime = 0;
                }
        }
    }
}

objs = GameObject.FindGameObjectsWithTag("Enemy");
foreach (var obj in objs)
{
    enemy script = obj.GetComponent<enemy>();
    // Enemy hits use the same two-tile prefilter and radius test as the player, measured from the
    // blast tile.
    if (script.dead == 0 && Mathf.Abs(x - script.tileX) <= 2 && Mathf.Abs(y - script.tileY) <= 2)
       if ((x == script.tileX && y == script.tileY) || InRange(obj.transform.position, vecExpPosition, tileSize * 0.7f))
       {
           // The kill turns the blast cell into a coin cell if it was floor or code 2. Score, the
           // coin sound and the popup only apply when this player's bomb made the kill.
           DestroyBlock(x, y, true);
	       if (SETTING_Sound_On)
              Instantiate(EnemyDead, transform.position, transform.rotation);
           if (creator == gameObject)
           {
               if (SETTING_Sound_On)
                  audioCoin.Play(11000);
               AddScore(x, y, script.ScoreValue);
           }
           script.Die(creator == null);
           // Kill chain, kept by the same rules as the block chain; Update pays it out at 100 per
           // kill once the 0.5 s window closes.
           if (creator == gameObject)
           {
               if (lastKills == 0)
               {
                   lastKills = 1;
                   lastKillTime = 0;
               }
               else
                   if (lastKillTime < 0.5f)
                   {
                       lastKills++;
                       lastKillTime = 0;
                   }
           }
       }
}

// Coins caught in a blast are destroyed without scoring.
objs = GameObject.FindGameObjectsWithTag("Coin");
foreach (var obj in objs)
{
    coin script = obj.GetComponent<coin>();
    if ((script.tileX == x) && (script.tileY == y))
    {
        Destroy(obj);
        if (SETTING_Sound_On)
           audioDestroyed.Play();
    }
}

// Each bonus object on the cell is destroyed and the cell returns to floor, one tag at a time for
// each bonus kind.
objs = GameObject.FindGameObjectsWithTag("BonusBomb");
foreach (var obj in objs)
{
    bonusBomb script = obj.GetComponent<bonusBomb>();
    if ((script.tileX == x) && (script.tileY == y))
    {
        Destroy(obj);
        board[x, y] = 0;
        if (SETTING_Sound_On)
           audioDestroyed.Play();
       }
}

objs = GameObject.FindGameObjectsWithTag("BonusFire");
foreach (var obj in objs)
{
    bonusFire script = obj.GetComponent<bonusFire>();
    if ((script.tileX == x) && (script.tileY == y))
    {
        Destroy(obj);
        board[x, y] = 0;
        if (SETTING_Sound_On)
           audioDestroyed.Play();
       }
}
objs = GameObject.FindGameObjectsWithTag("BonusSpeed");
foreach (var obj in objs)
{
    bonusSpeed script = obj.GetComponent<bonusSpeed>();
    if ((script.tileX == x) && (script.tileY == y))
    {
        Destroy(obj);
        board[x, y] = 0;
        if (SETTING_Sound_On)
           audioDestroyed.Play();
    }
}
objs = GameObject.FindGameObjectsWithTag("BonusShield");
foreach (var obj in objs)
{
    bonusShield script = obj.GetComponent<bonusShield>();
    if ((script.tileX == x) && (script.tileY == y))
    {
        Destroy(obj);
        board[x, y] = 0;
        if (SETTING_Sound_On)
           audioDestroyed.Play();

    }
}

objs = GameObject.FindGameObjectsWithTag("BonusFog");
foreach (var obj in objs)
{
    bonusFog script = obj.GetComponent<bonusFog>();
    if ((script.tileX == x) && (script.tileY == y))
    {
        Destroy(obj);
        board[x, y] = 0;
        if (SETTING_Sound_On)
           audioDestroyed.Play();
    }
}

objs = GameObject.FindGameObjectsWithTag("BonusSlow");
foreach (var obj in objs)
{
    bonusSlow script = obj.GetComponent<bonusSlow>();
    if ((script.tileX == x) && (script.tileY == y))
    {
        Destroy(obj);
        board[x, y] = 0;
        if (SETTING_Sound_On)
           audioDestroyed.Play();
    }
}

// The spread stops at any cell that held a bomb or a destructible block, so those absorb the
// blast.
if (theEnd)
    return;

// Each open neighbour gets two explosion objects. A neighbour is open when GetField ≤ 3, which
// rules out higher codes and off-board cells, since those read 10. The first object sits on the
// shared edge (i = 0) and carries range - 1 onward; the second sits at the neighbour's centre and
// gets -1. Example: range 3 going right from (5,4) puts pieces at world x 40 and 0, and the first
// one gets Init(6, 4, 2, 2).
if (range > 0)
{
	if (direction == 2 || direction == 0)
        if (GetField(x+1, y) <= 3)
		{
			exRange = range;
    		for (int i = 0; i < tileSize; i += tileSize / 2)
			{
				Vector3 vecO;
   				vecO.x = -(x + 1) * tileSize - i + tileSize / 2 + borderX;
   			    vecO.y = -y * tileSize + borderY;
    			vecO.z = 150-range;
        		objExp = Instantiate(Explosion, vecO, transform.rotation) as GameObject;
        		if (i > 0) exRange = 0;
        		explosion s = objExp.GetComponent<explosion>();
        		s.Init(x + 1, y, 2, exRange - 1, creator);
			}
        }
	// Leftward spread to x-1 with direction 4; the edge piece sits half a tile from the neighbour
	// toward this cell, the mirror image of the branch above.
	if (direction == 4 || direction == 0)
        if (GetField(x-1, y) <= 3)
		{
        	exRange = range;
			for (int i = 0; i < tileSize; i += tileSize / 2)
			{
				Vector3 vecO;
				vecO.x = -(x - 1) * tileSize + i - tileSize / 2 + borderX;
				vecO.y = -y * tileSize + borderY;
    			vecO.z = 150-range;
				objExp = Instantiate(Explosion, vecO, transform.rotation) as GameObject;
        		if (i > 0) exRange = 0;
        		explosion s = objExp.GetComponent<explosion>();
        		s.Init(x - 1, y, 4, exRange - 1, creator);
			}        		
        }
	// Upward spread to y-1 with direction 1, offsetting along world y instead of x.
	if (direction == 1 || direction == 0)
        if (GetField(x, y-1) <= 3)
		{
        	exRange = range;
			for (int i = 0; i < tileSize; i += tileSize / 2)
			{
				Vector3 vecO;
				vecO.x = -x * tileSize + borderX;
				vecO.y = -(y - 1) * tileSize + i - tileSize / 2 + borderY;
    			vecO.z = 150-range;
				objExp = Instantiate(Explosion, vecO, transform.rotation) as GameObject;
        		if (i > 0) exRange = 0;
        		explosion s = objExp.GetComponent<explosion>();
        		s.Init(x, y - 1, 1, exRange - 1, creator);
			}
		}
	// Downward spread to y+1 with direction 3.
	if (direction == 3 || direction == 0)
        if (GetField(x, y+1) <= 3)
		{
        	exRange = range;
			for (int i = 0; i < tileSize; i += tileSize / 2)
			{
				Vector3 vecO;
				vecO.x = -x * tileSize + borderX;
				vecO.y = -(y + 1) * tileSize - i + tileSize / 2 + borderY;
    			vecO.z = 150-range;
				objExp = Instantiate(Explosion, vecO, transform.rotation) as GameObject;
        		if (i > 0) exRange = 0;
        		explosion s = objExp.GetComponent<explosion>();
        		s.Init(x, y + 1, 3, exRange - 1, creator);
			}
		}
}
}

/// <summary>
/// Off-board reads as 10, so callers treat the border as solid: anything above 0 blocks walking and
/// anything above 3 blocks a blast.
/// </summary>
public int GetField(int x, int y)
{
if (x < 0 || x >= BOARD_W || y < 0 || y >= BOARD_H)
    return 10;
return board[x, y];
}

/// <summary>
/// Off-board returns 10 here too, which reads as an active mark.
/// </summary>
public int GetBombMask(int x, int y)
{
if (x < 0 || x >= BOARD_W || y < 0 || y >= BOARD_H)
    return 10;
return bombs[x, y];
}

/// <summary>
/// Writes outside the board are ignored, here and in SetBombMask.
/// </summary>
public void SetField(int x, int y, int value)
{
if (x < 0 || x >= BOARD_W || y < 0 || y >= BOARD_H)
    return;
board[x, y] = value;
}

public void SetBombMask(int x, int y, int value)
{
if (x < 0 || x >= BOARD_W || y < 0 || y >= BOARD_H)
    return;
bombs[x, y] = value;
}

/// <summary>
/// Adds bombTimeout + 1 (5 with the default), so the cell stays positive for five one-second
/// decrements. Overlapping calls stack.
/// </summary>
public void AddBombMask(int x, int y)
{
if (x < 0 || x >= BOARD_W || y < 0 || y >= BOARD_H)
    return;
bombs[x, y] = bombs[x, y] + bombTimeout + 1;
}

/// <summary>
/// Does nothing once dead. With an active shield the hit is absorbed, and shieldTime jumps to at
/// least 10, which starts the blink phase that ends the shield at 12. Otherwise it releases the
/// touch stick, silences footsteps, drops fog, cancels any pending victory and plays the
/// non-looping death row 5.
/// </summary>
void Die(bool falling)
{

if (dead == 0)
{

if (playerShield == 1)
{
    if (shieldTime < 10f)
        shieldTime = 10f;
}
else
{
osc = false;
oscTime = 0f;
oscDir = 0;

audioFootsteps.Stop();

fallingDeath = falling;

playerFog = 0;

if (SETTING_Sound_On)
    audioDeath.Play();
dead = 1;
victory = 0;

victorySet = false;
audioVictory.Stop();

deadTime = 0;
animScript.fps = 10;
animScript.rowNumber = 5;
animScript.animTime = 0.0f;
animScript.looping = 0;
}

}
}

private string _interstitialAdUnitId
        = "YOUR_INTERSTITIAL_AD_UNIT_ID";

/// <summary>
/// Queues a reload of the current scene through LoadLevel, so OnGUI performs it after 0.25 real
/// seconds, and shows the interstitial.
/// </summary>
void ReloadLevel()
{
LoadLevel = Application.loadedLevelName;
LoadLevelTime = 0.0f;

MoPubAndroid.showInterstitalAd();
}

float GlobalTime;
float GlobalTimeOld;

/// <summary>
/// Runs once per frame. Menu taps are handled first, and the method returns early while paused,
/// loading, during the start delay, after death and after victory. Only live play reaches movement,
/// bombs and bonus spawns.
/// </summary>
void Update()
{

GlobalTimeOld = GlobalTime;
GlobalTime    = Time.realtimeSinceStartup;


int   ct         = 0;

float scaleRatio = player.ORIG_SCREEN_H / Screen.height;
float deltaXRaw  = (Screen.width / (Screen.height / player.ORIG_SCREEN_H) - 1280) / 2f;
float deltaX     = deltaXRaw / scaleRatio;

float tx = 0;
float ty = 0;
Touch touch;
// A left mouse press is handled as one extra touch. ct is decremented before the shared increment,
// so no real touch index is skipped.
bool mouseFire = Input.GetMouseButtonDown(0);
while ((ct < Input.touchCount) || mouseFire)
{
    tx = -1;
    if (mouseFire)
    {
        mouseFire = false;
        ct--;
        tx = Input.mousePosition.x;
        // Flips y so that 0 is the top edge, matching the GUI layout the hit boxes use.
        ty = Screen.height - Input.mousePosition.y;
    }
    else
    {
        touch = Input.GetTouch(ct);
        if (touch.phase == TouchPhase.Began)
        {
            tx = touch.position.x;
            ty = Screen.height - touch.position.y;
        }
    }

    ct++;

    // While a scene load is pending, taps do nothing.
    if (LoadLevel != "")
        tx = -1;

    if (tx != -1)
    {
    	if (victory == 1)
    	{
        // Victory buttons respond only once the menu is up and progress has been saved
        // (victorySet); they are, in order, replay, menu and next level.
        if (MenuShown && victorySet)
        {
            if ((tx - deltaX) >= 596 / scaleRatio && (tx - deltaX) <= 687 / scaleRatio && ty >= 432 / scaleRatio && ty <= 528 / scaleRatio)
            {
                ReloadLevel();
                return;
            }
            else
            if ((tx - deltaX) >= 474 / scaleRatio && (tx - deltaX) <= 564 / scaleRatio && ty >= 432 / scaleRatio && ty <= 528 / scaleRatio)
            {
                LoadLevel = "menu";
                LoadLevelTime = 0.0f;
                return;
            }
            else
            if ((tx - deltaX) >= 717 / scaleRatio && (tx - deltaX) <= 807 / scaleRatio && ty >= 432 / scaleRatio && ty <= 528 / scaleRatio)
            {
                Time.timeScale = 1.0f;
                // The next level is the number after the first five characters of the scene name,
                // plus one. It skips from 19 to 21, 29 to 31, 39 to 41 and 49 to 50. Reaching 51,
                // or going past main.SETTING_Max_Level, returns to the menu instead. Example:
                // level28 → level29, level50 → menu.
                int nextLevel = int.Parse(Application.loadedLevelName.Substring(5));
                if (nextLevel == 19)
                    nextLevel = 21;
                else
                if (nextLevel == 29)
                    nextLevel = 31;
                else
                if (nextLevel == 39)
                    nextLevel = 41;
                else
                if (nextLevel == 49)
                    nextLevel = 50;
                else
                    nextLevel++;
                if ((nextLevel == 20) || (nextLevel == 30) || (nextLevel == 40) || (nextLevel == 51) || (nextLevel > main.SETTING_Max_Level))
                   {
                    LoadLevel = "menu";
                    LoadLevelTime = 0.0f;
                }
                else
                {
                    LoadLevel = "level" + nextLevel.ToString();
                    LoadLevelTime = 0.0f;
                }
                return;
            }
        }
        }
        else
        {

            // The top-right button is 64 units square and sits 80 units from the right edge. It
            // toggles the pause menu only while alive; it is anchored to the screen edge, so
            // deltaX is not applied.
            if ((tx >= Screen.width - 80 / scaleRatio) && (ty >= 0) && (ty <= (64 / scaleRatio)))
            {
                if (dead == 0)
                {
                if (SETTING_Sound_On)
        		    audioMenu.Play();
                	MenuClick();
        		}
        		return;
            }

            // Right button: resumes play while alive, or reloads the level after death.
            if (MenuShown && ((tx - deltaX) >= 717 / scaleRatio) && ((tx - deltaX) <= 807 / scaleRatio) && (ty >= 355 / scaleRatio) && (ty <= 450 / scaleRatio))
            {
                if (dead == 0)
                    MenuClick();
                else
                    ReloadLevel();
                return;
            }

            // Middle button: while alive it asks to confirm a restart (status 1); after death it
            // reloads at once.
            if ((MenuShown) && (MenuStatus != 1) && ((tx - deltaX) >= 593 / scaleRatio) && ((tx - deltaX) <= 683 / scaleRatio) && (ty >= 355 / scaleRatio) && (ty <= 450 / scaleRatio))
            {
                if (SETTING_Sound_On)
        		    audioMenu.Play();

                if (dead == 0)
                    MenuStatus = 1;
                else
                    ReloadLevel();
                return;
            }

            // Left button asks to confirm leaving to the menu (status 2).
            if ((MenuShown) && (MenuStatus != 2) && ((tx - deltaX) >= 474 / scaleRatio) && ((tx - deltaX) <= 564 / scaleRatio) && (ty >= 355 / scaleRatio) && (ty <= 450 / scaleRatio))
            {
                if (SETTING_Sound_On)
        		    audioMenu.Play();
                MenuStatus = 2;
                return;
            }

    		// Confirmation yes: restarts for status 1, or queues the menu scene for status 2.
    		if (MenuShown && (MenuStatus > 0) && ((tx - deltaX) >= 658 / scaleRatio) && ((tx - deltaX) <= 750 / scaleRatio) && (ty >= 455 / scaleRatio) && (ty <= 547 / scaleRatio))
			{
                if (MenuStatus == 1)
                    ReloadLevel();
                else
                if (MenuStatus == 2)
                {
                    LoadLevel = "menu";
                    LoadLevelTime = 0.0f;
                }
        		return;
			}
            // Confirmation no closes the menu through MenuClick.
            if (MenuShown && (MenuStatus > 0) && ((tx - deltaX) >= 530 / scaleRatio) && ((tx - deltaX) <= 621 / scaleRatio) && (ty >= 455 / scaleRatio) && (ty <= 547 / scaleRatio))
			{
                if (SETTING_Sound_On)
        		    audioMenu.Play();
                MenuClick();
        		return;
			}
		}
        }
    }

// Escape toggles the menu in every state, including while dead or on the victory screen.
if (Input.GetKeyDown(KeyCode.Escape))
	MenuClick();

// While paused or loading, no gameplay runs.
if (MenuShown || LoadLevel != "")
    return;

playerHeadingOld = playerHeading;

float px  = transform.position.x;
float pyF = transform.position.y;
float py  = pyF - playerBorderY;
// Position to tile, with a 3-unit bias. Example: px = 320 gives (320 - 480 - 3)/80 = -2.04, which
// rounds to -2, so tileX is 2.
tileX = -(int)Mathf.Round((px - borderX - 3) / tileSize);
tileY = -(int)Mathf.Round((py - borderY + 3) / tileSize);

float dt = Time.deltaTime;
// The tile above is computed before this early return, so other objects see a valid tileX/tileY
// during the start delay.
playerInit -= dt;
if (playerInit > 0)
    return;

// Each whole second elapsed lowers every positive mask cell by one; a long frame can apply several
// decrements.
bombMaskResetTime += Time.deltaTime;
while (bombMaskResetTime >= 1.0f)
{
    bombMaskResetTime -= 1.0f;
for (int hy = 0; hy < BOARD_H; hy++)
    for (int hx = 0; hx < BOARD_W; hx++)
        if (bombs[hx, hy] > 0)
            bombs[hx, hy]--;
}

int enemies = 0;

// Everything through the fog timer runs only while alive: enemy contact, pickups and bonus timers.
if (dead == 0)
{

GameObject[] objs = null;
// A single pass over all enemies, which both detects contact and lets enemies consume pickups.
for (int run = 1; run <= 1; run++)
{
if (run == 1)
    objs = GameObject.FindGameObjectsWithTag("Enemy");
enemy script1 = null;
foreach (var obj in objs)
{
    int rtX = 0;
    int rtY = 0;
    int rDead = 0;
    if (run == 1)
    {
        script1 = obj.GetComponent<enemy>();
        rtX = script1.tileX;
        rtY = script1.tileY;
        rDead = script1.dead;
    }
    // Any live enemy keeps the level running.
    if (script1.dead == 0)
        enemies = 1;
    if (rDead == 0)
    {
    // Contact within tileSize/3 (about 26.7 units) kills the player, unless a shield absorbs it,
    // and ends the scan for this frame.
    if (Mathf.Abs(rtX - tileX) <= 2 &&
        Mathf.Abs(rtY - tileY) <= 2 &&
        InRange(script1.transform.position, transform.position, tileSize / 3f))
    {
        Die(false);
        break;
    }

        // Enemies consume pickups on their tile. In scene "leBel13" they leave coins alone. A bomb
        // pickup raises the enemy's supply only if it already has bombs, fire raises its range,
        // other pickups are just removed, and a lava bridge cell calls the bridge's Destroy.
        if (rDead == 0 &&
            GetField(rtX, rtY) == -1 && Application.loadedLevelName != "leBel13")
        {
           SetField(rtX, rtY, 0);
           GameObject[] objsCoin = GameObject.FindGameObjectsWithTag("Coin");
        foreach (var objCoin in objsCoin)
        {
            coin sCoin = objCoin.GetComponent<coin>();
            if (sCoin.tileX == rtX && sCoin.tileY == rtY)
            {
                Destroy(objCoin);
                if (SETTING_Sound_On)
                   audioDestroyed.Play();
            }
        }
        }
        else
	    if (rDead == 0 &&
            GetField(rtX, rtY) == -2)
        {
           SetField(rtX, rtY, 0);
           GameObject[] objsBB = GameObject.FindGameObjectsWithTag("BonusBomb");
        foreach (var objBB in objsBB)
        {
            bonusBomb sBB = objBB.GetComponent<bonusBomb>();
            if (sBB.tileX == rtX && sBB.tileY == rtY)
            {
                Destroy(objBB);
                if (script1.bombTotal > 0)
                {
                    script1.bombTotal++;
                    script1.bombCount++;
                    if (SETTING_Sound_On)
                       script1.audio.Play();
                }
                else
                    if (SETTING_Sound_On)
                       audioDestroyed.Play();
            }
        }
        }
        else
	    if (rDead == 0 &&
    	    GetField(rtX, rtY) == -3)
        {
           SetField(rtX, rtY, 0);
           GameObject[] objsBF = GameObject.FindGameObjectsWithTag("BonusFire");
        foreach (var objBF in objsBF)
        {
            bonusFire sBF = objBF.GetComponent<bonusFire>();
            if (sBF.tileX == rtX && sBF.tileY == rtY)
            {
                Destroy(objBF);
                script1.bombRange++;
                if (SETTING_Sound_On)
                   script1.audio.Play();
            }
        }
        }
        else
	    if (rDead == 0 &&
            GetField(rtX, rtY) == -4)
        {
           SetField(rtX, rtY, 0);
           GameObject[] objsBS = GameObject.FindGameObjectsWithTag("BonusSpeed");
        foreach (var objBS in objsBS)
        {
            bonusSpeed sBS = objBS.GetComponent<bonusSpeed>();
            if (sBS.tileX == rtX && sBS.tileY == rtY)
            {
                Destroy(objBS);
                if (SETTING_Sound_On)
                   audioDestroyed.Play();
            }
        }
        }
        else
	    if (rDead == 0 &&
            GetField(rtX, rtY) == -5)
        {
           SetField(rtX, rtY, 0);
           GameObject[] objsBShield = GameObject.FindGameObjectsWithTag("BonusShield");
        foreach (var objBShield in objsBShield)
        {
            bonusShield sBShield = objBShield.GetComponent<bonusShield>();
            if (sBShield.tileX == rtX && sBShield.tileY == rtY)
            {
                Destroy(objBShield);
                if (SETTING_Sound_On)
                   audioDestroyed.Play();
            }
        }
        }
        else
	    if (rDead == 0 &&
            GetField(rtX, rtY) == -6)
        {
           SetField(rtX, rtY, 0);
           GameObject[] objsBFog = GameObject.FindGameObjectsWithTag("BonusFog");
        foreach (var objBFog in objsBFog)
        {
            bonusFog sBFog = objBFog.GetComponent<bonusFog>();
            if (sBFog.tileX == rtX && sBFog.tileY == rtY)
            {
                Destroy(objBFog);
                if (SETTING_Sound_On)
                   audioDestroyed.Play();
            }
        }
        }
        else
    	if (rDead == 0 &&
            GetField(rtX, rtY) == -7)
        {
           SetField(rtX, rtY, 0);
           GameObject[] objsBSlow = GameObject.FindGameObjectsWithTag("BonusSlow");
        foreach (var objBSlow in objsBSlow)
        {
            bonusSlow sBSlow = objBSlow.GetComponent<bonusSlow>();
            if (sBSlow.tileX == rtX && sBSlow.tileY == rtY)
            {
                Destroy(objBSlow);
                if (SETTING_Sound_On)
                   audioDestroyed.Play();
            }
        }
        }
        else
	    if (rDead == 0 &&
            GetField(rtX, rtY) == -9)
        {
           SetField(rtX, rtY, 0);
           GameObject[] objsLavaBridge = GameObject.FindGameObjectsWithTag("LavaBridge");
        foreach (var objLavaBridge in objsLavaBridge)
        {
            lavabridge sLavaBridge = objLavaBridge.GetComponent<lavabridge>();
            if (sLavaBridge.tileX == rtX && sLavaBridge.tileY == rtY)
            {
                sLavaBridge.Destroy();
            }
        }
        }
        }
    }
}

// Player pickups: the cell code picks the tag, only the object on this tile is removed, and the
// cell returns to floor. A coin is worth 10.
if (board[tileX, tileY] == -1)
{
    board[tileX, tileY] = 0;
    GameObject[] objsCoin = GameObject.FindGameObjectsWithTag("Coin");
    foreach (var objCoin in objsCoin)
    {
        coin sCoin = objCoin.GetComponent<coin>();
        if (sCoin.tileX == tileX && sCoin.tileY == tileY)
        {
            Destroy(objCoin);
            if (SETTING_Sound_On)
               audioCoin.Play();
            AddScore(tileX, tileY, 10);
        }
    }
}
else
if (board[tileX, tileY] == -2)
{
    board[tileX, tileY] = 0;
    GameObject[] objsBB = GameObject.FindGameObjectsWithTag("BonusBomb");
    foreach (var objBB in objsBB)
    {
        bonusBomb sBB = objBB.GetComponent<bonusBomb>();
        if (sBB.tileX == tileX && sBB.tileY == tileY)
        {
            Destroy(objBB);
            if (SETTING_Sound_On)
               audioBonus.Play();
            // An extra bomb raises both capacity and the bombs available now.
            bombTotal++;
            bombCount++;
        }
    }
}
else
if (board[tileX, tileY] == -3)
{
    board[tileX, tileY] = 0;
    GameObject[] objsBF = GameObject.FindGameObjectsWithTag("BonusFire");
    foreach (var objBF in objsBF)
    {
        bonusFire sBF = objBF.GetComponent<bonusFire>();
        if (sBF.tileX == tileX && sBF.tileY == tileY)
        {
            Destroy(objBF);
            if (SETTING_Sound_On)
               audioBonus.Play();
            // Fire steps the range along 1, 2, 3, 4, 6, 8, 12; any other value, including 12, is
            // left unchanged.
            if (bombRange == 1)
                bombRange = 2;
            else
            if (bombRange == 2)
                bombRange = 3;
            else
            if (bombRange == 3)
                bombRange = 4;
            else
            if (bombRange == 4)
                bombRange = 6;
            else
            if (bombRange == 6)
                bombRange = 8;
            else
            if (bombRange == 8)
                bombRange = 12;
        }
    }
}
else
if (board[tileX, tileY] == -4)
{
    board[tileX, tileY] = 0;
    GameObject[] objsBS = GameObject.FindGameObjectsWithTag("BonusSpeed");
    foreach (var objBS in objsBS)
    {
        bonusSpeed sBS = objBS.GetComponent<bonusSpeed>();
        if (sBS.tileX == tileX && sBS.tileY == tileY)
        {
            Destroy(objBS);
            if (SETTING_Sound_On)
               audioBonus.Play();
            // Speed and slow pickups change speed by playerSpeedBonus through the clamp and
            // restart speedTime.
            SetPlayerSpeed(playerSpeed + playerSpeedBonus);
            speedTime = 0;
        }
    }
}
else
if (board[tileX, tileY] == -5)
{
    board[tileX, tileY] = 0;
    GameObject[] objsBShield = GameObject.FindGameObjectsWithTag("BonusShield");
    foreach (var objBShield in objsBShield)
    {
        bonusShield sBShield = objBShield.GetComponent<bonusShield>();
        if (sBShield.tileX == tileX && sBShield.tileY == tileY)
        {
            Destroy(objBShield);
            if (SETTING_Sound_On)
                audioBonus.Play();
            // shieldTime is set to 0, and it only advances while above 0, so the shield holds
            // until a hit in Die raises it to 10.
            playerShield = 1;
            shieldTime = 0;
        }
    }
}
else
if (board[tileX, tileY] == -6)
{
    // Taking one fog bonus removes every fog object on the board and clears each of their -6
    // cells.
    board[tileX, tileY] = 0;
    GameObject[] objsBFog = GameObject.FindGameObjectsWithTag("BonusFog");
    bool doTheCheck = false;
    foreach (var objBFog in objsBFog)
    {
        bonusFog sBFog = objBFog.GetComponent<bonusFog>();
        if (sBFog.tileX == tileX && sBFog.tileY == tileY)
        {
            Destroy(objBFog);
            if (SETTING_Sound_On)
                audioBonus.Play();
            playerFog = 1;
            doTheCheck = true;
            fogTime = 0;
            break;
        }
    }
    if (doTheCheck)
    foreach (var objBFog in objsBFog)
    {
        bonusFog sBFog = objBFog.GetComponent<bonusFog>();
        Destroy(objBFog);
        if (board[sBFog.tileX, sBFog.tileY] == -6)
           board[sBFog.tileX, sBFog.tileY] = 0;
    }
}
else
if (board[tileX, tileY] == -7)
{
    board[tileX, tileY] = 0;
    GameObject[] objsBSlow = GameObject.FindGameObjectsWithTag("BonusSlow");
    foreach (var objBSlow in objsBSlow)
    {
        bonusSlow sBSlow = objBSlow.GetComponent<bonusSlow>();
        if (sBSlow.tileX == tileX && sBSlow.tileY == tileY)
        {
            Destroy(objBSlow);
            if (SETTING_Sound_On)
                audioBonus.Play();
            SetPlayerSpeed(playerSpeed - playerSpeedBonus);
            speedTime = 0;
        }
    }
}
else
if (board[tileX, tileY] == -9)
{
    board[tileX, tileY] = 0;
    GameObject[] objsLavaBridge = GameObject.FindGameObjectsWithTag("LavaBridge");
    foreach (var objLavaBridge in objsLavaBridge)
    {
        lavabridge sLavaBridge = objLavaBridge.GetComponent<lavabridge>();
        if (sLavaBridge.tileX == tileX && sLavaBridge.tileY == tileY)
        {
            sLavaBridge.Destroy();
        }
    }
}

// Once speedTime reaches 216000 seconds, a changed speed returns to the initial one.
speedTime += dt;
if (playerSpeed != playerSpeedInit && speedTime >= 216000)
    SetPlayerSpeed(playerSpeedInit);

if (shieldTime > 0)
    shieldTime += dt;
if (playerShield == 1)
{
	// The shield sprite follows the player. Between 10 and 12 seconds it blinks every 0.1 s: for
	// example 10.35 gives 103, which is odd, so the sprite is visible. From 12 on the shield ends.
	PlayerShield.transform.position = transform.position;

    if (shieldTime >= 12)
    {
        playerShield = 0;
        PlayerShield.renderer.enabled = false;
    }
    else
    if (shieldTime >= 10)
    {
        int shieldAlpha = (int)(shieldTime * 10) % 2;
        PlayerShield.renderer.enabled = shieldAlpha == 1;
    }
    else
        PlayerShield.renderer.enabled = true;
}

if (playerFog == 1)
{
    fogTime += dt;
    if (fogTime >= 216000)
        playerFog = 0;
}
}

// Kill chain payout. When 0.5 s pass with no further kill, a chain of two or more scores 100 per
// kill (3 kills → +300), spawns two popups, counts toward scoreMultipleCount and plays the combo
// sound. A single kill just resets.
if (lastKills > 0)
{
	lastKillTime += dt;

	if (lastKillTime >= 0.5f)
    {
    	if (lastKills > 1)
        {
            scoreMultipleCount++;
    		int amount = 100 * lastKills;
        	Score += amount;

            Vector3 vec;
   			vec.x = -tileX * tileSize + borderX;
   			vec.y = -tileY * tileSize + borderY;
    		vec.z = 150;

        	GameObject objScore = Instantiate(ScoreUp, vec, transform.rotation) as GameObject;
        	scoreUp scoreScript = objScore.GetComponent<scoreUp>();
        	scoreScript.DX = 0;
    	    scoreScript.DY = 0;
        	// Popups take reference GUI coordinates, converted from the world as 640 - x and
        	// ORIG_SCREEN_H/2 - y, then offset within the tile.
        	scoreScript.X = 640 - vec.x - tileSize / 2 - tileSize / 5;
        	scoreScript.Y = ORIG_SCREEN_H / 2f - vec.y - tileSize * 0.5f;
        	scoreScript.Text = "+" + amount.ToString();
        	scoreScript.Timeout = 2;
        	scoreScript.init = true;

            vec.z -= 5;

        	objScore = Instantiate(ScoreUp, vec, transform.rotation) as GameObject;
        	scoreScript = objScore.GetComponent<scoreUp>();
        	scoreScript.DX = 0;
    	    scoreScript.DY = 0;
        	scoreScript.X = 640 - vec.x - tileSize * 0.6f;
        	scoreScript.Y = ORIG_SCREEN_H / 2f - vec.y - tileSize * 0.9f;
        	scoreScript.Text = "B1";
        	scoreScript.Timeout = 2;
        	scoreScript.init = true;

            if (SETTING_Sound_On)
        	   audioCombo.Play();
        }
    	lastKills = 0;
    	lastKillTime = 0;
    }
}

// Block chain payout, at 5 per block: 4 blocks hit in quick succession give +20.
if (lastDestroys > 0)
{
	lastDestroyTime += dt;

	if (lastDestroyTime >= 0.5f)
    {
    	if (lastDestroys > 1)
        {
            scoreMultipleCount++;
    		int amount = 5 * lastDestroys;
        	Score += amount;

            Vector3 vec;
   			vec.x = -tileX * tileSize + borderX;
   			vec.y = -tileY * tileSize + borderY;
    		vec.z = 150;

        	GameObject objScore = Instantiate(ScoreUp, vec, transform.rotation) as GameObject;
        	scoreUp scoreScript = objScore.GetComponent<scoreUp>();
        	scoreScript.DX = 0;
    	    scoreScript.DY = 0;
        	scoreScript.X = 640 - vec.x - tileSize / 2 - tileSize / 5;
        	scoreScript.Y = ORIG_SCREEN_H / 2f - vec.y + tileSize * 0.4f;
        	scoreScript.Text = "+" + amount.ToString();
        	scoreScript.Timeout = 2;
        	scoreScript.init = true;

            vec.z -= 5;

        	objScore = Instantiate(ScoreUp, vec, transform.rotation) as GameObject;
        	scoreScript = objScore.GetComponent<scoreUp>();
        	scoreScript.DX = 0;
    	    scoreScript.DY = 0;
        	scoreScript.X = 640 - vec.x - tileSize * 0.7f;
        	scoreScript.Y = ORIG_SCREEN_H / 2f - vec.y + tileSize * 0;
        	scoreScript.Text = "B2";
        	scoreScript.Timeout = 2;
        	scoreScript.init = true;

            if (SETTING_Sound_On)
        	   audioCombo.Play();
        }
    	lastDestroys = 0;
    	lastDestroyTime = 0;
    }
}

if (AllowNoEnemies)
    enemies = 1;

// At victory the star thresholds become Score, Score+1 and Score+2. Each of "no code-2 cell left"
// and "two or more combo payouts" lowers all three by one. Example at Score 500: both conditions
// give 498/499/500 and three stars, one gives 499/500/501 and two stars, neither gives 500/501/502
// and one star.
if (enemies == 0 && victory == 0 && dead == 0)
{
    victory = 1;
    victoryTime = 0;
    victorySet = false;
    Score1Star = Score;
    Score2Stars = Score + 1;
    Score3Stars = Score + 2;

    int countEmpty = 0;
    for (int yy = 0; yy < BOARD_H; yy++)
    {
        for (int xx = 0; xx < BOARD_W; xx++)
        {
            if (board[xx, yy] == 2)
                countEmpty++;
        }
    }
    if (countEmpty == 0)
    {
        Score1Star--;
        Score2Stars--;
        Score3Stars--;
    }

    if (scoreMultipleCount >= 2)
    {
        Score1Star--;
        Score2Stars--;
        Score3Stars--;
    }
    // Returning here delays the victory sound and animation to the next frame.
    return;
}

// In these two scenes, clearing every coin cell also wins, without the enemy condition or the star
// threshold changes.
if (Application.loadedLevelName == "leBel13" ||
    Application.loadedLevelName == "level50")
{
    if (victory == 0)
    {
        int countCoins = 0;
        for (int z = 0; z < BOARD_H; z++)
        {
            for (int x = 0; x < BOARD_W; x++)
            {
                if (board[x, z] == -1)
                    countCoins++;
            }
        }
        if (countCoins == 0)
        {
            victory = 1;
            victoryTime = 0;
            victorySet = false;
        }
    }
}

if (dead == 1)
{
    deadTime += dt;

    // Shrinking death: scale = 128 - 120·deadTime, halved once below 64. At 0.5 s the scale is 68;
    // at 0.6 s it is 56, halved to 28; from about 1.07 s it is 0.
    if (fallingDeath)
    {
        float xxx = 128 - deadTime * 120;
        if (xxx < 0) xxx = 0;
        if (xxx < 64) xxx /= 2;
        if (xxx > 128) xxx = 128;
        Vector3 v3 = new Vector3(xxx, xxx, 0);
        if (fallingDeath)
        transform.localScale = v3;
    }

    // The menu opens automatically 3 seconds after death; the return keeps input and movement off.
    if (deadTime >= 3 && (!MenuShown))
        MenuClick();
    return;
}

if (victory == 1)
{
    // victoryTime is exactly 0 only on the first victory frame, so the sound, pose row 4, footstep
    // stop and fog removal happen once.
    if (victoryTime == 0)
    {
        if (SETTING_Sound_On)
           audioVictory.Play();
    	animScript.rowNumber = 4;
    	audioFootsteps.Stop();
        playerFog = 0;
    }
	victoryTime += dt;
    // The menu opens 3 seconds after victory, and OnGUI then continues victoryTime for the star
    // reveal.
    if (victoryTime >= 3 && (!MenuShown))
        MenuClick();
    return;
}

int nextHeading = 0;

// Vertical input is negated so that positive inputY means increasing tileY, heading 3.
float  inputX   = Input.GetAxis("Horizontal");
float  inputY   = -Input.GetAxis("Vertical");

bool   inputBtn = Input.GetButton("Fire1");

int   touchCount = 0;

if (!SETTING_Use_Accelerometer)
{
if (SETTING_OSC_RIGHT)
{
for (; touchCount < Input.touchCount; touchCount++)
{
    touch = Input.GetTouch(touchCount);
    tx = touch.position.x;
    ty = Screen.height - touch.position.y;
    // On touch-down, the fire half sets inputBtn, and the stick half resets oscTime so OSCTouch
    // takes this point as the new anchor. Moves and holds only matter once anchored; lifting a
    // finger on the stick half releases the stick.
    if (touch.phase == TouchPhase.Began)
    {
        if (touch.position.x < Screen.width / 2f)
            inputBtn = true;
       else
        {
            oscTime = 0;
            OSCTouch(touch.position.x, Screen.height - touch.position.y);
        }
    }
    else
    if ((touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) && oscTime != 0)
    {
        if (touch.position.x >= Screen.width / 2f)
           OSCTouch(touch.position.x, Screen.height - touch.position.y);
       continue;
    }
    else
    if (touch.phase == TouchPhase.Ended)
    {
        if (touch.position.x >= Screen.width / 2f)
        {
            osc = false;
            oscTime = 0f;
            oscDir = 0;
        }
    }
}
} // SETTING_OSC_RIGHT
else
{
// The same handling with the halves swapped: fire on the right, stick on the left.
for (; touchCount < Input.touchCount; touchCount++)
{
    touch = Input.GetTouch(touchCount);
    tx = touch.position.x;
    ty = Screen.height - touch.position.y;
    if (touch.phase == TouchPhase.Began)
    {
        if (touch.position.x > Screen.width / 2f)
            inputBtn = true;
       else
        {
            oscTime = 0;
            OSCTouch(touch.position.x, Screen.height - touch.position.y);
        }
    }
    else
    if ((touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) && oscTime != 0)
    {
        if (touch.position.x <= Screen.width / 2f)
           OSCTouch(touch.position.x, Screen.height - touch.position.y);
       continue;
    }
    else
    if (touch.phase == TouchPhase.Ended)
    {
        if (touch.position.x <= Screen.width / 2f)
        {
            osc = false;
            oscTime = 0f;
            oscDir = 0;
        }
    }
}
} // NOT SETTING_OSC_RIGHT
}
else
{
// In tilt mode every new touch fires, wherever it lands.
for (; touchCount < Input.touchCount; touchCount++)
{
    touch = Input.GetTouch(touchCount);
    tx = touch.position.x;
    ty = Screen.height - touch.position.y;
    if (touch.phase == TouchPhase.Began)
    {
         inputBtn = true;
    }
}
} // END SETTING ACC

// With no touches at all the stick is released; keyboard axes are unaffected.
if (touchCount == 0)
{
    osc = false;
    oscTime = 0f;
    oscDir = 0;
}

// A held stick direction overrides the axes: oscDir 1 → +x, 2 → +y, 3 → -x, 4 → -y.
if (osc)
{
    if (oscDir == 1)
        inputX = 1;
    else
    if (oscDir == 2)
        inputY = 1;
    else
    if (oscDir == 3)
        inputX = -1;
    else
    if (oscDir == 4)
        inputY = -1;
}

// Records which axis changed most recently. Example: holding right (inputX 1) and then pressing up
// makes inputY go from 0 to -1, so lastButton becomes 1.
if ((inputX != lastAX) || (inputY != lastAY))
{
	if (lastAX != inputX)
    {
		if (inputX < 0)
    		lastButton = 4;
		else
		if (inputX > 0)
    		lastButton = 2;
		else
		if (inputY < 0)
    		lastButton = 1;
		else
		if (inputY > 0)
    		lastButton = 3;
        else
    		lastButton = 0;
    }
    else
	if (lastAY != inputY)
    {
		if (inputY < 0)
    		lastButton = 1;
		else
		if (inputY > 0)
    		lastButton = 3;
		else
		if (inputX < 0)
    		lastButton = 4;
		else
		if (inputX > 0)
    		lastButton = 2;
        else
    		lastButton = 0;
    }
}

lastAX = inputX;
lastAY = inputY;

// Tilt is only read when keys and stick give nothing. Readings within ±0.1 count as 0, and
// anything else snaps to ±1.
if (SETTING_Use_Accelerometer && (!osc) && inputX == 0f && inputY == 0f)
{
    inputX = Input.acceleration.x;
    inputY = -Input.acceleration.y;

    if (Mathf.Abs(inputX) <= 0.1f) inputX = 0f;
    if (Mathf.Abs(inputY) <= 0.1f) inputY = 0f;

    if (inputX < 0) inputX = -1;
    if (inputY < 0) inputY = -1;

    if (inputX > 0) inputX = 1;
    if (inputY > 0) inputY = 1;
}

// cnt uses centerDX/centerDY from the previous frame, since they are recomputed further down.
bool cnt = Mathf.Abs(centerDX) < centerTolerance && Mathf.Abs(centerDY) < centerTolerance;
// In an exact diagonal, the axis pressed earlier is halved so the most recent press wins. With
// right held and then up pressed (lastButton 1), inputX becomes 0.5 against inputY -1, which gives
// heading 1.
if ((Mathf.Abs(inputX) == Mathf.Abs(inputY)) && (Mathf.Abs(inputY) == 1))
{
    if (lastButton == 4 || lastButton == 2)
        inputY /= 2;
    else
    if (lastButton == 1 || lastButton == 3)
        inputX /= 2;
}

// The heading comes from the dominant axis; an exact tie goes to the x axis.
if (inputX < 0 && Mathf.Abs(inputX) >= Mathf.Abs(inputY))
    nextHeading = 4;
else
if (inputX > 0 && Mathf.Abs(inputX) >= Mathf.Abs(inputY))
    nextHeading = 2;
else
if (inputY < 0 && Mathf.Abs(inputY) >= Mathf.Abs(inputX))
    nextHeading = 1;
else
if (inputY > 0 && Mathf.Abs(inputY) >= Mathf.Abs(inputX))
    nextHeading = 3;
else
    nextHeading = 0;

// Keeps the heading before wall sliding, so the arrow hint can show a turn the player is holding
// for.
int buttonPressed = nextHeading;

// Stairs cells linked to the player are cleared to floor while movement is decided, so the walking
// checks let the player step onto them; they are restored to 3 afterwards.
GameObject[] objsSecretStairs = GameObject.FindGameObjectsWithTag("SecretStairs");

foreach (var objSecretStairs in objsSecretStairs)
{
    secretStairs sSecretStairs = objSecretStairs.GetComponent<secretStairs>();
    if (sSecretStairs != null && sSecretStairs.setToPlayer)
        SetField(sSecretStairs.tileX, sSecretStairs.tileY, 0);
    }

// Sliding along walls: if the chosen direction's next cell is solid and the other axis has input,
// the chosen axis is dropped and the heading is recomputed from the other one. Example: up chosen
// with the cell above blocked and inputX 0.5 → inputY 0 → heading 2.
if (nextHeading == 1 && inputX != 0f && GetField(tileX, tileY - 1) > 0)
    {
        inputY = 0f;
    }
else
if (nextHeading == 2 && inputY != 0f && GetField(tileX + 1, tileY) > 0)
    {
        inputX = 0f;
    }
else
if (nextHeading == 3 && inputX != 0f && GetField(tileX, tileY + 1) > 0)
    {
        inputY = 0f;
    }
else
if (nextHeading == 4 && inputY != 0f && GetField(tileX - 1, tileY) > 0)
    {
        inputX = 0f;
    }

if (inputX < 0 && Mathf.Abs(inputX) >= Mathf.Abs(inputY))
    nextHeading = 4;
else
if (inputX > 0 && Mathf.Abs(inputX) >= Mathf.Abs(inputY))
    nextHeading = 2;
else
if (inputY < 0 && Mathf.Abs(inputY) >= Mathf.Abs(inputX))
    nextHeading = 1;
else
if (inputY > 0 && Mathf.Abs(inputY) >= Mathf.Abs(inputX))
    nextHeading = 3;
else
    nextHeading = 0;

centerDX = -tileX * tileSize + borderX - px;
centerDY = -tileY * tileSize + borderY - py;

float dx = 0;
float dy = 0;

bool useCenterDT = false;
// Idle, same heading or reversal can take effect at once. The destination moves one tile ahead
// only when the player is within tolerance of, or past, the current tile's centre in that
// direction. The destination is then clamped to the board, and it falls back to the current tile
// if the target cell is solid.
if (playerHeading == 0 || playerHeading == nextHeading ||
   (playerHeading == 1 && nextHeading == 3) ||
   (playerHeading == 3 && nextHeading == 1) ||
   (playerHeading == 2 && nextHeading == 4) ||
   (playerHeading == 4 && nextHeading == 2))
{
    dstTileX = tileX;
    dstTileY = tileY;

	switch (nextHeading)
	{
		case 0:
			break;

		case 1:
			dy = -dt * playerSpeed;
            if (centerDY <= centerTolerance)
                dstTileY = tileY - 1;
            break;
		case 2:
			dx = dt * playerSpeed;
            if (centerDX >= -centerTolerance)
                dstTileX = tileX + 1;
            break;
		case 3:
			dy = dt * playerSpeed;
            if (centerDY >= -centerTolerance)
                dstTileY = tileY + 1;
            break;
		case 4:
			dx = -dt * playerSpeed;
            if (centerDX <= centerTolerance)
                dstTileX = tileX - 1;
            break;
	}
    playerHeading = nextHeading;
    bool outOfBoard = false;
    if (dstTileX < 0)
    {
        dstTileX = 0;
        outOfBoard = true;
    }
    if (dstTileY < 0)
    {
        dstTileY = 0;
        outOfBoard = true;
    }
    if (dstTileX > 12)
    {
        dstTileX = 12;
        outOfBoard = true;
    }
    if (dstTileY > 8)
    {
        dstTileY = 8;
        outOfBoard = true;
    }
    if (board[dstTileX, dstTileY] > 0)
    {
        dstTileX = tileX;
        dstTileY = tileY;
        outOfBoard = true;
    }

    // When blocked, the player stops if already centred; otherwise it glides back to the centre.
    if (outOfBoard && (dstTileX == tileX) && (dstTileY == tileY))
    {
        if (Mathf.Abs(centerDX) < centerTolerance && Mathf.Abs(centerDY) < centerTolerance)
        {
            playerHeading = 0;
            dx = 0;
            dy = 0;
        }
        else
            useCenterDT = true;
    }

}
else
{
    // A perpendicular turn applies only when centred and not mid-step. Otherwise the player keeps
    // walking the old heading until the tile reaches the destination, then glides to the centre so
    // the next frame can turn.
    if (cnt && (dstTileX == tileX) && (dstTileY == tileY))
        playerHeading = nextHeading;

    if (nextHeading == 0 && (dstTileX == tileX) && (dstTileY == tileY))
    {
    	if (!cnt)
    		useCenterDT = true;
    }
    else
	if (playerHeading == 1)
    {
    	if (tileY > dstTileY)
			dy = -dt * playerSpeed;
        else
			useCenterDT = true;
    }
    else
	if (playerHeading == 2)
    {
    	if (tileX < dstTileX)
			dx = dt * playerSpeed;
        else
			useCenterDT = true;
    }
    else
	if (playerHeading == 3)
    {
    	if (tileY < dstTileY)
			dy = dt * playerSpeed;
        else
			useCenterDT = true;
    }
    else
	if (playerHeading == 4)
    {
    	if (tileX > dstTileX)
			dx = -dt * playerSpeed;
        else
			useCenterDT = true;
    }
}

// Moves toward the tile centre by at most dt·speed per axis without overshooting. Example: speed
// 140 at dt 0.02 is a step of 2.8; with centerDX = 5 the player moves 2.8 and has 2.2 left. An
// axis already within tolerance is not moved.
if (useCenterDT)
{
    dx = -dt * playerSpeed;
    dy = -dt * playerSpeed;

    if (centerDX < 0)
    {
        if (centerDX > dx)
           dx = centerDX;
        dx = -dx;
    }
    else
    if (centerDX < -dx)
        dx = -centerDX;

    if (centerDY < 0)
    {
        if (centerDY > dy)
           dy = centerDY;
        dy = -dy;
    }
    else
    if (centerDY < -dy)
        dy = -centerDY;

    if (Mathf.Abs(centerDX) < centerTolerance)
        dx = 0;

    if (Mathf.Abs(centerDY) < centerTolerance)
        dy = 0;
}

// Restores the stairs code. Standing centred on a stairs tile queues that stairs' LevelName for
// loading.
foreach (var objSecretStairs in objsSecretStairs)
{
    secretStairs sSecretStairs = objSecretStairs.GetComponent<secretStairs>();
    if (sSecretStairs != null && sSecretStairs.setToPlayer)
    {
        SetField(sSecretStairs.tileX, sSecretStairs.tileY, 3);
        if (sSecretStairs.tileX == tileX &&
           sSecretStairs.tileY == tileY &&
           cnt == true)
        {
            LoadLevel = sSecretStairs.LevelName;
            LoadLevelTime = 0.0f;
        }
    }
}

// Translate is given the negated deltas because world coordinates fall as tile indices rise.
transform.Translate(-dx, -dy, 0);

// No move hint while idle or without input. Otherwise arrow 1 points straight at the destination,
// and arrows 2 and 3 show a bend when a perpendicular button is held and the cell beside the
// destination is open.
if (nextHeading == 0 || playerHeading == 0)
{
    Arrow1.renderer.enabled = false;
    Arrow2.renderer.enabled = false;
    Arrow3.renderer.enabled = false;
}
else
{
int ax = tileX;
int ay = tileY;
if (dstTileX != ax || dstTileY != ay)
{
	if (dstTileX > ax) // Right
    {
        if (buttonPressed == 1 && GetField(dstTileX, dstTileY - 1) <= 0)
            ShowArrow(3, -ax * tileSize + borderX - tileSize / 2, -ay * tileSize + borderY, 0, 0);
        else
        if (buttonPressed == 3 && GetField(dstTileX, dstTileY + 1) <= 0)
            ShowArrow(2, -ax * tileSize + borderX - tileSize / 2, -ay * tileSize + borderY, 0, 0);
        else
            ShowArrow(1, -ax * tileSize + borderX - tileSize / 2, -ay * tileSize + borderY, 0, 0);
    }
    else
	if (dstTileX < ax) // Left
    {
        if (buttonPressed == 1 && GetField(dstTileX, dstTileY - 1) <= 0)
            ShowArrow(2, -ax * tileSize + borderX + tileSize / 2, -ay * tileSize + borderY, 180, 0);
        else
        if (buttonPressed == 3 && GetField(dstTileX, dstTileY + 1) <= 0)
            ShowArrow(3, -ax * tileSize + borderX + tileSize / 2, -ay * tileSize + borderY, 180, 0);
        else
            ShowArrow(1, -ax * tileSize + borderX + tileSize / 2, -ay * tileSize + borderY, 180, 0);
    }
    else
	if (dstTileY < ay) // Up
    {
        if (buttonPressed == 4 && GetField(dstTileX - 1, dstTileY) <= 0)
            ShowArrow(3, -ax * tileSize + borderX, -ay * tileSize + borderY + tileSize / 2, 0, 270);
        else
        if (buttonPressed == 2 && GetField(dstTileX + 1, dstTileY) <= 0)
            ShowArrow(2, -ax * tileSize + borderX, -ay * tileSize + borderY + tileSize / 2, 0, 270);
        else
            ShowArrow(1, -ax * tileSize + borderX, -ay * tileSize + borderY + tileSize / 2, 0, 270);
    }
    else
	if (dstTileY > ay) // Down
    {
        if (buttonPressed == 4 && GetField(dstTileX - 1, dstTileY) <= 0)
            ShowArrow(2, -ax * tileSize + borderX, -ay * tileSize + borderY - tileSize / 2, 0, 90);
        else
        if (buttonPressed == 2 && GetField(dstTileX + 1, dstTileY) <= 0)
            ShowArrow(3, -ax * tileSize + borderX, -ay * tileSize + borderY - tileSize / 2, 0, 90);
        else
            ShowArrow(1, -ax * tileSize + borderX, -ay * tileSize + borderY - tileSize / 2, 0, 90);
    }
}
}

// Animation rows per heading: idle 4, up 1, right 3, down 0, left 2 (death uses 5, set in Die).
switch (playerHeading)
{
    case 0:
    	animScript.rowNumber = 4;
        break;
    case 1:
    	animScript.rowNumber = 1;
        break;
    case 2:
    	animScript.rowNumber = 3;
        break;
    case 3:
    	animScript.rowNumber = 0;
        break;
    case 4:
    	animScript.rowNumber = 2;
        break;
}

bombPlacingTime += dt;

// A bomb needs a floor cell, a bomb in hand and 0.2 s since the last placement. The cell is marked
// 1 right away so no second bomb lands there before the bomb object reports in.
if (inputBtn && (board[tileX, tileY] == 0) && bombCount > 0 && bombPlacingTime >= 0.2f)
{
    board[tileX, tileY] = 1;

    Vector3 vec;
   	vec.x = -tileX * tileSize + borderX;
   	vec.y = -tileY * tileSize + borderY;
    vec.z = 50f;
	GameObject bmb = Instantiate(Bomb, vec, transform.rotation) as GameObject;
	bomb s = bmb.GetComponent<bomb>();
	s.Init(tileX, tileY, bombTimeout, bombRange, this.gameObject);
    if (SETTING_Sound_On)
       audio.Play();
    bombCount--;

    bombsGlobal++;

    bombPlacingTime = 0;

}

// Footsteps start when movement begins and stop when it ends, based on the previous frame's
// heading.
if (playerHeadingOld == 0 && playerHeading != 0)
{
    if (SETTING_Sound_On)
       audioFootsteps.Play();
}
else
if (playerHeadingOld != 0 && playerHeading == 0)
{
    audioFootsteps.Stop();
}

bonusTime -= dt;
// When the timer expires the next delay is drawn first, then up to 40 random cells are tried. A
// cell is taken if it is floor and at least 4 tiles away by Manhattan distance. The integer
// Random.Range excludes its maximum, so picks run 0..13 and 0..9, and off-board picks read 10 and
// are rejected.
if (bonusTime <= 0)
{
    SetBonusTime();
    bool done = false;
    int bx = 0;
    int by = 0;
    for (int tries = 40; (!done) && (tries > 0); tries--)
    {
        bx = Random.Range(0, BOARD_W + 1);
        by = Random.Range(0, BOARD_H + 1);
        if (GetField(bx, by) == 0 &&
            Mathf.Abs(bx - tileX) + Mathf.Abs(by - tileY) >= 4)
            done = true;
    }
    if (done)
    {
        bonusCount++;
        int bPick = 0;
        // Fixed cycle for spawns 1–11: bomb, fire, speed, bomb, fire, slow, bomb, fire, shield,
        // bomb, fire. The 12th spawn is fog, only without active fog, and restarts the cycle.
        // Shield and fog also need their Allow flags, or that turn places nothing.
        if (bonusCount == 1)
			bPick = 1;
        else if (bonusCount == 2)
            bPick = 2;
        else if (bonusCount == 3)
            bPick = 3;
        else if (bonusCount == 4)
            bPick = 1;
        else if (bonusCount == 5)
            bPick = 2;
        else if (bonusCount == 6)
            bPick = 6;
        else if (bonusCount == 7)
            bPick = 1;
        else if (bonusCount == 8)
            bPick = 2;
        else if (bonusCount == 9)
            bPick = 4;
        else if (bonusCount == 10)
            bPick = 1;
        else if (bonusCount == 11)
            bPick = 2;
        else if (bonusCount >= 12)
        {
            if (playerFog == 0)
                bPick = 5;
            bonusCount = 0;
        }

        if (bPick == 1)
        {
        	board[bx, by] = -2;
            Vector3 vec;
            vec.x = -bx * tileSize + borderX;
            vec.y = -by * tileSize + borderY;
            vec.z = 50;
            Instantiate(BonusBomb, vec, transform.rotation);
        }
        else
        if (bPick == 2)
        {
        	board[bx, by] = -3;
            Vector3 vec;
            vec.x = -bx * tileSize + borderX;
            vec.y = -by * tileSize + borderY;
            vec.z = 50;
            Instantiate(BonusFire, vec, transform.rotation);
        }
        else
        if (bPick == 3)
        {
        	board[bx, by] = -4;
            Vector3 vec;
            vec.x = -bx * tileSize + borderX;
            vec.y = -by * tileSize + borderY;
            vec.z = 50;
            Instantiate(BonusSpeed, vec, transform.rotation);
        }
        else
        if (bPick == 4 && AllowBonusShield)
        {
        	board[bx, by] = -5;
            Vector3 vec;
            vec.x = -bx * tileSize + borderX;
            vec.y = -by * tileSize + borderY;
            vec.z = 50;
            Instantiate(BonusShield, vec, transform.rotation);
        }
        else
        if (bPick == 5 && AllowBonusFog)
        {
        	board[bx, by] = -6;
            Vector3 vec;
            vec.x = -bx * tileSize + borderX;
            vec.y = -by * tileSize + borderY;
            vec.z = 50;
            Instantiate(BonusFog, vec, transform.rotation);
        }
        else
        if (bPick == 6)
        {
        	board[bx, by] = -7;
            Vector3 vec;
            vec.x = -bx * tileSize + borderX;
            vec.y = -by * tileSize + borderY;
            vec.z = 50;
            Instantiate(BonusSlow, vec, transform.rotation);
        }
    }
}

}

/// <summary>
/// Hides all three arrows, then places and shows the chosen one at z 5. rotY 180 flips it to point
/// left; rotZ 270 and 90 point it up and down.
/// </summary>
void ShowArrow(int aNumber, int aX, int aY, int rotY, int rotZ)
{
    Arrow1.renderer.enabled = false;
    Arrow2.renderer.enabled = false;
    Arrow3.renderer.enabled = false;
    Vector3 vec;
    vec.x = aX;
    vec.y = aY;
    vec.z = 5;
    if (aNumber == 1)
    {
		Arrow1.transform.position = vec;
		Arrow1.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		Arrow1.transform.Rotate(0, rotY, rotZ);
        Arrow1.renderer.enabled = true;
    }
    else
	if (aNumber == 2)
    {
		Arrow2.transform.position = vec;
		Arrow2.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		Arrow2.transform.Rotate(0, rotY, rotZ);
        Arrow2.renderer.enabled = true;
    }
    else
	if (aNumber == 3)
    {
		Arrow3.transform.position = vec;
		Arrow3.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		Arrow3.transform.Rotate(0, rotY, rotZ);
        Arrow3.renderer.enabled = true;
    }
}

/// <summary>
/// Adds to the score and spawns a popup at the tile. The popup drifts (DY -50) and lasts 1.5 s,
/// unlike the static 2-second combo popups.
/// </summary>
void AddScore(float posX, float posY, int amount)
{
    Score += amount;

    Vector3 vec;
    vec.x = -posX * tileSize + borderX;
    vec.y = -posY * tileSize + borderY;
    vec.z = 150;

    GameObject objScore = Instantiate(ScoreUp, vec, transform.rotation) as GameObject;
    scoreUp script = objScore.GetComponent<scoreUp>();
    script.DX = 0;
    script.DY = -50;
    script.X = 640 - vec.x - tileSize / 2 - tileSize / 5;
    script.Y = ORIG_SCREEN_H / 2f - vec.y - tileSize / 5;
    script.Text = "+" + amount.ToString();
    script.Timeout = 1.5f;
    script.init = true;
}

/// <summary>
/// Touch-stick state. osc is true once a direction is set, oscPos is the anchor rectangle, oscDir
/// uses 1 right (+x), 2 down (+y), 3 left and 4 up, and oscTime is 0 when no anchor is set.
/// </summary>
bool osc = false;
Rect oscPos;
Rect oscDirPos;
int oscDir = 0;
float oscTime = 0f;

/// <summary>
/// The widget size is 128 times the scale ratio clamped to 0.8..1.1 (102.4 to 140.8 pixels), and
/// the point is shifted by half of it. The first call anchors the stick. Later calls more than 16
/// reference units from the anchor pick a direction by the larger axis and re-anchor there. Closer
/// calls re-anchor only after 0.3 s at rest.
/// </summary>
void OSCTouch(float x, float y)
{
	int OSC_SIZE = 128;
    float scaleRatio = player.ORIG_SCREEN_H / (float)Screen.height;
    float scaleRatioScale = scaleRatio;
    if (scaleRatio < 0.8f)
        scaleRatioScale = 0.8f;
    else
    if (scaleRatio > 1.1f)
        scaleRatioScale = 1.1f;
    float scaleRatioWidth = OSC_SIZE * scaleRatioScale;
    x -= scaleRatioWidth/2f;
    y -= scaleRatioWidth/2f;
    if (oscTime == 0)
    {
        oscTime = Time.time;
        oscPos = new Rect(x, y, scaleRatioWidth, scaleRatioWidth);
    }
    else
    {
        oscDirPos = new Rect(x, y, scaleRatioWidth, scaleRatioWidth);
        float xa = Mathf.Abs(oscDirPos.x - oscPos.x) / scaleRatio;
        float ya = Mathf.Abs(oscDirPos.y - oscPos.y) / scaleRatio;
        if (xa <= 16 && ya <= 16)
        {
            if (Time.time >= oscTime + 0.3f)
            {
                oscTime = Time.time;
                oscPos = new Rect(x, y, scaleRatioWidth, scaleRatioWidth);
            }
        }
        else
        {
            osc = true;
			if (xa > ya)
            {
               if (oscDirPos.x > oscPos.x)
                    oscDir = 1;
               else
                    oscDir = 3;
            }
            else
            {
               if (oscDirPos.y > oscPos.y)
                    oscDir = 2;
               else
                    oscDir = 4;
            }
            oscTime = Time.time;
            oscPos = new Rect(x, y, scaleRatioWidth, scaleRatioWidth);
        }
    }
}

/// <summary>
/// Float Random.Range includes both bounds, so with the defaults the delay is 20..30 seconds.
/// </summary>
void SetBonusTime()
{
    bonusTime = Random.Range(BonusMinTime, BonusMaxTime);
}

bool MenuShown = false;
int  MenuStatus = 0;
float MenuTime = 0f;
bool MenuBlink = false;

/// <summary>
/// Toggles the pause menu; this is blocked while a scene load is pending. Opening sets timeScale to
/// 0, resets to the main pause screen and pauses each of the seven gameplay sounds that is playing,
/// noting it in MenuSounds. Closing stops the menu music, restores timeScale 1 and plays the noted
/// sounds again.
/// </summary>
void MenuClick()
{
   if (LoadLevel != "")
        return;
    if (!MenuShown)
    {
        if (SETTING_Sound_On)
        {
        if (victory == 1)
            audioMenuMusic.Play(66000);
        else
            audioMenuMusic.Play(220000);
        }
        MenuShown = true;
        MenuStatus = 0;
        Time.timeScale = 0;
        if (audio.isPlaying)
        {
            MenuSounds[0] = true;
            audio.Pause();
        }
        else
            MenuSounds[0] = false;
        if (audioFootsteps.isPlaying)
        {
            MenuSounds[1] = true;
           	audioFootsteps.Pause();
        }
        else
            MenuSounds[1] = false;
        if (audioCoin.isPlaying)
        {
            MenuSounds[2] = true;
           	audioCoin.Pause();
        }
        else
            MenuSounds[2] = false;
        if (audioDestroyed.isPlaying)
        {
            MenuSounds[3] = true;
           	audioDestroyed.Pause();
        }
        else
            MenuSounds[3] = false;
        if (audioDeath.isPlaying)
        {
            MenuSounds[4] = true;
           	audioDeath.Pause();
        }
        else
            MenuSounds[4] = false;
        if (audioBonus.isPlaying)
        {
            MenuSounds[5] = true;
           	audioBonus.Pause();
        }
        else
            MenuSounds[5] = false;
        if (audioCombo.isPlaying)
        {
            MenuSounds[6] = true;
           	audioCombo.Pause();
        }
        else
            MenuSounds[6] = false;
    }
    else
    {
        audioMenuMusic.Stop();
        MenuShown = false;
        Time.timeScale = 1;
        if (MenuSounds[0])
            audio.Play();
        if (MenuSounds[1])
           	audioFootsteps.Play();
        if (MenuSounds[2])
           	audioCoin.Play();
        if (MenuSounds[3])
           	audioDestroyed.Play();
        if (MenuSounds[4])
           	audioDeath.Play();
        if (MenuSounds[5])
           	audioBonus.Play();
        if (MenuSounds[6])
           	audioCombo.Play();
    }
}

/// <summary>
/// Called for several GUI events per frame, so timers only advance on Repaint events, once per
/// frame.
/// </summary>
void OnGUI()
{
    // Loading sequence: the menu sound plays on the first pass, and real time then accumulates
    // until 0.25 s, when the scene loads. The time is then set to -1000 so the load does not fire
    // again.
    if (LoadLevel != "")
    {
        MenuShown = false;
        if (LoadLevelTime == 0)
        {
            if (SETTING_Sound_On)
				audioMenu.Play();
        }
        else if (LoadLevelTime >= 0.25f)
        {
            Time.timeScale = 1.0f;
            Application.LoadLevel(LoadLevel);
            LoadLevelTime = -1000;
        }
        if (Event.current.type == EventType.Repaint)
            LoadLevelTime = LoadLevelTime + (GlobalTime - GlobalTimeOld);
    }

Matrix4x4 tmp = GUI.matrix;
// Scales reference-unit drawing to the screen height. deltaXRaw (the same value as in Update) is
// added to x coordinates to centre the 1280-wide layout.
Vector3 scaleVector = new Vector3(Screen.height / player.ORIG_SCREEN_H, Screen.height / player.ORIG_SCREEN_H, 1.0f);

float sw = Screen.width / 1280;
float deltaXRaw  = (Screen.width / (Screen.height / player.ORIG_SCREEN_H) - 1280) / 2f;

Matrix4x4 rotMatrix = Matrix4x4.TRS(new Vector3((sw - scaleVector.y) / 2560f, 0, 0), Quaternion.identity, scaleVector);
GUI.matrix = rotMatrix;

if (playerFog == 1)
{
    // A 3000-unit fog texture centred on the player, in the same world-to-GUI mapping the popups
    // use.
    GUI.DrawTexture(new Rect(640 - transform.position.x - 1500 + deltaXRaw, player.ORIG_SCREEN_H / 2f - transform.position.y - 1500, 3000, 3000), TexFog);
}

GUI.matrix = tmp;

// The menu icon uses the left half of TexMenu normally and the right half while the menu is shown.
if (MenuShown)
    GUI.DrawTextureWithTexCoords(new Rect(Screen.width - scaleVector.y * 80f, 0, scaleVector.y * 64f, scaleVector.y * 64f), TexMenu, new Rect(50f / 100f, 0f / 100f, 50f / 100f, 100f / 100f), true);
else
    GUI.DrawTextureWithTexCoords(new Rect(Screen.width - scaleVector.y * 80f, 0, scaleVector.y * 64f, scaleVector.y * 64f), TexMenu, new Rect(0f / 100f, 0f / 100f, 50f / 100f, 100f / 100f), true);


GUI.matrix = rotMatrix;

GUI.skin = skinScore1;
GUI.DrawTexture(new Rect(0,0,64,64), TexScore);
GUI.Label(new Rect(64, 17, 100, 30), Score.ToString());
if (victoryStarAdd > 0 && victoryTime >= 3.5f)
{
    int nextStars = main.SETTING_Stars;
    float scls = 0;

    if (victoryTime <= 4.0f && victoryStarAdd >= 3)
    {
        scls = 0.25f - Mathf.Abs(3.75f - victoryTime);
        scls *= 6.0f;
        if (victoryTime >= 3.75f)
            nextStars++;
    }
    else
    if (victoryTime <= 4.5f && victoryStarAdd >= 2)
    {
        if (victoryStarAdd == 3)
            nextStars++;
        scls = 0.25f - Mathf.Abs(4.25f - victoryTime);
        scls *= 6.0f;
        if (victoryTime >= 4.25f)
            nextStars++;
    }
    else
    if (victoryTime <= 5.0f && victoryStarAdd >= 1)
    {
        if (victoryStarAdd == 2)
            nextStars++;
        else
        if (victoryStarAdd == 3)
            nextStars += 2;
        scls = 0.25f - Mathf.Abs(4.75f - victoryTime);
        scls *= 6.0f;
        if (victoryTime >= 4.75f)
            nextStars++;
    }

    GUI.DrawTexture(new Rect(-2 - scls * 32, player.ORIG_SCREEN_H - 75 - scls * 32, 64 + scls * 64, 64 + scls * 64), TexStar);
    GUI.Label(new Rect(64, player.ORIG_SCREEN_H - 56, 100, 30), nextStars.ToString());
    if (victoryTime >= 5.0f)
        victoryStarAdd = 0;
}
else
{
    GUI.DrawTexture(new Rect(-2, player.ORIG_SCREEN_H - 75, 64, 64), TexStar);
    GUI.Label(new Rect(64, player.ORIG_SCREEN_H - 56, 100, 30), main.SETTING_Stars.ToString());
}

if (LevelNameTimout > 0)
{
    if (Event.current.type == EventType.Repaint)
        LevelNameTimout -= Time.deltaTime;
    // Between 7 and 6 the alpha rises at 2 per second, reaching 1 by 6.5, and is clamped to 0..1.
    if (LevelNameTimout <= 7)
    {
        if (LevelNameTimout > 6)
            LevelNameAlpha = (7 - LevelNameTimout) * 2;
        if (LevelNameTimout < 0.3f)
            LevelNameAlpha = LevelNameTimout / 2;
        if (LevelNameAlpha > 1) LevelNameAlpha = 1;
        if (LevelNameAlpha < 0) LevelNameAlpha = 0;
        GUI.skin = skinLevel1;
        string arInvLevelName = "";
        UnityArabicSupport.ArabicFixer.Fix(LevelName); // arabic chars
        string arInvLevelName2 = "";
        UnityArabicSupport.ArabicFixer.Fix(SecretLevelName); // arabic chars

        string thisLevel = Application.loadedLevelName;
        Texture tex = null;

        float levelGfxY = 0;
        // Each atlas stacks eight banners. The scene name picks the atlas and a row at levelGfxY
        // with height 1/8, e.g. level13 uses row 5 of TexLevels20.
        float levelGfxH = 1.0f / 8.0f;
        if (thisLevel == "level11") {
            tex = ArabTextures.TexLevels20;
            levelGfxY = 7 * levelGfxH;
        }
        else
        if (thisLevel == "level12") {
            tex = ArabTextures.TexLevels20;
            levelGfxY = 6 * levelGfxH;
        }
        else
        if (thisLevel == "level13") {
            tex = ArabTextures.TexLevels20;
            levelGfxY = 5 * levelGfxH;
        }
        else
        if (thisLevel == "level14") {
            tex = ArabTextures.TexLevels20;
            levelGfxY = 4 * levelGfxH;
        }
        else
        if (thisLevel == "level15") {
            tex = ArabTextures.TexLevels20;
            levelGfxY = 3 * levelGfxH;
        }
        else
        if (thisLevel == "level16") {
            tex = ArabTextures.TexLevels20;
            levelGfxY = 2 * levelGfxH;
        }
        else
        if (thisLevel == "level17") {
            tex = ArabTextures.TexLevels20;
            levelGfxY = 1 * levelGfxH;
        }
        else
        if (thisLevel == "level18") {
            tex = ArabTextures.TexLevels20;
            levelGfxY = 0 * levelGfxH;
        }
        else
        if (thisLevel == "level19") {
            tex = ArabTextures.TexLevels28;
            levelGfxY = 7 * levelGfxH;
        }
        else
        if (thisLevel == "level21") {
            tex = ArabTextures.TexLevels28;
            levelGfxY = 6 * levelGfxH;
        }
        else
        if (thisLevel == "level22") {
            tex = ArabTextures.TexLevels28;
            levelGfxY = 5 * levelGfxH;
        }
        else
        if (thisLevel == "level23") {
            tex = ArabTextures.TexLevels28;
            levelGfxY = 4 * levelGfxH;
        }
        else
        if (thisLevel == "level24") {
            tex = ArabTextures.TexLevels28;
            levelGfxY = 3 * levelGfxH;
        }
        else
        if (thisLevel == "level25") {
            tex = ArabTextures.TexLevels28;
            levelGfxY = 2 * levelGfxH;
        }
        else
        if (thisLevel == "level26") {
            tex = ArabTextures.TexLevels28;
            levelGfxY = 1 * levelGfxH;
        }
        else
        if (thisLevel == "level27") {
            tex = ArabTextures.TexLevels28;
            levelGfxY = 0 * levelGfxH;
        }
        else
        if (thisLevel == "level28") {
            tex = ArabTextures.TexLevels36;
            levelGfxY = 7 * levelGfxH;
        }
        else
        if (thisLevel == "level29") {
            tex = ArabTextures.TexLevels36;
            levelGfxY = 6 * levelGfxH;
        }
        else
        if (thisLevel == "level31") {
            tex = ArabTextures.TexLevels36;
            levelGfxY = 5 * levelGfxH;
        }
        else
        if (thisLevel == "level32") {
            tex = ArabTextures.TexLevels36;
            levelGfxY = 4 * levelGfxH;
        }
        else
        if (thisLevel == "level33") {
            tex = ArabTextures.TexLevels36;
            levelGfxY = 3 * levelGfxH;
        }
        else
        if (thisLevel == "level34") {
            tex = ArabTextures.TexLevels36;
            levelGfxY = 2 * levelGfxH;
        }
        else
        if (thisLevel == "level35") {
            tex = ArabTextures.TexLevels36;
            levelGfxY = 1 * levelGfxH;
        }
        else
        if (thisLevel == "level36") {
            tex = ArabTextures.TexLevels36;
            levelGfxY = 0 * levelGfxH;
        }
        else
        if (thisLevel == "level37") {
            tex = ArabTextures.TexLevels44;
            levelGfxY = 7 * levelGfxH;
        }
        else
        if (thisLevel == "level38") {
            tex = ArabTextures.TexLevels44;
            levelGfxY = 6 * levelGfxH;
        }
        else
        if (thisLevel == "level39") {
            tex = ArabTextures.TexLevels44;
            levelGfxY = 5 * levelGfxH;
        }
        else
        if (thisLevel == "level41") {
            tex = ArabTextures.TexLevels44;
            levelGfxY = 4 * levelGfxH;
        }
        else
        if (thisLevel == "level42") {
            tex = ArabTextures.TexLevels44;
            levelGfxY = 3 * levelGfxH;
        }
        else
        if (thisLevel == "level43") {
            tex = ArabTextures.TexLevels44;
            levelGfxY = 2 * levelGfxH;
        }
        else
        if (thisLevel == "level44") {
            tex = ArabTextures.TexLevels44;
            levelGfxY = 1 * levelGfxH;
        }
        else
        if (thisLevel == "level45") {
            tex = ArabTextures.TexLevels44;
            levelGfxY = 0 * levelGfxH;
        }
        else
        if (thisLevel == "level46") {
            tex = ArabTextures.TexLevels52;
            levelGfxY = 7 * levelGfxH;
        }
        else
        if (thisLevel == "level47") {
            tex = ArabTextures.TexLevels52;
            levelGfxY = 6 * levelGfxH;
        }
        else
        if (thisLevel == "level48") {
            tex = ArabTextures.TexLevels52;
            levelGfxY = 5 * levelGfxH;
        }
        else
        if (thisLevel == "level49") {
            tex = ArabTextures.TexLevels52;
            levelGfxY = 4 * levelGfxH;
        }
        else
        if (thisLevel == "level50") {
            tex = ArabTextures.TexLevels52;
            levelGfxY = 3 * levelGfxH;
        }
        else
        if (thisLevel == "leBel13") {
            tex = ArabTextures.TexLevels12;
            levelGfxY = 7 * levelGfxH;
        }
        else
        if (thisLevel == "leBel25") {
            tex = ArabTextures.TexLevels12;
            levelGfxY = 6 * levelGfxH;
        }
        else
        if (thisLevel == "leBel38") {
            tex = ArabTextures.TexLevels12;
            levelGfxY = 5 * levelGfxH;
        }
        else
        if (thisLevel == "leBel39") {
            tex = ArabTextures.TexLevels12;
            levelGfxY = 4 * levelGfxH;
        }
        else
        if (thisLevel == "leBel45") {
            tex = ArabTextures.TexLevels12;
            levelGfxY = 3 * levelGfxH;
        }
        else
        if (thisLevel == "leBel48") {
            tex = ArabTextures.TexLevels12;
            levelGfxY = 2 * levelGfxH;
        }
        else
        if (thisLevel == "leCel48") {
            tex = ArabTextures.TexLevels12;
            levelGfxY = 1 * levelGfxH;
        }
        else
        if (thisLevel == "leDel48") {
            tex = ArabTextures.TexLevels12;
            levelGfxY = 0 * levelGfxH;
        }
        // Draws the chosen banner 720×90, centred horizontally in the reference layout.
        GUI.DrawTextureWithTexCoords(new Rect(640 + deltaXRaw - 360, player.ORIG_SCREEN_H / 2f - 35, 720, 90), tex, new Rect(0, levelGfxY, 1f, levelGfxH), true);
    }
}

GUI.matrix = tmp;

if (MenuShown)
{

    if (victory == 1)
    {
    // victoryTime continues from gameplay, where the menu opened at 3 s, and advances here on real
    // time because timeScale is 0.
    if (Event.current.type == EventType.Repaint)
        victoryTime += GlobalTime - GlobalTimeOld;
    GUI.DrawTextureWithTexCoords(new Rect(Screen.width / 2 - scaleVector.y * 256f, Screen.height / 2 - scaleVector.y * 256f, scaleVector.y * 512f, scaleVector.y * 512f), TexMenuVictory, new Rect(0f / 100f, 0f / 100f, 100f / 100f, 100f / 100f), true);
   	int showScore = 0;
    // The score counts up from 3.5 s at Score/1.5 per second and shows in full from 4.5 s.
    // Example: Score 300 at 4.0 s shows round(200 × 0.5) = 100.
    if (victoryTime >= 4.5f)
    	showScore = Score;
    else
    if (victoryTime >= 3.5f)
        showScore = Mathf.RoundToInt(((float)Score / 1.5f) * ((float)victoryTime - 3.5f));
    GUI.matrix = rotMatrix;
    GUI.skin = skinScore2;
    GUI.Label(new Rect(440 + deltaXRaw, 377, 100, 30), showScore.ToString());
    // Stars are revealed at 3.5, 4.0 and 4.5 s when the score meets each threshold, at most one
    // step per GUI event. The first step compares with the stars saved for this level, setting
    // victoryStarAdd for the HUD animation: saved 1 with all three thresholds met adds 2.
    if (victoryTime >= 3.5f && Score >= Score1Star && victoryStars < 1)
    {
        int stars = PlayerPrefs.GetInt("level" + Application.loadedLevelName.Substring(5), 0);
        if (stars < 3 && Score >= Score3Stars)
            victoryStarAdd = 3 - stars;
      	else
        if (stars < 2 && Score >= Score2Stars)
            victoryStarAdd = 2 - stars;
        else
        if (stars < 1)
            victoryStarAdd = 1;
        victoryStars = 1;
        if (SETTING_Sound_On)
            audioStar.Play();
    }
    else
    if (victoryTime >= 4.0f && Score >= Score2Stars && victoryStars < 2)
    {
        victoryStars = 2;
        if (SETTING_Sound_On)
            audioStar.Play();
    }
    else
    if (victoryTime >= 4.5f && Score >= Score3Stars && victoryStars < 3)
    {
        victoryStars = 3;
        if (SETTING_Sound_On)
            audioStar.Play();
    }
    else
    if (victoryTime >= 5f && !victorySet)
    {
        // Saves once, from 5 s on. Clearing the highest unlocked level unlocks the next. Only
        // stars above the saved count are added to the global total, and the new count is stored.
        victorySet = true;
        
        int levelVictorious = int.Parse(Application.loadedLevelName.Substring(5));
        if (levelVictorious == main.SETTING_Max_Level)
        {
            main.SETTING_Max_Level++;
        }

        int stars2 = PlayerPrefs.GetInt("level" + levelVictorious.ToString(), 0);
        if (stars2 < victoryStars)
        {
        	main.SETTING_Stars += (victoryStars - stars2);
            PlayerPrefs.SetInt("level" + levelVictorious.ToString(), victoryStars);
        }
        main.UpdateStars();
    }
    if (victoryStars >= 1)
        GUI.DrawTexture(new Rect(440 + deltaXRaw, 235, 128, 128), TexStar);
    if (victoryStars >= 2)
        GUI.DrawTexture(new Rect(576 + deltaXRaw, 235, 128, 128), TexStar);
    if (victoryStars >= 3)
        GUI.DrawTexture(new Rect(707 + deltaXRaw, 235, 128, 128), TexStar);

GUI.matrix = tmp;

    }
    else
    {
	// On the main pause screen, the top and bottom halves of TexMenuIngame alternate every 0.6
	// real seconds. Statuses 1 and 2 show the two halves of the confirmation texture.
	if (MenuStatus == 0)
    {
        if (Event.current.type == EventType.Repaint)
            MenuTime += GlobalTime - GlobalTimeOld;
        while (MenuTime >= 0.6f)
        {
            MenuBlink = !MenuBlink;
            MenuTime -= 0.6f;
        }
        if (MenuBlink)
	    	GUI.DrawTextureWithTexCoords(new Rect(Screen.width / 2 - scaleVector.y * 256f, Screen.height / 2 - scaleVector.y * 64f, scaleVector.y * 512f, scaleVector.y * 256f), TexMenuIngame, new Rect(0f / 100f, 0f / 100f, 100f / 100f, 50f / 100f), true);
   		else
	    	GUI.DrawTextureWithTexCoords(new Rect(Screen.width / 2 - scaleVector.y * 256f, Screen.height / 2 - scaleVector.y * 64f, scaleVector.y * 512f, scaleVector.y * 256f), TexMenuIngame, new Rect(0f / 100f, 50f / 100f, 100f / 100f, 50f / 100f), true);
    }
    else
	if (MenuStatus == 1)
         GUI.DrawTextureWithTexCoords(new Rect(Screen.width / 2 - scaleVector.y * 256f, Screen.height / 2 - scaleVector.y * 64f, scaleVector.y * 512f, scaleVector.y * 256f), TexMenuIngameConfirm, new Rect(0f / 100f, 50f / 100f, 100f / 100f, 50f / 100f), true);
    else
	if (MenuStatus == 2)
         GUI.DrawTextureWithTexCoords(new Rect(Screen.width / 2 - scaleVector.y * 256f, Screen.height / 2 - scaleVector.y * 64f, scaleVector.y * 512f, scaleVector.y * 256f), TexMenuIngameConfirm, new Rect(0f / 100f, 0f / 100f, 100f / 100f, 50f / 100f), true);
    }
}
}

/// <summary>
/// Compares 2D Euclidean distance in x and y only; z is ignored, so objects at different depths
/// still collide.
/// </summary>
bool InRange(Vector3 src, Vector3 dst, float range)
{
    return (Mathf.Sqrt((src.x - dst.x) * (src.x - dst.x) + (src.y - dst.y) * (src.y - dst.y)) <= range);
}

}
