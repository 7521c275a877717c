using UnityEngine;
using UnityArabicSupport;

public class SetArabicText : MonoBehaviour {
	
	// a string that is displayed in the GuiText element.
	public string text;
	
	// Use this for initialization
	void Start () {			
		// Passes the string that you want to Fix.
		gameObject.guiText.text = ArabicFixer.Fix(text);
	}	
	// Update is called once per frame
	void Update () {	
	}
}
