/*
 * Calls the game's managers and utilities directly, with no scene played, to check how pack
 * indices map to animal kinds, what the save file keeps, and how the trial unlock runs. Managers
 * builds the manager objects, EnabledCount counts the enabled kinds among kind indices 0 to 19,
 * and SaveUtil.Save and Load round-trip the state across an Engine.Reset. The trial tests add a
 * TrialUnlockMgr and set its start time through PlayerPrefs. The last test drives a ButtonGUI by
 * itself and tracks when its click action fires.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Pack numbering, saving and the trial unlock, through the game's own managers.
	public class SaveTests : TestBase
	{
		static int EnabledCount()
		{
			AnimalPrefabManager m = Find<AnimalPrefabManager>();
			int n = 0;
			// Only kind indices 0 to 19 are checked, so the counts asserted below are counts
			// within that range.
			for (int i = 0; i < 20; i++) { if (m.IsEnable((AnimalDefine.eKind)i)) { n++; } }
			return n;
		}

		[Theory]
		[InlineData(0, AnimalDefine.eKind.eAnimal_Giraffe, AnimalDefine.eKind.eAnimal_PolarBear, AnimalDefine.eKind.eAnimal_Owl)]
		[InlineData(1, AnimalDefine.eKind.eAnimal_Lion, AnimalDefine.eKind.eAnimal_Gorilla, AnimalDefine.eKind.eAnimal_Tortoise)]
		[InlineData(2, AnimalDefine.eKind.eAnimal_WTiger, AnimalDefine.eKind.eAnimal_Penguin, AnimalDefine.eKind.eAnimal_Rhino)]
		[InlineData(3, AnimalDefine.eKind.eAnimal_Panda, AnimalDefine.eKind.eAnimal_Wolf, AnimalDefine.eKind.eAnimal_Kangaroo)]
		[InlineData(4, AnimalDefine.eKind.eAnimal_Hippo, AnimalDefine.eKind.eAnimal_Eagle, AnimalDefine.eKind.eAnimal_Camel)]
		public void A_pack_index_unlocks_exactly_its_three_kinds_and_reads_as_bought(int pack, AnimalDefine.eKind a, AnimalDefine.eKind b, AnimalDefine.eKind c)
		{
			Managers();
			// Passing none clears every kind first, so the count after the real unlock comes from
			// that pack alone.
			AnimalUtil.Unlock_AnimalPack(ShopDefine.eProductID.none);
			Assert.Equal(0, EnabledCount());

			AnimalUtil.Unlock_AnimalPack((ShopDefine.eProductID)pack);
			AnimalPrefabManager m = Find<AnimalPrefabManager>();
			Assert.Equal(3, EnabledCount());
			Assert.True(m.IsEnable(a) && m.IsEnable(b) && m.IsEnable(c));
			// Of the transaction slots 0 to 6, only the unlocked pack's own slot may read as
			// bought. For pack 2, for example, slots 0, 1 and 3 to 6 must read false.
			for (int i = 0; i < 7; i++) { Assert.Equal(i == pack, ShopUtil.CheckExist_Transaction(i)); }
		}

		[Fact]
		public void The_all_animals_product_unlocks_all_fifteen_and_the_viewer_its_flag()
		{
			Managers();
			AnimalUtil.Unlock_AnimalPack(ShopDefine.eProductID.eProductID_AnimalAll);
			// The all-animals product enables fifteen of the twenty checked kinds. The viewer
			// purchase sets only its own flag and leaves that count unchanged.
			Assert.Equal(15, EnabledCount());
			Assert.True(ShopUtil.CheckBought_AnimalAll());
			Assert.False(ShopUtil.CheckBought_SafariViewer());

			AnimalUtil.Unlock_AnimalPack(ShopDefine.eProductID.Safari_Viewer);
			Assert.True(ShopUtil.CheckBought_SafariViewer());
			Assert.Equal(15, EnabledCount());
		}

		[Fact]
		public void Unlocked_kinds_and_the_five_flags_survive_a_restart()
		{
			Managers();
			AnimalUtil.Unlock_AnimalPack(ShopDefine.eProductID.Lion);
			// The Lion pack gives three kinds and the more-games reward adds the tiger, so four
			// are expected after reload.
			AnimalUtil.UnLock_ServiceAnimal_MoreGame();
			SceanInfo info = Find<SceanInfo>();
			info.FantasyMtnFlag = true;
			info.DispSpellFlag = false;
			info.ScreenSaverSleepFlag = true;
			info.TutorialFlag = false;
			info.SafariViewerFlag = true;
			SaveUtil.Save();

			// Reset clears the scene objects, so whatever is found after Load comes from the save
			// file alone.
			Engine.Reset();
			Managers();
			SaveUtil.Load();
			AnimalPrefabManager m = Find<AnimalPrefabManager>();
			info = Find<SceanInfo>();
			Assert.Equal(0, Find<SaveManager>().CheckLoadErr());
			Assert.Equal(4, EnabledCount());
			// The Lion product is pack index 1, the same as in the pack theory above.
			Assert.True(ShopUtil.CheckBought_AnimalPack(1));
			Assert.True(m.IsEnable(AnimalDefine.eKind.eAnimal_Tiger));
			Assert.True(info.FantasyMtnFlag && !info.DispSpellFlag && info.ScreenSaverSleepFlag && !info.TutorialFlag && info.SafariViewerFlag);
		}

		[Fact]
		public void A_newer_save_is_refused_and_no_save_leaves_the_defaults()
		{
			Managers();
			// With no save file, Load reports error 0 and the defaults stay: spell shown, tutorial
			// on, fantasy off.
			SaveUtil.Load();
			SceanInfo info = Find<SceanInfo>();
			Assert.Equal(0, Find<SaveManager>().CheckLoadErr());
			Assert.True(info.DispSpellFlag && info.TutorialFlag && !info.FantasyMtnFlag);

			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Application.persistentDataPath, "en49t5hi97ho"))))
			{
				// The file is laid out as two 4-byte ints followed by one byte per entry. The
				// second int is set to 99999, and Load must answer error 1 and apply none of the
				// 25 set bytes.
				w.Write(1);
				w.Write(99999);
				for (int i = 0; i < 25; i++) { w.Write((byte)1); }
			}
			SaveUtil.Load();
			Assert.Equal(1, Find<SaveManager>().CheckLoadErr());
			Assert.Equal(0, EnabledCount());
			Assert.False(info.FantasyMtnFlag);
		}

		[Fact]
		public void A_save_without_scene_info_keeps_the_file_and_a_high_last_byte_is_read()
		{
			Managers();
			AnimalUtil.Unlock_AnimalPack(ShopDefine.eProductID.Lion);
			Find<SceanInfo>().FantasyMtnFlag = true;
			SaveUtil.Save();
			UnityEngine.Object.Destroy(Find<SceanInfo>().gameObject);
			// Destroy only takes effect at the end of a frame, so a frame must pass before the
			// second Save can see the scene info gone.
			Engine.Frame();
			SaveUtil.Save();

			Engine.Reset();
			Managers();
			// Loading still gives the fantasy flag and the three Lion kinds, so the second Save
			// did not overwrite the first file.
			SaveUtil.Load();
			Assert.True(Find<SceanInfo>().FantasyMtnFlag);
			Assert.Equal(3, EnabledCount());

			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "en49t5hi97ho"), new byte[] { 0xC3 });
			SaveManager save = Find<SaveManager>();
			// The three messages are sent in the order a load runs: start, read a byte, end. The
			// byte is 0xC3, which is above 127, and it must come back as 195 rather than a
			// negative value.
			save.gameObject.SendMessage("AnimalFileLoadStart");
			save.gameObject.SendMessage("FileLoadByte");
			save.gameObject.SendMessage("FileLoadEnd");
			Assert.Equal(0xC3, save.getbyte);
		}

		static void TrialManager()
		{
			Managers();
			// The manager is built inside Engine.Build, and the frame that follows lets it run its
			// start-up before the test queries it.
			Engine.Build(() => new GameObject("TrialUnlockMgr").AddComponent<TrialUnlockMgr>());
			Engine.Frame();
		}

		static readonly AnimalDefine.eKind[][] PackKinds = {
			new[] { AnimalDefine.eKind.eAnimal_Giraffe, AnimalDefine.eKind.eAnimal_PolarBear, AnimalDefine.eKind.eAnimal_Owl },
			new[] { AnimalDefine.eKind.eAnimal_Lion, AnimalDefine.eKind.eAnimal_Gorilla, AnimalDefine.eKind.eAnimal_Tortoise },
			new[] { AnimalDefine.eKind.eAnimal_WTiger, AnimalDefine.eKind.eAnimal_Penguin, AnimalDefine.eKind.eAnimal_Rhino },
			new[] { AnimalDefine.eKind.eAnimal_Panda, AnimalDefine.eKind.eAnimal_Wolf, AnimalDefine.eKind.eAnimal_Kangaroo },
			new[] { AnimalDefine.eKind.eAnimal_Hippo, AnimalDefine.eKind.eAnimal_Eagle, AnimalDefine.eKind.eAnimal_Camel },
		};

		[Fact]
		public void A_trial_unlocks_an_unowned_pack_and_survives_a_restart()
		{
			TrialManager();
			// Packs 0 to 3 are owned, so no trial is running yet (-1) and the random pick can only
			// be pack 4.
			for (int i = 0; i < 4; i++) { AnimalUtil.Unlock_AnimalPack((ShopDefine.eProductID)i); }
			Assert.Equal(-1, TrialUnlockMgr.GetUnlockPackIdx());
			Assert.Equal(4, TrialUnlockMgr.RandomUnlockPack());

			Engine.Reset();
			// After the reset a new manager must pick up the running trial, and it may unlock
			// exactly the three kinds of pack 4 out of the twenty checked.
			TrialManager();
			Assert.True(TrialUnlockMgr.IsUnlock());
			Assert.Equal(4, TrialUnlockMgr.GetUnlockPackIdx());
			for (int k = 0; k < 20; k++)
			{
				AnimalDefine.eKind kind = (AnimalDefine.eKind)k;
				Assert.Equal(Array.IndexOf(PackKinds[4], kind) >= 0, TrialUnlockMgr.IsUnlockAnimal(kind));
			}
		}

		[Theory]
		[InlineData(29, true)]
		[InlineData(31, false)]
		public void A_trial_ends_thirty_minutes_after_it_began(int minutesAgo, bool running)
		{
			// Backdating the start by 29 minutes (1740 s) must leave the trial running. Backdating
			// by 31 minutes (1860 s) must end it, which also locks the penguin of pack 2.
			long start = (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds - minutesAgo * 60;
			PlayerPrefs.SetString("TrialUnlockInfo", "{\"packIdx\":2,\"startTime\":" + start + "}");
			TrialManager();
			Assert.Equal(running, TrialUnlockMgr.IsUnlock());
			Assert.Equal(running, TrialUnlockMgr.IsUnlockAnimal(AnimalDefine.eKind.eAnimal_Penguin));
		}

		[Fact]
		public void A_button_runs_its_action_the_frame_after_a_release_inside_it()
		{
			int clicks = 0;
			ButtonGUI button = null;
			Engine.Build(() =>
			{
				button = new GameObject("Btn").AddComponent<ButtonGUI>();
				button.btnSkin = new GUISkin { customStyles = new[] { new GUIStyle() } };
			});
			// The button is centred at (100, 100). The first tap at x 200 lies 100 pixels away and
			// must not count, while the tap at (110, 90) falls inside it.
			button.Init(new Vector2(100, 100), 50, () => clicks++);
			button.SetAppearFlag(true);
			// Ten frames are run so the button can finish appearing before CheckIn is asserted.
			player.Frames(10);
			Assert.True(button.CheckIn());

			Run("tap 200 100");
			player.Frames(2);
			Assert.Equal(0, clicks);
			Run("tap 110 90");
			// The click action does not fire on the release itself but on the frame after it.
			Assert.Equal(0, clicks);
			player.Frames(1);
			Assert.Equal(1, clicks);
		}
	}
}
