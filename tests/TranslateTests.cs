/*
 * Checks that the localizing components show texts in the player's language. A language forced in
 * mForcedLanguage wins over the system language, and "none" falls back to the system language.
 * StartGame sets the system language and, optionally, the StreamingAssets folder before the first
 * GameGlobal.GetInstance. It steps once so the table is read, then forces the language. The
 * helpers build objects as scenes hold them and step once, so the components start before the
 * assertions.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Texts in the player's language: Translate with localizeTextMesh, localizeOnlySizeextMesh,
// shadowTextMesh, logo_languague and fixFonts on objects as a scene holds them.
public class TranslateTests : Rig
{
	// The global object up (its table read) with a language chosen on the language screen or not.
	static void StartGame(string forced, SystemLanguage system, string table = null)
	{
		EngineHost.SystemLanguage = system;
		// A null table leaves the StreamingAssets folder as it was; otherwise the folder is taken
		// relative to the application's base directory.
		if (table != null) EngineHost.StreamingAssetsFolder = Path.Combine(AppContext.BaseDirectory, table);
		GameGlobal.GetInstance();
		EngineHost.Step();
		// The forced language is set after the global object's first step, so it applies to the
		// texts built afterwards.
		GameGlobal.GetInstance().mGameProgress.mForcedLanguage = forced;
	}

	// A text with its shadow child, in a camera's view, as the scenes hold them.
	static TextMesh Text<T>(string text) where T : MonoBehaviour
	{
		TextMesh mesh = null;
		EngineHost.Build(() =>
		{
			// The camera at z -10 puts the text in its view.
			new GameObject("camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			GameObject go = new GameObject("text");
			mesh = go.AddComponent<TextMesh>();
			mesh.text = text;
			go.AddComponent<MeshRenderer>();
			go.AddComponent<T>();
			// The shadow is the text's first child, which Shadow reads.
			GameObject shadow = new GameObject("shadow");
			shadow.transform.parent = go.transform;
			shadow.AddComponent<TextMesh>().text = text;
			shadow.AddComponent<MeshRenderer>();
			shadow.AddComponent<shadowTextMesh>();
		});
		EngineHost.Step();
		return mesh;
	}

	static TextMesh Shadow(TextMesh text) { return text.transform.GetChild(0).GetComponent(typeof(TextMesh)) as TextMesh; }

	/// <summary>
	/// Forced Spanish beats a German system; "none" follows the system language; a text with no
	/// translation stays as it is; the last three rows read the TranslateData table instead of the
	/// default one.
	/// </summary>
	[Theory]
	[InlineData(null, "Spanish", SystemLanguage.German, "The Meadow", "La Pradera")]
	[InlineData(null, "none", SystemLanguage.German, "The Forest", "Der Wald")]
	[InlineData(null, "none", SystemLanguage.Turkish, "The Pond", "Gölet")]
	[InlineData(null, "none", SystemLanguage.French, "Play now", "Play now")]
	[InlineData("TranslateData", "none", SystemLanguage.Polish, "PLAY", "Play")]
	[InlineData("TranslateData", "French", SystemLanguage.English, "Tap\nto start", "Touchez\npour commencer")]
	[InlineData("TranslateData", "Spanish", SystemLanguage.English, "Hold \n on", "Mantén\npulsado")]
	public void ATextAndItsShadowShowInThePlayersLanguage(string table, string forced, SystemLanguage system, string text, string shown)
	{
		StartGame(forced, system, table);
		TextMesh mesh = Text<localizeTextMesh>(text);
		Assert.Equal(shown, mesh.text);
		Assert.Equal(shown, Shadow(mesh).text);
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData("Chinese", SystemLanguage.English, "", 0.7f)]
	[InlineData("Korean", SystemLanguage.English, "", 0.7f)]
	[InlineData("none", SystemLanguage.Japanese, "", 0.7f)]
	[InlineData("none", SystemLanguage.Russian, "", 0.7f)]
	[InlineData("none", SystemLanguage.English, "zh-Hant", 0.7f)]
	[InlineData("Spanish", SystemLanguage.Russian, "", 1f)]
	public void ChineseJapaneseKoreanAndRussianTextsAreSmallerWithWiderLines(string forced, SystemLanguage system, string device, float size)
	{
		// The "language" pref is empty in most rows; "zh-Hant" alone, with an English system,
		// still gives the smaller size.
		PlayerPrefs.SetString("language", device);
		StartGame(forced, system);
		foreach (TextMesh mesh in new[] { Text<localizeTextMesh>("The Pond"), Text<localizeOnlySizeextMesh>("Flip!") })
			foreach (TextMesh t in new[] { mesh, Shadow(mesh) })
			{
				Assert.Equal(size, t.characterSize);
				// Line spacing follows the size: 1.5 for a size of 0.7, and 1 for a size of 1.
				Assert.Equal(size < 1 ? 1.5f : 1f, t.lineSpacing);
			}
	}

	[Fact]
	public void ASizedTextIsResetWhenEnabledAgainInAnotherLanguage()
	{
		StartGame("Japanese", SystemLanguage.English);
		TextMesh mesh = Text<localizeOnlySizeextMesh>("Flip!");
		// Hidden, switched to English and shown again, the text and its shadow go back to size 1
		// and spacing 1.
		mesh.gameObject.active = false;
		GameGlobal.GetInstance().mGameProgress.mForcedLanguage = "English";
		mesh.gameObject.active = true;
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { mesh.characterSize, mesh.lineSpacing, Shadow(mesh).characterSize });
	}

	[Theory]
	[InlineData("Turkish", SystemLanguage.French, "polishr")]
	[InlineData("none", SystemLanguage.French, "frenchr")]
	[InlineData("none", SystemLanguage.Polish, null)]
	public void TheLogoOfTheLanguageIsShown(string forced, SystemLanguage system, string shown)
	{
		StartGame(forced, system);
		logo_languague logo = null;
		EngineHost.Build(() =>
		{
			logo = new GameObject("logo").AddComponent<logo_languague>();
			// Each public field of logo_languague gets a child named after it, so the names of the
			// active children tell which logo shows; for a Polish system none shows.
			foreach (System.Reflection.FieldInfo field in typeof(logo_languague).GetFields())
			{
				GameObject child = new GameObject(field.Name);
				child.transform.parent = logo.transform;
				field.SetValue(logo, child);
			}
		});
		EngineHost.Step();
		string[] active = logo.transform.Cast<Transform>().Where(t => t.gameObject.active).Select(t => t.name).ToArray();
		Assert.Equal(shown == null ? new string[0] : new[] { shown }, active);
	}

	[Fact]
	public void TheFontIsAskedForTheTranslatedCharacters()
	{
		StartGame("Japanese", SystemLanguage.English);
		Font font = new Font();
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject("title");
			go.AddComponent<TextMesh>().text = "Flip!";
			go.AddComponent<localizeTextMesh>();
			go.AddComponent<fixFonts>().font = font;
			// The shadow child has no TextMesh of its own.
			new GameObject("shadow").transform.parent = go.transform;
		});
		// No characters are asked of the font at 1.9 s; by 2.1 s the translated title's characters
		// have been.
		EngineHost.Run(1.9f);
		Assert.Empty(EngineHost.Requested(font));
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "フリップ！" }, EngineHost.Requested(font));
	}
}
