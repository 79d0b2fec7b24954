/*
 * Plays the logo scene, the free start menu and the au start menu, checking their timing, their
 * buttons, the scenes those buttons load, the managers built once across reloads, and the side
 * effects of the more-apps and LINE handlers. Saved products are set before start through
 * SavedWith, and the results are read from drawn items, the loaded scene, log lines and the raw
 * save file.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The logo and the start menus, played from the Player's scenes.
	public class StartTests : TestBase
	{
		void FreeMenu()
		{
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
		}

		[Fact]
		public void Logo_ignores_taps_for_its_time_then_fades_and_loads_the_start_menu()
		{
			// Starting with no scene name begins at the logo.
			player.Start(null);
			Assert.Equal("Logo", Engine.loadedScene);
			// A tap within the first two seconds brings no fade. A tap at three seconds starts it
			// on the next frame, while the logo stays loaded until the fade ends.
			Run("tap 640 360", "wait 2");
			Assert.False(Drawn("Fade"));
			Run("wait 1", "tap 640 360", "frames 1");
			Assert.True(Drawn("Fade"));
			Assert.Equal("Logo", Engine.loadedScene);
			Run("wait 3.5");
			Assert.Equal("StartMenu_FreeMobile", Engine.loadedScene);
		}

		[Fact]
		public void Free_menu_makes_the_managers_once_loads_the_save_and_shows_banner_and_buttons()
		{
			FreeMenu();
			Assert.True(Logged("billing: init"));
			Assert.True(Drawn("MelletiaBanner"));
			foreach (string b in new[] { "Zoo", "World", "Shop", "MoreFirst", "Setting", "Safari" }) { Assert.True(Drawn(b), b); }
			// Without the viewer owned, the ScreenSaver button is not drawn.
			Assert.False(Drawn("ScreenSaver"));

			// Reloading the menu must not build a second copy of any of these persistent objects.
			Engine.Load("StartMenu_FreeMobile");
			Run("wait 1");
			Assert.Single(Object.FindObjectsOfType<SaveManager>());
			Assert.Single(Object.FindObjectsOfType<AnimalPrefabManager>());
			Assert.Single(Object.FindObjectsOfType<SceanInfo>());
			Assert.Single(Object.FindObjectsOfType<MelletiaBannerView>());
		}

		[Fact]
		public void Owned_packs_are_reapplied_the_banner_goes_and_the_viewer_shows_its_button()
		{
			// Owning everything and the viewer reapplies the camel and whale unlocks, removes the
			// banner, and shows the ScreenSaver button.
			SavedWith(ShopDefine.eProductID.eProductID_AnimalAll, ShopDefine.eProductID.Safari_Viewer);
			FreeMenu();
			AnimalPrefabManager m = Find<AnimalPrefabManager>();
			Assert.True(m.IsEnable(AnimalDefine.eKind.eAnimal_Camel));
			Assert.True(m.IsEnable(AnimalDefine.eKind.eAnimal_Whale));
			Assert.False(Drawn("MelletiaBanner"));
			Assert.True(Drawn("ScreenSaver"));
		}

		[Theory]
		[InlineData("Zoo", "FreeMoveModeMobile")]
		[InlineData("World", "WorldModeMobile")]
		[InlineData("Shop", "ShopMobile")]
		[InlineData("Setting", "SettingModeMobile")]
		public void Menu_buttons_fade_out_and_load_their_scene(string button, string scene)
		{
			FreeMenu();
			TapOn(button);
			Run("frames 2");
			Assert.True(Drawn("Fade"));
			Run("wait 4");
			Assert.Equal(scene, Engine.loadedScene);
		}

		[Fact]
		public void More_first_unlocks_the_tiger_saves_and_later_starts_show_plain_more()
		{
			FreeMenu();
			// The first more-apps tap requests the page, unlocks the tiger, and swaps the button
			// to plain More.
			TapOn("MoreFirst");
			Run("wait 1");
			Assert.True(Logged("more apps: page requested"));
			Assert.True(Find<AnimalPrefabManager>().IsEnable(AnimalDefine.eKind.eAnimal_Tiger));
			Assert.True(Drawn("More") && !Drawn("MoreFirst"));
			byte[] save = File.ReadAllBytes(Path.Combine(dataDir, "en49t5hi97ho"));
			// The tiger's byte sits at offset 8 plus its kind index, past the two leading ints of
			// the save.
			Assert.Equal(1, save[8 + (int)AnimalDefine.eKind.eAnimal_Tiger]);

			// After a restart the plain More button is still shown, so the swap was saved.
			Restart("StartMenu_FreeMobile");
			Run("wait 1");
			Assert.True(Drawn("More") && !Drawn("MoreFirst"));
			TapOn("More");
			Run("frames 1");
			Assert.True(Logged("more apps: page requested"));
		}

		[Fact]
		public void Safari_hides_menu_and_banner_for_the_interstitial_until_a_tap()
		{
			FreeMenu();
			TapOn("Safari");
			Run("frames 2");
			// The interstitial hides the menu, the banner and the title, and a tap brings all
			// three back.
			Assert.True(Drawn("MelletiaInterstitial"));
			Assert.False(Drawn("Zoo") || Drawn("MelletiaBanner") || Drawn("Title"));
			Run("tap 640 360", "frames 2");
			Assert.False(Drawn("MelletiaInterstitial"));
			Assert.True(Drawn("Zoo") && Drawn("MelletiaBanner") && Drawn("Title"));
		}

		[Fact]
		public void The_au_menu_waits_behind_the_refused_licence()
		{
			player.Start("StartMenu_au");
			// When the licence check is refused, the au menu never draws its buttons or title and
			// stays on its own scene.
			Run("wait 2", "tap 640 360", "wait 1");
			Assert.True(Logged("au licence: check refused"));
			Assert.False(Drawn("Zoo") || Drawn("Policy") || Drawn("Title"));
			Assert.Equal("StartMenu_au", Engine.loadedScene);
		}

		[Fact]
		public void Line_handlers_open_the_download_policy_and_rules_pages()
		{
			FreeMenu();
			// Five handlers are sent, three to StartMenu and two to LINE_FirstMsg.
			Run("send StartMenu PushBtn_LINEFriend", "send StartMenu PushBtn_LINEPolicy", "send StartMenu PushBtn_LINERules",
				"send LINE_FirstMsg PushBtn_Policy", "send LINE_FirstMsg PushBtn_Rules");
			Assert.True(Logged("OpenURL: http://line.naver.jp/app/ja/"));
			// The rules and terms pages are each opened twice, once by each of the two objects.
			Assert.Equal(2, Engine.log.FindAll(l => l == "OpenURL: http://line.naver.jp/app/line_rules/ja/").Count);
			Assert.Equal(2, Engine.log.FindAll(l => l == "OpenURL: https://kids.line.naver.jp/terms/ja/").Count);
		}
	}
}
