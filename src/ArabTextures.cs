/*
 * Publishes the textures assigned in the Inspector through static fields, so other scripts can
 * read them without a reference to this component. The static fields stay null until Start has run
 * on an instance.
 */
using UnityEngine;

public class ArabTextures : MonoBehaviour {

	public Texture refTexMenuArab;
	public Texture refTexLevels12;
	public Texture refTexLevels20;
	public Texture refTexLevels28;
	public Texture refTexLevels36;
	public Texture refTexLevels44;
	public Texture refTexLevels52;

	public static Texture TexMenuArab;
	public static Texture TexLevels12;
	public static Texture TexLevels20;
	public static Texture TexLevels28;
	public static Texture TexLevels36;
	public static Texture TexLevels44;
	public static Texture TexLevels52;

	private void Start () {

		// Each static field is overwritten by whichever instance runs Start last.
		TexMenuArab = refTexMenuArab;
		TexLevels12 = refTexLevels12;
		TexLevels20 = refTexLevels20;
		TexLevels28 = refTexLevels28;
		TexLevels36 = refTexLevels36;
		TexLevels44 = refTexLevels44;
		TexLevels52 = refTexLevels52;
	}

	private void Update () {

	}
}
