/*
 * Main menu: a horizontally scrolling strip of one title page and four level-select pages, plus
 * slide-in border panels, help overlays, hints and an exit fade. Start restores saved settings and
 * progress from PlayerPrefs. Update advances the timers, runs the page slide and quit sequence,
 * and turns taps or clicks into actions. OnGUI draws everything from the same shared fields, so
 * the two must agree on layout numbers. Both work in a 1280x752 design space scaled by screen
 * height, with a side margin added on wider screens. The static page index and progress fields
 * outlive scene loads, so returning from a level reopens the same page.
 */
using System.Timers;
using UnityEngine;
using System;

public class main : MonoBehaviour {
	/// <summary>
	/// Current page: 0 is the title page, 1 to 4 are the level pages starting at levels 11, 21, 31
	/// and 41. It changes only when a slide finishes.
	/// </summary>
	private static int menuScreen = 0;
	/// <summary>
	/// Horizontal scroll in design units. Page k sits at k * 1650, so page 2 is at 3300.
	/// </summary>
	private static float menuScreensOffset = 0; //Screen offset in pixels - 1650 pixels per screen
	public GameObject ground;
	public Texture TexGui1; //top left
	public Texture TexGui2;	//top right
	public Texture TexGui3;	//bottom left
	public Texture TexGui4;	//bottom right
	
	public Texture TexMenu; //exit, back, buttons
	public Texture TexBoxes; // Level boxes
	public Texture TexLevels1; // Levels 11-19
	public Texture TexLevels2; // Levels 21-29
	public Texture TexLevels3; // Levels 31-39
	public Texture TexLevels4; // Levels 41-49
	public Texture TexMenuJoy;
	public Texture TexMenuFS;
	
	public GUISkin skinText;
	
	public Texture TexHelp0;
	public Texture TexHelp1;
	public Texture TexHelp2;
	
	private AudioSource audioMusic;
	private AudioSource audioClick;
	private AudioSource audioMenu;
	
	private Boolean IOS;
	private Boolean MAC;
	public static int SETTING_Stars = 0;
	
	/// <summary>
	/// Extra inset, in design units, for the back and forward arrows on screens no wider than 4:3.
	/// It is 20 there and 0 otherwise, and the arrow hit boxes shift by the same amount.
	/// </summary>
	private float Ratio43border = 0;
			
	/// <summary>
	/// Slide state: menuMove is the distance still to travel in slide units, and zero means idle.
	/// menuMoved is the distance covered so far and menuMovedScreen is the page to settle on.
	/// menuBack marks a short bounce that returns to where it started.
	/// </summary>
	private float menuMove = 0;
	private Boolean menuMoveRight;
	private float menuMoved = 0;
	private int menuMovedScreen = 0;
	private Boolean menuBack = false;
	
	/// <summary>
	/// Zero while the menu is active. Once exit is tapped it counts up from 1 in seconds and drives
	/// the fade-out.
	/// </summary>
	private float quitting = 0;
	
	/// <summary>
	/// 0 shows no help, 1 shows the first help image and 2 the second. Each tap advances it until
	/// it wraps back to 0.
	/// </summary>
	private int help = 0;
	private int debugClicks = 0;
	private float debugClickTime = 0;
	
	private int arrowAnim = 0;
	private float arrowAnimTime = 0;

	/// <summary>
	/// Level number waiting to load; 0 means none. LoadLevelTime counts seconds since the level was
	/// chosen.
	/// </summary>
	private int LoadLevel = 0;
	private float LoadLevelTime = 0;
	
	/// <summary>
	/// Vertical offset of the border panels in design units. It starts off-screen at 120, rests at
	/// 24, and grows again while quitting or loading.
	/// </summary>
	private float initPos = 120;
	
	private float HintTimeout = 0;
	private string HintText = "";
	private Vector2 HintPos;
	
	public static int SETTING_Max_Level = 11;
	
	/// <summary>
	/// Star totals needed to open pages 2, 3 and 4.
	/// </summary>
	public static int STARS1 = 18;
	public static int STARS2 = 36;
	public static int STARS3 = 54;

	private const string _interstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	// Use this for initialization
	void Start () {
		// menuScreen is static, so re-entering the scene rebuilds the scroll from it. Page 2, for
		// example, gives 3300.
		menuScreensOffset = menuScreen * 1650;
		
		menuMove = 0;
				
		UpdateScreenPos();
		
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		
		Time.timeScale = 1;
		
		// The three AudioSources are taken by component order: music, then click, then page-slide
		// sound. The object must carry at least three.
		Component[] sounds = GetComponents<AudioSource>();
		audioMusic = (AudioSource)sounds[0];
		audioClick = (AudioSource)sounds[1];
		audioMenu = (AudioSource)sounds[2];
		
		// Defaults are used when nothing is saved yet: level 11 unlocked, no stars, sound on, tilt
		// off, on-screen control on the right.
		SETTING_Max_Level = PlayerPrefs.GetInt("MAX_LEVEL", 11);
		SETTING_Stars = PlayerPrefs.GetInt("STARS", 0);
		// Recounts stars from the per-level records and may raise the unlocked level before
		// anything is drawn.
		UpdateStars();
		
		player.SETTING_Sound_On = PlayerPrefs.GetInt("SOUND", 1) == 1;
		player.SETTING_Use_Accelerometer = PlayerPrefs.GetInt("TILT", 0) == 1;
		player.SETTING_OSC_RIGHT = PlayerPrefs.GetInt("OSC", 1) == 1;
		
		if (player.SETTING_Sound_On) {
			audioMusic.Play();
		}
		
		// gameStarted is static, so the control hint appears only on the first load of this scene
		// in a run. ShowControlHint sets 5 seconds, and the extra 2 make it 7.
		if (!gameStarted) {
			gameStarted = true;
			ShowControlHint();
			HintTimeout += 2f;
		}
		// Screens no wider than 4:3 (for example 1024x768, ratio 1.333) get an 800-unit reference
		// height and the 20-unit arrow inset. Wider screens use 752 and no inset.
		if ((float)Screen.width / Screen.height <= 4f / 3f) {
			player.ORIG_SCREEN_H = 800f;
			player.ORIG_SCREEN_RATIO43 = true;
			Ratio43border = 20f;
		} else {
			player.ORIG_SCREEN_H = 752f;
			player.ORIG_SCREEN_RATIO43 = false;
			Ratio43border = 0f;
		}
		// Requests an interstitial ad and then shows it right away, through the native ad plugin
		// class.
		MoPubAndroid.requestInterstitalAd( _interstitialAdUnitId);
		MoPubAndroid.showInterstitalAd();
	}
	
	/// <summary>
	/// Moves this object and the ground by different fractions of the scroll to give parallax. One
	/// page (1650) moves this object 16.5 units and the ground 11.
	/// </summary>
	private void UpdateScreenPos() {
		Vector3 screenPos = new Vector3(32f - menuScreensOffset/100, 0, 120);
		Vector3 groundPos = new Vector3(menuScreensOffset/150, 0, -216.5725f);
		
		transform.position = screenPos;
		ground.transform.position = groundPos;
	}
	
	/// <summary>
	/// Picks the hint strip that matches the current control scheme and anchors it near the bottom
	/// centre for 5 seconds.
	/// </summary>
	private void ShowControlHint() {
		if (player.SETTING_Use_Accelerometer) {
			HintText = "1";
		} else {
			HintText = "2";
		}
		HintPos = new Vector2(0, 560);
		HintTimeout = 5f;
	}
	/// <summary>
	/// Thresholds are compared with the star total held on entry, before it is recomputed. A page
	/// unlocks only if the player has reached exactly the first level past it; for example, 20 with
	/// at least 18 stars becomes 21.
	/// </summary>
	public static void UpdateStars() {
		if (SETTING_Stars >= STARS1 && SETTING_Max_Level == 20) {
			SETTING_Max_Level = 21;
		}
		if (SETTING_Stars >= STARS2 && SETTING_Max_Level == 30) {
			SETTING_Max_Level = 31;
		}
		if (SETTING_Stars >= STARS3 && SETTING_Max_Level == 40) {
			SETTING_Max_Level = 41;
		}
		// Rebuilds the total by summing the stored star count of each level on all four pages.
		// Missing records count as 0.
		SETTING_Stars = 0;
		for (int i = 11; i <= 19; i++) {
			SETTING_Stars += PlayerPrefs.GetInt("level" + i, 0);
		}
		for (int i = 21; i <= 29; i++) {
			SETTING_Stars += PlayerPrefs.GetInt("level" + i, 0);
		}
		for (int i = 31; i <= 39; i++) {
			SETTING_Stars += PlayerPrefs.GetInt("level" + i, 0);
		}
		for (int i = 41; i <= 50; i++) {
			SETTING_Stars += PlayerPrefs.GetInt("level" + i, 0);
		}
		// Saves both values back so they survive restarts.
		PlayerPrefs.SetInt("STARS", SETTING_Stars);
		PlayerPrefs.SetInt("MAX_LEVEL", SETTING_Max_Level);
	}
	
	/// <summary>
	/// Every listed property must match; any single difference, or a null texture, returns false.
	/// </summary>
	public static Boolean isErrorImage(Texture tex) {
		return tex != null && tex.name == "" && tex.height == 8 && tex.width == 8 && tex.filterMode == FilterMode.Bilinear && tex.anisoLevel == 1 && tex.wrapMode == TextureWrapMode.Repeat && tex.mipMapBias == 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Cycles the arrow frame 0, 1, 2 every 0.15 s. The loop catches up after long frames: a
		// 0.35 s frame takes two steps and leaves 0.05 s.
		arrowAnimTime += Time.deltaTime;
		while (arrowAnimTime >= 0.15f) {
			arrowAnimTime -= 0.15f;
			if (arrowAnim == 0) {
				arrowAnim = 1;
			} else if (arrowAnim == 1) {
				arrowAnim = 2;
			} else {
				arrowAnim = 0;
			}
		}
		
		// While quitting, input is ignored. From 1.5 onward the panels slide away at 360 units/s
		// and the music fades 2 per second. The app quits once the counter reaches 2, that is one
		// second after the tap.
		if (quitting > 0) {
			quitting += Time.deltaTime;
			if (quitting >= 1.5) {
				initPos += 360 * Time.deltaTime;

				audioMusic.volume -= 2f * Time.deltaTime;
			}
			if (quitting >= 2) {
				audioMusic.volume = 0;
				Application.Quit();
			}
			return;
		}
		// Slides the panels in at 160 units/s. From 120 they reach 24 in 0.6 s; OnGUI hides the
		// menu until then.
		if (initPos > 24) {
			initPos -= 160 * Time.deltaTime;
			if (initPos < 24) {
				initPos = 24;
			}
		}
		
		// A slide in progress blocks all input and hides any hint. A normal slide covers 22 units
		// at 70 per second, so one page takes about 0.31 s.
		if (menuMove != 0) {
			HintTimeout = 0;
			
			float amount = 70 * Time.deltaTime;
			if (menuBack) {
				amount /= 2;
			}
			// The final step is clipped so the total is exactly menuMove. Only then does
			// menuScreen change to the target page.
			if (menuMoved + amount > menuMove) {
				amount = menuMove - menuMoved;
				menuMove = 0;
				menuScreen = menuMovedScreen;
			}
			
			menuMoved += amount;
			if (!menuMoveRight) {
				amount = -amount;
			}
			// 75 design units per slide unit, so 22 units scroll exactly one 1650-unit page. A
			// 2-unit bounce moves 150.
			menuScreensOffset += 75 * amount;
			UpdateScreenPos();
			// A finished bounce reverses direction and plays the same distance back, ending at the
			// starting page.
			if (menuMove == 0 && menuBack) {
				menuBack = false;
				menuMove = menuMoved;
				menuMoveRight = !menuMoveRight;
				menuMoved = 0f;
            }
			return;
		}
		
		int i = 0;
		float pos1 = 0;
		float pos2 = 0;
		
		// ratio43 converts screen pixels to design units, so a design value divided by it is in
		// pixels. At a height of 1504 it is 0.5, and 120 units becomes 240 px.
		float ratio43 = 752f / Screen.height;
		// Side margin: width in design units minus 1280, halved, then converted to pixels. For
		// 1920x1080 that is (1337 - 1280) / 2 = 28.4 units, or about 40.9 px.
		float border169 = (Screen.width /
                           ((float)Screen.height /
                          752f) - 1280f) / 2f;
		border169 /= ratio43;
		
		// Escape goes back one page; on the title page it does nothing.
		if (Input.GetKeyDown(KeyCode.Escape) && menuScreen > 0) {
			if (player.SETTING_Sound_On) {
				audioClick.Play(); 
			}
			MoveMenu(22, false, menuScreen-1);
			return;
		}
		
		Boolean mouseDown = Input.GetMouseButtonDown(0);
		// A mouse click is handled as an extra pass before the touches. The i-- and i++ cancel
		// out, so touch indexing still starts at 0.
		while (i < Input.touchCount || mouseDown) {
			Touch touch;
			// -1 marks an input with no new press, such as a touch that is not in its Began phase.
			// Such inputs are skipped.
			pos1 = -1;
			
			if (mouseDown) {
				mouseDown = false;
				i--;
				pos1 = Input.mousePosition.x;
				// Y is flipped so pos2 counts down from the top, matching GUI coordinates.
				pos2 = Screen.height - Input.mousePosition.y;
			} else {
				touch  = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began) {
					pos1 = touch.position.x;
					pos2 = Screen.height - touch.position.y;
				}
			}
			i++;
			
			if (pos1 != -1) {
				// While help is open, any press only advances or closes it.
				if (help == 1) {
					help = 2;
					if (player.SETTING_Sound_On) {
						audioClick.Play(); 
					}
					return;
				} else if (help == 2) {
					help = 0;
					if (player.SETTING_Sound_On) {
						audioClick.Play(); 
					}
					return;
				}
				
				// Corner buttons are 120 design units square and do not depend on the page. The
				// exit button exists only when IOS is false.
				if (!IOS && pos1 >= Screen.width - 120 / ratio43 && pos2 >= Screen.height - 120 / ratio43) {	//exit pressed
					if (player.SETTING_Sound_On) {
						audioClick.Play(); 
					}
					quitting = 1;
					return;
				} else if (pos1 <= 120 / ratio43 && pos2 >= Screen.height - 120 / ratio43) {	//help pressed
					if (player.SETTING_Sound_On) {
						audioClick.Play(); 
					}
					help = 1;
					return;
				} else {
					// Corner-tap counter: counts 0 and 2 advance in the bottom-left zone, 1 and 3
					// in the top-right zone. Each accepted step resets the timer to 1, and
					// reaching 4 turns on the player's FPS flag. The timer is reduced only here,
					// when a press arrives.
					debugClickTime -= Time.deltaTime;
					if (debugClickTime <= 0) {
						debugClicks = 0;
					}
					
					if (pos1 <= 100 / ratio43 && pos2 >= Screen.height - 100 / ratio43) {
						if (debugClicks == 0 || (debugClicks == 2 && debugClickTime > 0)) {
							debugClicks++;
							debugClickTime = 1;
						}
					} else if (pos1 >= Screen.width - 100 / ratio43 && pos2 <= 100 / ratio43) {
						if (debugClicks == 1 || debugClicks == 3) {
							if (debugClickTime > 0) {
								debugClicks++;
								debugClickTime = 1;
								if (debugClicks == 4) {
									player.SETTING_FPS = true;
								}
							}
						}
					}
					
					// Title-page hit boxes are in design units measured from the left margin.
					if (menuScreen == 0) {
						if (pos1 - border169 >= 539 / ratio43 && pos1 - border169 <= 743 / ratio43 && pos2 >= 169 / ratio43 && pos2 <= 366 / ratio43) {	//story pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
							}
							MoveMenu(22, true, 1);
							return;
						}
						// Toggles sound and saves it. The click plays in both branches, so it is
						// heard while turning sound off too.
						if (pos1 - border169 >= 320 / ratio43 && pos1 - border169 <= 416 / ratio43 && pos2 >= 386 / ratio43 && pos2 <= 479 / ratio43) {	//sound pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
								player.SETTING_Sound_On = false;
								audioMusic.Stop(); 
								PlayerPrefs.SetInt("SOUND", 0);
								HintText = "3";
								HintPos = new Vector2(-270, 485);
								HintTimeout = 4f;
							} else {
								audioClick.Play(); 
								player.SETTING_Sound_On = true;
								audioMusic.Play(); 
								PlayerPrefs.SetInt("SOUND", 1);
								HintText = "4";
								HintPos = new Vector2(-270, 485);
								HintTimeout = 4f;
							}
							return;
						}
						// Toggles tilt control, saves it, and shows the matching control hint.
						if (pos1 - border169 >= 570 / ratio43 && pos1 - border169 <= 707 / ratio43 && pos2 >= 437 / ratio43 && pos2 <= 560 / ratio43) {	//accel pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
							}
							if (player.SETTING_Use_Accelerometer) {
								player.SETTING_Use_Accelerometer = false;
								PlayerPrefs.SetInt("TILT", 0);
								ShowControlHint();
							} else {
								player.SETTING_Use_Accelerometer = true;
								PlayerPrefs.SetInt("TILT", 1);
								ShowControlHint();
							}
							return;
						}
						// The same spot has two uses. Where MAC is false it swaps the on-screen
						// control side, but only when tilt is off. Where MAC is true it toggles
						// fullscreen at the current resolution.
						if (pos1 - border169 >= 826 / ratio43 && pos1 - border169 <= 991 / ratio43 && pos2 >= 386 / ratio43 && pos2 <= 480 / ratio43) {	//joy pressed
							if (!MAC) {
								if (!player.SETTING_Use_Accelerometer) {
									if (player.SETTING_Sound_On) {
										audioClick.Play(); 
									}
									if (player.SETTING_OSC_RIGHT) {
										player.SETTING_OSC_RIGHT = false;
										PlayerPrefs.SetInt("OSC", 0);
										HintText = "5";
										HintPos = new Vector2(270, 485);
										HintTimeout = 4f;
									} else {
										player.SETTING_OSC_RIGHT = true;
										PlayerPrefs.SetInt("OSC", 1);
										HintText = "6";
										HintPos = new Vector2(270, 485);
										HintTimeout = 4f;
									}
								}
							}  else {
								if (player.SETTING_Sound_On) {
									audioClick.Play();
								}
								Screen.SetResolution(Screen.width, Screen.height, !Screen.fullScreen); //toggle FS
							}
							return;
						}
					} else if (menuScreen == 1) {
						if (pos1 - border169-Ratio43border >= 134 / ratio43 && pos1 - border169-Ratio43border <= 234 / ratio43 && pos2 >= 330 / ratio43 && pos2 <= 424 / ratio43) {	//back pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
							}
							MoveMenu(22, false, 0);
							return;
						}
						// Forward needs the next page to be unlocked in both ways: max level past
						// 20 and enough stars. Otherwise a 2-unit bounce at half speed shows it is
						// locked, and the page stays the same.
						if (pos1 - border169+Ratio43border >= 1047 / ratio43 && pos1 - border169+Ratio43border <= 1146 / ratio43 && pos2 >= 330 / ratio43 && pos2 <= 424 / ratio43) {	//forward pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
							}
							if (SETTING_Max_Level > 20 && SETTING_Stars >= STARS1) {
								MoveMenu(22, true, 2);
							} else {
								menuBack = true;
								menuMove = 2;
								menuMoveRight = true;
								menuMoved = 0f;
								menuMovedScreen = 1;
							}
							return;
						}
						// The level grid covers 741x526 design units split into 3x3 cells. A tap
						// 300 units right and 400 down from its corner gives column 1 and row 2,
						// which is level 11 + 6 + 1 = 18.
						if (pos1 - border169 >= 268 / ratio43 && pos1 - border169 <= 1009 / ratio43 && pos2 >= 102 / ratio43 && pos2 <= 628 / ratio43) {	//level pressed
							int LVL_X = Mathf.FloorToInt((pos1 - border169 - 268 / ratio43) / (741 / ratio43) * 3);
							int LVL_Y = Mathf.FloorToInt((pos2 - 102 / ratio43) / (526 / ratio43) * 3);
							int nextlevel = 11 + LVL_Y * 3 + LVL_X;
							// Locked levels are ignored. A chosen level is only recorded here;
							// OnGUI loads it.
							if (nextlevel <= SETTING_Max_Level) {
								LoadLevel = nextlevel;
								LoadLevelTime = 0;
							}
						}
					} else if (menuScreen == 2) {
						if (pos1 - border169-Ratio43border >= 134 / ratio43 && pos1 - border169-Ratio43border <= 234 / ratio43 && pos2 >= 330 / ratio43 && pos2 <= 424 / ratio43) {	//back pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
							}
							MoveMenu(22, false, 1);
							return;
						}
						if (pos1 - border169+Ratio43border >= 1047 / ratio43 && pos1 - border169+Ratio43border <= 1146 / ratio43 && pos2 >= 330 / ratio43 && pos2 <= 424 / ratio43) {	//forward pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
							}
							if (SETTING_Max_Level > 30 && SETTING_Stars >= STARS2) {
								MoveMenu(22, true, 3);
							} else {
								menuBack = true;
								menuMove = 2;
								menuMoveRight = true;
								menuMoved = 0f;
								menuMovedScreen = 2;
							}
							return;
						}
						if (pos1 - border169 >= 268 / ratio43 && pos1 - border169 <= 1009 / ratio43 && pos2 >= 102 / ratio43 && pos2 <= 628 / ratio43) {	//level pressed
							int LVL_X = Mathf.FloorToInt((pos1 - border169 - 268 / ratio43) / (741 / ratio43) * 3);
							int LVL_Y = Mathf.FloorToInt((pos2 - 102 / ratio43) / (526 / ratio43) * 3);
							int nextlevel = 21 + LVL_Y * 3 + LVL_X;
							if (nextlevel <= SETTING_Max_Level) {
								LoadLevel = nextlevel;
								LoadLevelTime = 0;
							}
						}
					} else if (menuScreen == 3) {
						if (pos1 - border169-Ratio43border >= 134 / ratio43 && pos1 - border169-Ratio43border <= 234 / ratio43 && pos2 >= 330 / ratio43 && pos2 <= 424 / ratio43) {	//back pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
							}
							MoveMenu(22, false, 2);
							return;
						}
						if (pos1 - border169+Ratio43border >= 1047 / ratio43 && pos1 - border169+Ratio43border <= 1146 / ratio43 && pos2 >= 330 / ratio43 && pos2 <= 424 / ratio43) {	//forward pressed
							if (player.SETTING_Sound_On) {
								audioClick.Play(); 
							}
							if (SETTING_Max_Level > 40 && SETTING_Stars >= STARS3) {
								MoveMenu(22, true, 4);
							} else {
								menuBack = true;
								menuMove = 2;
								menuMoveRight = true;
								menuMoved = 0f;
								menuMovedScreen = 3;
							}
							return;
						}
						if (pos1 - border169 >= 268 / ratio43 && pos1 - border169 <= 1009 / ratio43 && pos2 >= 102 / ratio43 && pos2 <= 628 / ratio43) {	//level pressed
							int LVL_X = Mathf.FloorToInt((pos1 - border169 - 268 / ratio43) / (741 / ratio43) * 3);
							int LVL_Y = Mathf.FloorToInt((pos2 - 102 / ratio43) / (526 / ratio43) * 3);
							int nextlevel = 31 + LVL_Y * 3 + LVL_X;
							if (nextlevel <= SETTING_Max_Level) {
								LoadLevel = nextlevel;
								LoadLevelTime = 0;
							}
						}
					} else if (menuScreen == 4) {
						if (pos1 - border169- Ratio43border >= 134 / ratio43 && pos1 - border169 - Ratio43border <= 234 / ratio43 && pos2 >= 330 / ratio43 && pos2 <= 424 / ratio43) {	//back pressed
							if (player.SETTING_Sound_On) {
							audioClick.Play(); 
							}
							MoveMenu(22, false, 3);
							return;
						}
						if (pos1 - border169 >= 268 / ratio43 && pos1 - border169 <= 1009 / ratio43 && pos2 >= 102 / ratio43 && pos2 <= 628 / ratio43) {	//level pressed
							int LVL_X = Mathf.FloorToInt((pos1 - border169 - 268 / ratio43) / (741 / ratio43) * 3);
							int LVL_Y = Mathf.FloorToInt((pos2 - 102 / ratio43) / (526 / ratio43) * 3);
							int nextlevel = 41 + LVL_Y * 3 + LVL_X;
							if (nextlevel <= SETTING_Max_Level) {
								LoadLevel = nextlevel;
								LoadLevelTime = 0;
							}
						}
					}
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Draws in two spaces: a matrix scaled by height/752 for design-unit layout, and raw pixels
	/// for the corner buttons and help.
	/// </summary>
	void OnGUI() {
		GUI.skin = skinText;
		skinText.label.normal.textColor = new Color(1f,1f,1f,1f);
		
		Vector3 scale = new Vector3(Screen.height / 752.0f, Screen.height / 752.0f, 1f);
		float borderScale = Screen.width / 1280;
		
		Matrix4x4 originalMatrix = GUI.matrix;
		
		float border169 = (Screen.width /
                           ((float)Screen.height /
                          752f) - 1280f) / 2f;
		
		Matrix4x4 transformedMatrix = Matrix4x4.TRS(new Vector3((borderScale - scale.y) / 2560, 0, 0), Quaternion.identity, scale);
		GUI.matrix = transformedMatrix;
		// The four border panels are pushed up and down by initPos, so they slide in, out, and
		// away when leaving.
		GUI.DrawTexture(new Rect(-384 + border169, 0-initPos+10, 1024, 128), TexGui1);
		GUI.DrawTexture(new Rect(640 + border169, 0-initPos+10, 1024, 128), TexGui2);
		GUI.DrawTexture(new Rect(-384 + border169, 624+initPos-12, 1024, 128), TexGui3);
		GUI.DrawTexture(new Rect(640 + border169, 624+initPos-12, 1024, 128), TexGui4);
		GUI.matrix = originalMatrix;
		
		// Level loading runs only on Repaint events so the timer advances once per frame. The
		// first frame plays the click, the panels then slide out for 0.5 s (capped at 180), and
		// finally the scene named "level" plus the number is loaded.
		if (LoadLevel > 0) {
			if (Event.current.type != EventType.Repaint) {
				return;
			}
			if (LoadLevelTime == 0) {
				if (player.SETTING_Sound_On) {
					audioClick.Play(); 
				}
			} else if (LoadLevelTime >= 0.5f) {
				Application.LoadLevel("level" + LoadLevel);
				LoadLevel = 0;
			} else {
				initPos += 360 * Time.deltaTime;
				if (initPos > 180) {
					initPos = 180;
				}
			}
			LoadLevelTime += Time.deltaTime;
			return;
		}
		
		// Nothing else is drawn until the panels have settled.
		if (initPos > 24) {
			return;
		}
		
		if (help > 0) {
			if (help == 1) {
				// Help images are 1260x740 design units scaled to the screen and centred in
				// pixels.
				GUI.DrawTextureWithTexCoords(new Rect(Screen.width / 2 - scale.y * 630, Screen.height / 2 - scale.y * 370, scale.y * 1260, scale.y * 740), TexHelp1, new Rect(0, 0, 1, 1), true);
			} else {
				GUI.DrawTextureWithTexCoords(new Rect(Screen.width / 2 - scale.y * 630, Screen.height / 2 - scale.y * 370, scale.y * 1260, scale.y * 740), TexHelp2, new Rect(0, 0, 1, 1), true);
			}
		} else {
			
			if (!IOS) {
				if (quitting == 0) {
					// The exit icon changes to a second cell once quitting has started.
					GUI.DrawTextureWithTexCoords(new Rect(Screen.width - scale.y * 160, Screen.height - scale.y * 160, scale.y * 192, scale.y * 192), TexMenu, new Rect(0.5f, 0.5f, 0.25f, 0.25f), true);
				} else {
					GUI.DrawTextureWithTexCoords(new Rect(Screen.width - scale.y * 160, Screen.height - scale.y * 160, scale.y * 192, scale.y * 192), TexMenu, new Rect(0.75f, 0.5f, 0.25f, 0.25f), true);
				}
			}
			
			GUI.DrawTextureWithTexCoords(new Rect(scale.y * 10, Screen.height - scale.y * 115, scale.y * 100, scale.y * 100), TexHelp0, new Rect(0, 0, 1, 1), true);
			
			GUI.matrix = transformedMatrix;
			// Each page is drawn only while it is current or next to the current page, so both
			// pages are visible during a slide.
			if (menuScreen <= 1) {
				if (menuMove != 0) {
					// The play icon uses a different cell while a slide is running.
					GUI.DrawTextureWithTexCoords(new Rect(514 + border169 - menuScreensOffset, 140, 256, 256), TexMenu, new Rect(0.25f, 0.25f, 0.25f, 0.25f), true);
				} else {
					GUI.DrawTextureWithTexCoords(new Rect(514 + border169 - menuScreensOffset, 140, 256, 256), TexMenu, new Rect(0, 0.25f, 0.25f, 0.25f), true);
				}
				if (player.SETTING_Sound_On) {
					GUI.DrawTextureWithTexCoords(new Rect(240 + border169 - menuScreensOffset, 305, 256, 256), TexMenu, new Rect(0, 0.75f, 0.25f, 0.25f), true);
				} else {
					GUI.DrawTextureWithTexCoords(new Rect(240 + border169 - menuScreensOffset, 305, 256, 256), TexMenu, new Rect(0.25f, 0.75f, 0.25f, 0.25f), true);
				}
				if (!MAC) {
					if (player.SETTING_Use_Accelerometer) {
						GUI.DrawTextureWithTexCoords(new Rect(510 + border169 - menuScreensOffset, 370, 256, 256), TexMenu, new Rect(0.5f, 0.75f, 0.25f, 0.25f), true);
					} else {
						GUI.DrawTextureWithTexCoords(new Rect(510 + border169 - menuScreensOffset, 370, 256, 256), TexMenu, new Rect(0.75f, 0.75f, 0.25f, 0.25f), true);
					}
				}
				if (MAC) {
					if (Screen.fullScreen) {
						GUI.DrawTextureWithTexCoords(new Rect(780 + border169 - menuScreensOffset, 305, 256, 256), TexMenuFS, new Rect(0f, 0f, 0.5f, 1f), true);
					} else {
						GUI.DrawTextureWithTexCoords(new Rect(780 + border169 - menuScreensOffset, 305, 256, 256), TexMenuFS, new Rect(0.5f, 0f, 0.5f, 1f), true);
					}
				} else if (player.SETTING_Use_Accelerometer) {
					if (player.SETTING_OSC_RIGHT) {
						GUI.DrawTextureWithTexCoords(new Rect(780 + border169 - menuScreensOffset, 305, 256, 256), TexMenuJoy, new Rect(0, 0.5f, 0.5f, 0.5f), true);
					} else {
						GUI.DrawTextureWithTexCoords(new Rect(780 + border169 - menuScreensOffset, 305, 256, 256), TexMenuJoy, new Rect(0.5f, 0.5f, 0.5f, 0.5f), true);
					}
				} else {
					if (player.SETTING_OSC_RIGHT) {
						GUI.DrawTextureWithTexCoords(new Rect(780 + border169 - menuScreensOffset, 305, 256, 256), TexMenu, new Rect(0, 0.5f, 0.25f, 0.25f), true);
					} else {
						GUI.DrawTextureWithTexCoords(new Rect(780 + border169 - menuScreensOffset, 305, 256, 256), TexMenu, new Rect(0.25f, 0.5f, 0.25f, 0.25f), true);
					}
				}
			}
			if (menuScreen <= 2) {
				// Level page 1 starts at 1650, which is one page width. Pages 2 to 4 repeat this
				// layout at 3300, 4950 and 6600.
				GUI.DrawTextureWithTexCoords(new Rect(1929 + border169 - menuScreensOffset, 112, 1024, 512), TexLevels1, new Rect(0, 0, 1, 1), true);
				int x = 11;
				for (int y = 0; y < 3; y++) {
					for (int i = 0; i < 3; i++) {
						Rect overlay;
						// Box atlas cells: top row for locked and current, bottom row for 0 to 3
						// stars. Any stored value above 2 uses the 3-star cell.
						if (x > SETTING_Max_Level) {
							overlay = new Rect(0, 0, 0.25f, 0.5f);
						} else if (x == SETTING_Max_Level) {
							overlay = new Rect(0.25f, 0, 0.25f, 0.5f);
						} else {
							int res = PlayerPrefs.GetInt("level" + x, 0);
							if (res == 0) {
								overlay = new Rect(0, 0.5f, 0.25f, 0.5f);
							} else if (res == 1) {
								overlay = new Rect(0.25f, 0.5f, 0.25f, 0.5f);
							} else if (res == 2) {
								overlay = new Rect(0.5f, 0.5f, 0.25f, 0.5f);
							} else {
								overlay = new Rect(0.75f, 0.5f, 0.25f, 0.5f);
							}
						}
						GUI.DrawTextureWithTexCoords(new Rect(260 + i * 260 + 1650 + border169 - menuScreensOffset, 80 + y * 180, 256, 256), TexBoxes, overlay, true);
						if (x == SETTING_Max_Level) {
							// The current level also gets the bouncing arrow, using frames 1 to 3
							// of TexMenu's top row chosen by arrowAnim.
							GUI.DrawTextureWithTexCoords(new Rect(240 + i * 260 + 1650 + border169 - menuScreensOffset, 50 + y * 180, 256, 256), TexMenu, new Rect(0.25f + arrowAnim * 0.25f, 0f, 0.25f, 0.25f), true);
						}
						x++;
					}
				}
				//BACK arrow
				GUI.DrawTextureWithTexCoords(new Rect(1710 + border169 - menuScreensOffset + Ratio43border, 250, 256, 256), TexMenu, new Rect(0f, 0f, 0.25f, 0.25f), true);
				//FORWARD arrow
				if (SETTING_Stars < STARS1) {
					// Below the star threshold, the forward arrow is drawn as locked and shows the
					// progress, for example "12 / 18".
					GUI.DrawTextureWithTexCoords(new Rect(2618 + border169 - menuScreensOffset - Ratio43border, 250, 256, 256), TexMenu, new Rect(0.5f, 0.25f, 0.25f, 0.25f), true);
					GUI.Label(new Rect(2696 + border169 - menuScreensOffset - Ratio43border, 365, 100, 30), SETTING_Stars + " / " + STARS1);
				} else {
					GUI.DrawTextureWithTexCoords(new Rect(2618 + border169 - menuScreensOffset - Ratio43border, 250, 256, 256), TexMenu, new Rect(0.75f, 0.25f, 0.25f, 0.25f), true);
				}
			}
			if (menuScreen >= 1 && menuScreen <= 3) {
				GUI.DrawTextureWithTexCoords(new Rect(3579 + border169 - menuScreensOffset, 112, 1024, 512), TexLevels2, new Rect(0, 0, 1, 1), true);
				int x = 21;
				for (int y = 0; y < 3; y++) {
					for (int i = 0; i < 3; i++) {
						Rect overlay;
						if (x > SETTING_Max_Level) {
							overlay = new Rect(0, 0, 0.25f, 0.5f);
						} else if (x == SETTING_Max_Level) {
							overlay = new Rect(0.25f, 0, 0.25f, 0.5f);
						} else {
							int res = PlayerPrefs.GetInt("level" + x, 0);
							if (res == 0) {
								overlay = new Rect(0, 0.5f, 0.25f, 0.5f);
							} else if (res == 1) {
								overlay = new Rect(0.25f, 0.5f, 0.25f, 0.5f);
							} else if (res == 2) {
								overlay = new Rect(0.5f, 0.5f, 0.25f, 0.5f);
							} else {
								overlay = new Rect(0.75f, 0.5f, 0.25f, 0.5f);
							}
						}
						GUI.DrawTextureWithTexCoords(new Rect(260 + i * 260 + 3300 + border169 - menuScreensOffset, 80 + y * 180, 256, 256), TexBoxes, overlay, true);
						if (x == SETTING_Max_Level) {
							GUI.DrawTextureWithTexCoords(new Rect(240 + i * 260 + 3300 + border169 - menuScreensOffset, 50 + y * 180, 256, 256), TexMenu, new Rect(0.25f + arrowAnim * 0.25f, 0f, 0.25f, 0.25f), true);
						}
						x++;
					}
				}
				//BACK arrow
				GUI.DrawTextureWithTexCoords(new Rect(3360 + border169 - menuScreensOffset + Ratio43border, 250, 256, 256), TexMenu, new Rect(0f, 0f, 0.25f, 0.25f), true);
				//FORWARD arrow
				if (SETTING_Stars < STARS2) {
					GUI.DrawTextureWithTexCoords(new Rect(4268 + border169 - menuScreensOffset - Ratio43border, 250, 256, 256), TexMenu, new Rect(0.5f, 0.25f, 0.25f, 0.25f), true);
					GUI.Label(new Rect(4346 + border169 - menuScreensOffset - Ratio43border, 365, 100, 30), SETTING_Stars + " / " + STARS2);
				} else {
					GUI.DrawTextureWithTexCoords(new Rect(4268 + border169 - menuScreensOffset - Ratio43border, 250, 256, 256), TexMenu, new Rect(0.75f, 0.25f, 0.25f, 0.25f), true);
				}
			}
			if (menuScreen >= 2 && menuScreen <= 4) {
				GUI.DrawTextureWithTexCoords(new Rect(5229 + border169 - menuScreensOffset, 112, 1024, 512), TexLevels3, new Rect(0, 0, 1, 1), true);
				int x = 31;
				for (int y = 0; y < 3; y++) {
					for (int i = 0; i < 3; i++) {
						Rect overlay;
						if (x > SETTING_Max_Level) {
							overlay = new Rect(0, 0, 0.25f, 0.5f);
						} else if (x == SETTING_Max_Level) {
							overlay = new Rect(0.25f, 0, 0.25f, 0.5f);
						} else {
							int res = PlayerPrefs.GetInt("level" + x, 0);
							if (res == 0) {
								overlay = new Rect(0, 0.5f, 0.25f, 0.5f);
							} else if (res == 1) {
								overlay = new Rect(0.25f, 0.5f, 0.25f, 0.5f);
							} else if (res == 2) {
								overlay = new Rect(0.5f, 0.5f, 0.25f, 0.5f);
							} else {
								overlay = new Rect(0.75f, 0.5f, 0.25f, 0.5f);
							}
						}
						GUI.DrawTextureWithTexCoords(new Rect(260 + i * 260 + 4950 + border169 - menuScreensOffset, 80 + y * 180, 256, 256), TexBoxes, overlay, true);
						if (x == SETTING_Max_Level) {
							GUI.DrawTextureWithTexCoords(new Rect(240 + i * 260 + 4950 + border169 - menuScreensOffset, 50 + y * 180, 256, 256), TexMenu, new Rect(0.25f + arrowAnim * 0.25f, 0f, 0.25f, 0.25f), true);
						}
						x++;
					}
				}
				//BACK arrow
				GUI.DrawTextureWithTexCoords(new Rect(5010 + border169 - menuScreensOffset + Ratio43border, 250, 256, 256), TexMenu, new Rect(0f, 0f, 0.25f, 0.25f), true);
				//FORWARD arrow
				if (SETTING_Stars < STARS3) {
					GUI.DrawTextureWithTexCoords(new Rect(5918 + border169 - menuScreensOffset - Ratio43border, 250, 256, 256), TexMenu, new Rect(0.5f, 0.25f, 0.25f, 0.25f), true);
					GUI.Label(new Rect(5996 + border169 - menuScreensOffset - Ratio43border, 365, 100, 30), SETTING_Stars + " / " + STARS3);
				} else {
					GUI.DrawTextureWithTexCoords(new Rect(5918 + border169 - menuScreensOffset - Ratio43border, 250, 256, 256), TexMenu, new Rect(0.75f, 0.25f, 0.25f, 0.25f), true);
				}
			}
			// The last page has no forward arrow, since there is no page after it.
			if (menuScreen >= 3 && menuScreen <= 5) {
				GUI.DrawTextureWithTexCoords(new Rect(6879 + border169 - menuScreensOffset, 112, 1024, 512), TexLevels4, new Rect(0, 0, 1, 1), true);
				int x = 41;
				for (int y = 0; y < 3; y++) {
					for (int i = 0; i < 3; i++) {
						Rect overlay;
						if (x > SETTING_Max_Level) {
							overlay = new Rect(0, 0, 0.25f, 0.5f);
						} else if (x == SETTING_Max_Level) {
							overlay = new Rect(0.25f, 0, 0.25f, 0.5f);
						} else {
							int res = PlayerPrefs.GetInt("level" + x, 0);
							if (res == 0) {
								overlay = new Rect(0, 0.5f, 0.25f, 0.5f);
							} else if (res == 1) {
								overlay = new Rect(0.25f, 0.5f, 0.25f, 0.5f);
							} else if (res == 2) {
								overlay = new Rect(0.5f, 0.5f, 0.25f, 0.5f);
							} else {
								overlay = new Rect(0.75f, 0.5f, 0.25f, 0.5f);
							}
						}
						GUI.DrawTextureWithTexCoords(new Rect(260 + i * 260 + 6600 + border169 - menuScreensOffset, 80 + y * 180, 256, 256), TexBoxes, overlay, true);
						if (x == SETTING_Max_Level) {
							GUI.DrawTextureWithTexCoords(new Rect(240 + i * 260 + 6600 + border169 - menuScreensOffset, 50 + y * 180, 256, 256), TexMenu, new Rect(0.25f + arrowAnim * 0.25f, 0f, 0.25f, 0.25f), true);
						}
						x++;
					}
				}
				//BACK arrow
				GUI.DrawTextureWithTexCoords(new Rect(6660 + border169 - menuScreensOffset + Ratio43border, 250, 256, 256), TexMenu, new Rect(0f, 0f, 0.25f, 0.25f), true);
				//FORWARD arrow (hidden)
			}
			
			// The hint timer also counts only on Repaint, once per frame.
			if (Event.current.type == EventType.Repaint) {
				HintTimeout -= Time.deltaTime;
			}
			// Each hint code selects one 1/8-high strip of the hint atlas, and an unknown code
			// falls back to strip 0. Hints are not shown where MAC is true.
			if (HintTimeout > 0 && !MAC) {
				float pos = 0;
				if (HintText == "1") {
					pos = 0.875f;
				} else if (HintText == "2") {
					pos = 0.75f;
				} else if (HintText == "3") {
					pos = 0.625f;
				} else if (HintText == "4") {
					pos = 0.5f;
				} else if (HintText == "5") {
					pos = 0.375f;
				} else if (HintText == "6") {
					pos = 0.25f;
				}
				GUI.DrawTextureWithTexCoords(new Rect(640 + HintPos.x - 320 + border169, HintPos.y, 640, 80), ArabTextures.TexMenuArab, new Rect(0, pos, 1, 0.125f), true);
			}
			GUI.matrix = originalMatrix;
		}
	}
	
	/// <summary>
	/// Starts a page slide. A val of 22 moves exactly one page, and the new page takes effect when
	/// the slide ends in Update.
	/// </summary>
	private void MoveMenu(float val, Boolean right, int screen) {
		menuMove = val;
		menuMoveRight = right;
		menuMoved = 0f;
		menuMovedScreen = screen;
		if (player.SETTING_Sound_On) {
			audioMenu.Play(); 
		}
	}

	/// <summary>
	/// Static, so it keeps its value across scene reloads until the app restarts.
	/// </summary>
	static bool gameStarted = false;
}
