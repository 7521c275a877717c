using UnityEngine;
using UnityArabicSupport;

public class SetArabic3dText : MonoBehaviour {
	
	// a string that you want to display.
	public string text;
	
	// Use this for initialization
	void Start () {
			
		// This Component shapes & sorts arabic characters correctly according to their location in a word/sentence.
		// it shouldn't we triggered repetedly like in Update(), for performance reason.
		// by default it displays Arabic numbers from 0 to 9 (e.g. 19, 817, 200)
		ArabicFixer.UseDefaultNumbers();
		
		// set the String to Fix.
		gameObject.GetComponent<TextMesh>().text = ArabicFixer.Fix(text);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
