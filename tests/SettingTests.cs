using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The settings scene, played from the Player's scenes.
	public class SettingTests : TestBase
	{
		// A resting plate's x: centred, 576 wide on the 1280 screen.
		const float RestX = 352f;
		static readonly string[] Plates = { "AnimalName", "HappyAction", "ScreenSaver", "TutorialOn" };

		// The settings scene, loaded from the start menu so Back has a scene to return to.
		void Settings()
		{
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
			Engine.Load("SettingModeMobile");
		}

		static bool[] Flags()
		{
			SceanInfo si = Find<SceanInfo>();
			return new[] { si.DispSpellFlag, si.FantasyMtnFlag, si.ScreenSaverSleepFlag, si.TutorialFlag };
		}

		// Runs 30 frames; per plate (top first), the frame its x first passed the test.
		int[] FramesUntil(Func<float, bool> test, out int labelAt)
		{
			int[] at = new int[4];
			labelAt = 0;
			for (int f = 1; f <= 30; f++)
			{
				player.Frames(1);
				float[] xs = GUI.lastScreen.Where(d => d.what == "SettingPlate").Select(d => d.rect.x).ToArray();
				for (int i = 0; i < 4; i++) { if (at[i] == 0 && test(xs[i])) { at[i] = f; } }
				if (labelAt == 0 && Drawn("\"1.0\"")) { labelAt = f; }
			}
			return at;
		}

		[Fact]
		public void Setting_flips_the_four_flags_and_Back_saves_them_and_returns_to_the_menu()
		{
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
			TapOn("Setting");
			Run("wait 5");
			Assert.Equal("SettingModeMobile", Engine.loadedScene);
			Assert.True(Drawn("\"1.0\""));
			Assert.Equal(new[] { true, false, false, true }, Flags());
			foreach (string p in Plates) { TapOn(p + "_O"); }
			Run("frames 1");
			Assert.Equal(new[] { false, true, true, false }, Flags());
			Assert.True(Drawn("AnimalName_Off") && Drawn("HappyAction_On") && Drawn("ScreenSaver_On") && Drawn("TutorialOn_Off"));

			TapOn("Back");
			Run("wait 5");
			Assert.Equal("StartMenu_FreeMobile", Engine.loadedScene);

			Restart("SettingModeMobile");
			Run("wait 1");
			Assert.Equal(new[] { false, true, true, false }, Flags());
			Assert.True(Drawn("AnimalName_Off") && Drawn("HappyAction_On") && Drawn("ScreenSaver_On") && Drawn("TutorialOn_Off"));
		}

		[Fact]
		public void Plates_slide_in_one_by_one_and_leave_last_first_with_the_version_between()
		{
			Settings();
			int label;
			int[] rest = FramesUntil(x => x == RestX, out label);
			Assert.True(rest[0] < rest[1] && rest[1] < rest[2] && rest[2] < rest[3], string.Join(",", rest));
			// The label comes once the plates are placed: the game starts it as the last one
			// begins its final slide frames.
			Assert.InRange(label, rest[0] + 1, rest[3]);

			TapOn("Back");
			int[] gone = FramesUntil(x => x > RestX, out label);
			Assert.True(gone[3] < gone[2] && gone[2] < gone[1] && gone[1] < gone[0], string.Join(",", gone));
			Assert.False(Drawn("\"1.0\""));
		}

		[Fact]
		public void A_tap_on_a_sliding_plate_or_a_release_off_the_button_leaves_the_flag()
		{
			Settings();
			Run("frames 10");
			Assert.NotEqual(RestX, GUI.lastScreen.Last(d => d.what == "SettingPlate").rect.x);
			Run("tap 784 641", "wait 1");
			Assert.True(Flags()[3]);

			Run("down 784 641", "move 300 641", "up", "frames 1");
			Assert.True(Flags()[3]);
			Assert.True(Drawn("TutorialOn_On"));
		}
	}
}
