/*
 * Drives the language screen the way a player would, through MenuRig's taps and key presses.
 * OpenLanguages opens the menu, then the options, then the language screen, and Lit reads which
 * languages show their "selected" marker. One test sets the system language and checks that it is
 * lit. A tap must then store the forced language in both the progress and the encrypted prefs and
 * reload Main_GUI. The reloaded menu must show its titles in that language and light the new
 * choice. The other test checks that both Escape and the back button return to the options.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The language screen, opened from the options: the current language lit, a tap saves another and
// reloads the menu in it; back or Escape returns to the options.
public class LanguageScreenTests : MenuRig
{
	/// <summary>
	/// Each Tap runs the host after releasing, so each screen has already switched before the next
	/// component is looked up. The language screen is read from the options' langEnviro object.
	/// </summary>
	languageGUIManager OpenLanguages()
	{
		OpenMenu();
		Tap(main.optionsCollider);
		OptionsGUIManager options = (OptionsGUIManager)main.optionsCamObject.GetComponent(typeof(OptionsGUIManager));
		Tap(options.languageCollider);
		return (languageGUIManager)options.langEnviro.GetComponent(typeof(languageGUIManager));
	}

	/// <summary>
	/// A child counts as lit only if it has a child named "selected" whose renderer is on. Children
	/// without that marker are skipped, and the names keep the screen's child order.
	/// </summary>
	static string[] Lit(languageGUIManager screen)
	{
		return screen.transform.Cast<Transform>().Where(t => t.Find("selected") != null && t.Find("selected").renderer.enabled).Select(t => t.name).ToArray();
	}

	[Fact]
	public void ATapOnALanguageSavesItAndTheReloadedMenuSpeaksIt()
	{
		// Set before the menu opens, so the first highlight comes from the system language.
		EngineHost.SystemLanguage = SystemLanguage.French;
		languageGUIManager screen = OpenLanguages();
		Assert.True(screen.gameObject.active);
		Assert.Equal(new[] { "french" }, Lit(screen));

		Tap(screen.polish);
		Assert.Equal("Turkish", Progress.mForcedLanguage);
		Assert.Equal("Turkish", EncryptedPlayerPrefs.GetString("mForcedLanguage", "none"));
		// Two loads are expected: the one from OpenMenu and the reload that the tap triggers.
		Assert.Equal(new[] { "Main_GUI", "Main_GUI" }, EngineHost.LoadedScenes.ToArray());
		// The reload builds a new GuiMainManager, so main must be looked up again before its
		// colliders are used.
		main = (GuiMainManager)Object.FindObjectOfType(typeof(GuiMainManager));
		Assert.True(main.gameObject.active);
		Tap(main.tapToStartCollider);
		TextMesh title = (TextMesh)main.enviroCamObject.transform.Find("meadow/title").GetComponent(typeof(TextMesh));
		Assert.Equal("Çayır", title.text);
		// The title's first child is a second text mesh, and it must carry the same translated
		// text.
		Assert.Equal("Çayır", ((TextMesh)title.transform.GetChild(0).GetComponent(typeof(TextMesh))).text);

		// Escape leaves world select for the main menu, so the options collider can be tapped
		// again.
		Escape();
		Tap(main.optionsCollider);
		OptionsGUIManager options = (OptionsGUIManager)main.optionsCamObject.GetComponent(typeof(OptionsGUIManager));
		Tap(options.languageCollider);
		Assert.Equal(new[] { "polish" }, Lit((languageGUIManager)options.langEnviro.GetComponent(typeof(languageGUIManager))));
	}

	[Fact]
	public void BackOrEscapeReturnsToTheOptions()
	{
		languageGUIManager screen = OpenLanguages();
		Escape();
		Assert.False(screen.gameObject.active);
		Assert.True(screen.optionEnviro.active);
		Tap(((OptionsGUIManager)screen.optionEnviro.GetComponent(typeof(OptionsGUIManager))).languageCollider);
		Assert.True(screen.gameObject.active);
		Tap(screen.backCollider);
		Assert.False(screen.gameObject.active);
		Assert.True(screen.optionEnviro.active);
	}
}
