/*
 * Checks that the Arabic text scripts and ArabicFixer.Fix turn typed Arabic into joined letters
 * laid out right to left. Each component test builds one object holding both a GUIText and a
 * TextMesh, adds the script, sets its public text field by reflection and steps one frame so the
 * script writes out its fixed text. The Fix cases call the static fixer directly, resetting its
 * digit choice first.
 */
using UnityArabicSupport;
using UnityEngine;
using Xunit;

/// <summary>The Arabic text components and the text replacement they call (stubs/ArabicFixer.cs).</summary>
public class ArabicTests : Game
{
	// "salam" as typed, and as it must be drawn: meem alone, lam-alef final, seen initial, right to left.
	const string Salam = "\u0633\u0644\u0627\u0645";
	const string SalamDrawn = "\uFEE1\uFEFC\uFEB3";

	/// <summary>
	/// The GUIText and TextMesh go on before the script, so the script finds whichever one it
	/// writes to. The field is set by reflection because each script type declares its own text
	/// field, which T cannot name.
	/// </summary>
	static T Component<T>(string text) where T : Component, new()
	{
		GameObject g = new GameObject("text");
		g.AddComponent<GUIText>();
		g.AddComponent<TextMesh>();
		T script = g.AddComponent<T>();
		script.GetType().GetField("text").SetValue(script, text);
		// One frame is stepped so the script's code runs and writes its result before the caller
		// reads it.
		Frames(1);
		return script;
	}

	[Fact]
	public void SetArabicTextPutsTheFixedTextIntoItsGUIText()
	{
		Assert.Equal(SalamDrawn, Component<SetArabicText>(Salam).guiText.text);
	}

	[Theory]
	[InlineData(false, "2024 \uFEE1\uFE8E\uFECB")]
	[InlineData(true, "\u0662\u0660\u0662\u0664 \uFEE1\uFE8E\uFECB")]
	public void SetArabic3dTextPutsItIntoItsTextMeshWithTheChosenDigits(bool hindu, string drawn)
	{
		string year = "\u0639\u0627\u0645 2024";
		// The second data row gives the text expected from the Hindu variant: the same letters
		// with the other digit form.
		Component script = hindu ? Component<SetArabic3dTextHindu>(year) : Component<SetArabic3dText>(year);
		Assert.Equal(drawn, script.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void SetArabicTextExampleShowsTheTextUnfixedThenFixed()
	{
		Assert.Equal("This sentence (wrong display):\n" + Salam + "\n\nWill appear correctly as:\n" + SalamDrawn,
			Component<SetArabicTextExample>(Salam).guiText.text);
	}

	[Theory]
	[InlineData("\u0628\u064A\u062A", "\uFE96\uFEF4\uFE91")]
	[InlineData("\u0648\u0631\u062F", "\uFEA9\uFEAD\uFEED")]
	[InlineData("\u0628\u0644\u0627 \u0644\u0627", "\uFEFB \uFEFC\uFE91")]
	[InlineData("\u0628\u0650\u0646", "\uFEE6\uFE91\u0650")]
	[InlineData("\u0628\u0650\u0644\u064E\u0627\u062F", "\uFEA9\uFEFC\u064E\uFE91\u0650")]
	[InlineData("\u0639\u062F\u062F 12 (\u0662\u0663)\n\u0628", "(23) 12 \uFEA9\uFEAA\uFECB\n\uFE8F")]
	[InlineData("\u0627\u0633\u0645 Level 12", "Level 12 \uFEE2\uFEB3\uFE8D")]
	[InlineData("\u0645\u0631\u062D\u0628\u0627 10px", "10px \uFE8E\uFE92\uFEA3\uFEAE\uFEE3")]
	[InlineData("Level 12 (a)", "Level 12 (a)")]
	public void LettersJoinAndLinesRunRightToLeft(string text, string drawn)
	{
		// Fix is static, so the digit choice is reset before each case instead of being left as an
		// earlier test set it.
		ArabicFixer.UseDefaultNumbers();
		Assert.Equal(drawn, ArabicFixer.Fix(text));
	}
}
