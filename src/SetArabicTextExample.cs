using UnityEngine;
using UnityArabicSupport;

public class SetArabicTextExample : MonoBehaviour {
	
	// a string that is displayed in the GuiText element.
	public string text;
	
	// Use this for initialization
	void Start () {
		
		// it displays Arabic numbers from 0 to 9 (e.g. 19, 817, 200)
		ArabicFixer.UseDefaultNumbers();
		
		// To see the difference between fixed and unfixed.
		// this is not fixed:
		gameObject.guiText.text = "This sentence (wrong display):\n" + text + "\n\n" +
		// "Will appear correctly as:" is LTR (left-to-right, e.g. English), and only the arabic string "text" is fixed by ArabicSupport.
        "Will appear correctly as:\n" +
		ArabicFixer.Fix(text);
	}	
	// Update is called once per frame
	void Update () {	
	}
}
