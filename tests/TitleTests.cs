// The title scene (T1-T5) and the save it rests on, played through the host.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void SaveManagerKeepsValuesInThePrefsFileAcrossARestart()
	{
		// The using declaration disposes this Play when the method returns; its savePath names the
		// prefs file that Flush is expected to create.
		using var p = new Play();
		// Two items with different ids and counts, so the list comparison after the restart checks
		// both fields of each entry and their order.
		var items = new List<ItemManager.ITEM> { new ItemManager.ITEM { id = 3, number = 2 }, new ItemManager.ITEM { id = 37, number = 1 } };
		SaveManager.instance.Write("n", 42);
		SaveManager.instance.Write("b", true);
		SaveManager.instance.Write("items", items);
		SaveManager.instance.Write("flags", new[] { true, false, true });
		// The file check comes only after Flush; the Write calls before it are not asserted to
		// reach the disk on their own.
		SaveManager.instance.Flush();
		Assert.True(File.Exists(p.savePath));

		// Engine.Reset followed by a new Host acts as the restart, so the four reads below see the
		// values as loaded in the new run.
		Engine.Reset();
		p.host = new Host();
		// Each target starts at a value other than the one written (0, false, null, null), so a
		// Read that leaves its ref untouched makes the asserts fail.
		int n = 0; bool b = false; List<ItemManager.ITEM> read = null; bool[] flags = null;
		SaveManager.instance.Read("n", ref n);
		SaveManager.instance.Read("b", ref b);
		SaveManager.instance.Read("items", ref read);
		SaveManager.instance.Read("flags", ref flags);
		Assert.Equal(42, n);
		Assert.True(b);
		Assert.Equal(items, read);
		Assert.Equal(new[] { true, false, true }, flags);
	}

	[Fact]
	public void LogoWaitThenBgmAndAttDialogThenTapOpensMain()
	{
		using var p = new Play();
		Assert.Equal("", Host.Bgm());
		p.Wait(3);
		Assert.Equal("bgm_main", Host.Bgm());
		// After the three-second logo wait the BGM has started, and no ATTDialogManager is
		// present.
		Assert.Null(Play.Get<Pririmex.ATTDialogManager>());
		p.host.Tap();
		// The half-second wait gives the scene change time to complete before activeSceneName is
		// read.
		p.Wait(0.5f);
		Assert.Equal("main", Engine.activeSceneName);
	}

	[Fact]
	public void TapIsIgnoredWhileAWindowIsOpenOrDragging()
	{
		using var p = new Play();
		p.Wait(3);
		p.Click("Canvas-title/DocumentRoot/BUTTON_option");
		// With the option window open, this tap must leave the scene at "top".
		p.host.Tap();
		p.Wait(0.5f);
		Assert.Equal("top", Engine.activeSceneName);
		p.Click("Canvas-option/DocumentRoot/BUTTON_close");
		// BeginDrag(null) puts TitleManager into its dragging state without a real pointer event;
		// the next tap must still be ignored.
		Play.Get<TitleManager>().BeginDrag(null);
		p.host.Tap();
		p.Wait(0.5f);
		Assert.Equal("top", Engine.activeSceneName);
	}

	[Fact]
	public void RecommendOpensTheStoreUrl()
	{
		using var p = new Play();
		p.Click("Canvas-title/DocumentRoot/BUTTON_recommend");
		// The expected log line is built from the localized store URL, so the test follows the
		// localization table rather than a fixed address.
		Assert.True(p.Logged("open URL " + LocalizeManager.instance.GetString("Android_PRIRIMEX_StoreURL")));
	}

	[Fact]
	public void OptionSettingsAreShownSavedAndRestored()
	{
		using var p = new Play();
		p.Wait(3);
		p.Click("Canvas-title/DocumentRoot/BUTTON_option");
		// Clicking an on button switches that setting off: the BGM stops at once, and the push
		// section then shows its off state.
		p.Click("Canvas-option/DocumentRoot/SECTION_bgm/SECTION_on/BUTTON_on");
		Assert.Equal("", Host.Bgm());
		p.Click("Canvas-option/DocumentRoot/SECTION_se/SECTION_on/BUTTON_on");
		p.Click("Canvas-option/DocumentRoot/SECTION_push/SECTION_on/BUTTON_on");
		Assert.NotNull(Play.Find("Canvas-option/DocumentRoot/SECTION_push/SECTION_off"));
		p.Click("Canvas-option/DocumentRoot/BUTTON_privacy");
		Assert.True(p.Logged("open URL " + LocalizeManager.instance.GetString("PrivacyPolicy")));
		p.Click("Canvas-option/DocumentRoot/BUTTON_close");
		Assert.Null(Play.Find("Canvas-option"));

		// The restarted run must take the settings from the save, so BGM stays silent and SE
		// cannot play.
		p.Restart();
		p.Wait(3);
		Assert.Equal("", Host.Bgm());
		Assert.False(SoundManager.instance.canPlaySE);
		p.Click("Canvas-title/DocumentRoot/BUTTON_option");
		Assert.NotNull(Play.Find("Canvas-option/DocumentRoot/SECTION_bgm/SECTION_off"));
		Assert.Null(Play.Find("Canvas-option/DocumentRoot/BUTTON_rule"));
		// Switching BGM back on from the off button starts bgm_main again.
		p.Click("Canvas-option/DocumentRoot/SECTION_bgm/SECTION_off/BUTTON_off");
		Assert.Equal("bgm_main", Host.Bgm());
	}

	[Fact]
	public void HelpPagesGoByTapsAndCloseAfterTheLast()
	{
		using var p = new Play();
		p.Click("Canvas-title/DocumentRoot/BUTTON_option");
		p.Click("Canvas-option/DocumentRoot/SECTION_help/BUTTON_look");
		Assert.NotNull(Play.Find("Canvas-option/help(Clone)"));
		// Five taps, half a second apart, page through the help; the extra three seconds let the
		// last page close.
		for (int i = 0; i < 5; i++) { p.host.Tap(); p.Wait(0.5f); }
		p.Wait(3);
		Assert.Null(Play.Find("Canvas-option/help(Clone)"));
	}

	[Fact]
	public void BackKeyOpensTheQuitWindowAndItsButtonClosesIt()
	{
		using var p = new Play();
		p.host.Key(KeyCode.Escape);
		Assert.NotNull(Play.Find("Canvas-windowQuitGame"));
		p.Click("Canvas-windowQuitGame/DocumentRoot/BUTTON_close");
		Assert.Null(Play.Find("Canvas-windowQuitGame"));
	}

	[Fact]
	public void ConsentPromptUnlessConsentWasSaved()
	{
		using (var p = new Play())
		{
			// With no consent saved, the consent prompt is logged and login is not.
			Assert.True(p.Logged("MrN: ShowYinsi"));
			Assert.False(p.Logged("MrN: Login"));
		}
		using (var p = new Play())
		{
			// Saving yszcYes as "Yes" before Restart makes the restarted run log the login.
			PlayerPrefs.SetString("yszcYes", "Yes");
			PlayerPrefs.Save();
			p.Restart();
			Assert.True(p.Logged("MrN: Login"));
		}
	}
}
