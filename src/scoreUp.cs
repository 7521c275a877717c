/*
 * Floating score label that drifts with growing speed, blinks between white and gold, fades in its
 * last second and destroys its own object when Timeout runs out. Update and OnGUI do nothing until
 * init is true, so the spawner must set text, position, velocity and Timeout first. Update
 * advances the timers, and OnGUI draws from the position, colour and alpha they leave.
 */
using UnityEngine;

public class scoreUp : MonoBehaviour
{

    public GUISkin customSkin1;
    public GUISkin customSkin2;
    public string Text = "";
    public float X = 0.0f;
    public float Y = 0.0f;
    public float DX = 0.0f;
    public float DY = 0.0f;
    public float Timeout = 0.0f;
    public bool init = false;
    float Alpha = 1.0f;
    float accelerate = 0.0f;
    // Use this for initialization
    void Start()
    {

    }
    float animTime = 0.0f;
    int animSkin = 0;

    // Update is called once per frame
	void Update () {
        if (!init)
        {
            return;
        }
        X = X + DX * Time.deltaTime;
        Y = Y + DY * Time.deltaTime;
        accelerate = accelerate + Time.deltaTime;
        // Speed grows by 10% for each whole 0.05 s step; e.g. 0.12 s accumulated gives two steps,
        // so DX is multiplied by 1.21 and 0.02 s carries over.
        while (accelerate >= 0.05f)
        {
            accelerate = accelerate - 0.05f;
            DX = DX * 1.1f;
            DY = DY * 1.1f;
        }
        Timeout-=Time.deltaTime;
        if (Timeout <= 0.0f)
        {
           Destroy(gameObject);
		}
        animTime = animTime + Time.deltaTime;

        while (animTime >= 0.05f)
        {
            animTime = animTime - 0.05f;
            if (animSkin == 0)
                animSkin = 1;
            else
                animSkin = 0;
        }

        // Alpha drops by one unit per second once under a second remains, clamped at zero.
        if (Timeout < 1.0f)
        {
            Alpha = Alpha - Time.deltaTime;
			if (Alpha<0.0f) {Alpha=0.0f;};
        }
		}
    
    void OnGUI()
    {
        if (!init)
        {
            return;
        }
        Vector3 guiScl = new Vector3((Screen.height / player.ORIG_SCREEN_H), (Screen.height / player.ORIG_SCREEN_H), 1.0f);
        float xOffset = (Screen.width / 1280);
        Matrix4x4 save = GUI.matrix;
        GUI.matrix = Matrix4x4.TRS(new Vector3((xOffset - guiScl.y) / (player.ORIG_SCREEN_W*2), 0, 0), Quaternion.identity, guiScl);
        // Half of the scaled screen's width beyond ORIG_SCREEN_W, added to X so positions are
        // measured from a horizontally centred reference area.
        float halfDif = ((((float)Screen.width / ((float)Screen.height / player.ORIG_SCREEN_H)) - player.ORIG_SCREEN_W) / 2);
        if ((Text=="B1") || (Text=="B2"))
        {
            float offset=0.00f;
            // B1 and B2 each draw one band, an eighth of the texture's height: B1 at offset 0.125,
            // B2 at 0.
            if (Text == "B1") { offset = 0.125f; }
            GUI.DrawTextureWithTexCoords(new Rect((X + halfDif) - 210, Y - 40, 560, 70), ArabTextures.TexMenuArab, new Rect(0f, offset, 1f, 0.125f), true);
        }
        else
        {
            GUI.skin = customSkin1;
            if (animSkin == 0)
            {
                customSkin1.label.normal.textColor = new Color(1.0f, 1.0f, 1.0f,Alpha);
            }
            else
            {
                customSkin1.label.normal.textColor = new Color(1.0f, 0.8f, 0.0f,Alpha);
            }
            GUI.Label(new Rect((X + halfDif), Y, 100, 20), Text);
        }
        // Restores the saved matrix so later GUI drawing is not scaled.
        GUI.matrix = save;
    }
}
