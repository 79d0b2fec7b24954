/*
 * Plays the screen saver scene, reached from the start menu with the viewer product always saved
 * as owned, and checks its camera cycle, the animals it spawns, the tap and drag responses, and
 * the buttons. ScreenSaver saves the given products plus the viewer, taps the ScreenSaver button
 * and waits for the scene. Visible picks an animal that can be aimed at with a screen tap.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The screen saver, played from the Player's scenes (the viewer is owned).
	public class ScreenSaverTests : TestBase
	{
		void ScreenSaver(params ShopDefine.eProductID[] owned)
		{
			// The viewer is added to every owned list, since the ScreenSaver button only shows
			// once the viewer is owned.
			SavedWith(owned.Concat(new[] { ShopDefine.eProductID.Safari_Viewer }).ToArray());
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
			TapOn("ScreenSaver");
			Run("wait 4");
			Assert.Equal("ScreenSaverMobile", Engine.loadedScene);
		}


		// The nearest animal the camera sees, well inside the screen.
		static AnimalBehaviour Visible()
		{
			// An animal is kept only if it lies in front of the camera, less than 40 units away,
			// and between 10–85% across and 10–80% up the viewport. First throws if no animal
			// qualifies.
			Camera cam = Camera.allCameras[0];
			return Object.FindObjectsOfType<AnimalBehaviour>().Where(a =>
			{
				Vector3 v = cam.WorldToViewportPoint(a.transform.position);
				return v.z > 0 && v.z < 40 && v.x > 0.1f && v.x < 0.85f && v.y > 0.1f && v.y < 0.8f;
			}).OrderBy(a => cam.WorldToViewportPoint(a.transform.position).z).First();
		}

		[Fact]
		public void Cameras_take_turns_animals_keep_coming_and_the_screen_does_not_sleep()
		{
			ScreenSaver();
			// While the screen saver runs, the display is kept awake.
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			Assert.Equal("CameraMain", Camera.allCameras[0].name);
			GameObject grass = Find<MainLoop_ScreenSaver>().grass;
			// Every ten seconds the view moves to the next camera, ending back on the main one.
			// The grass is hidden only while the bottom camera is in use.
			foreach (string cam in new[] { "CameraTop", "CameraSide", "CameraBottom", "CameraMain" })
			{
				Run("wait 10");
				Assert.Equal(cam, Camera.allCameras[0].name);
				Assert.Equal(cam != "CameraBottom", grass.activeSelf);
			}
			AnimalBehaviour[] animals = Object.FindObjectsOfType<AnimalBehaviour>();
			Assert.True(animals.Length >= 10);
			Assert.Contains(animals, a => a.kind == AnimalDefine.eKind.eAnimal_Parrot);
			// Every spawned animal has to be an enabled kind, and with no packs owned the parrot
			// is among them.
			Assert.All(animals, a => Assert.True(Find<AnimalPrefabManager>().IsEnable(a.kind)));
			Assert.Equal(AnimalDefine.eMtnIdx.Run, Find<AnimalSS>().GetComponent<AnimalMotion>().GetCurrentMotionIdx());

			Run("tap 640 700", "wait 1");
			TapOn("Back");
			Run("wait 4");
			Assert.Equal("StartMenu_FreeMobile", Engine.loadedScene);
			// Leaving through Back must give up the never-sleep setting.
			Assert.NotEqual(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		}

		[Fact]
		public void With_the_sleep_setting_on_the_screen_may_sleep()
		{
			SavedWith(ShopDefine.eProductID.Safari_Viewer);
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
			// The flag is set in the menu before the scene loads, so the screen saver reads it and
			// lets the screen sleep.
			Find<SceanInfo>().ScreenSaverSleepFlag = true;
			TapOn("ScreenSaver");
			Run("wait 4");
			Assert.NotEqual(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		}

		[Fact]
		public void A_tap_shows_the_buttons_for_five_seconds_and_animals_act_on_taps_drags_and_swipes()
		{
			ScreenSaver();
			Run("wait 3");
			Assert.False(Drawn("Back"));
			AnimalBehaviour a = Visible();
			Run("tap " + At(a), "wait 0.5");
			// A tap on an animal also brings up the four buttons.
			Assert.True(Drawn("Back") && Drawn("CamChange") && Drawn("Shop") && Drawn("NotificationMark"));
			Assert.Equal(AnimalDefine.eActMode.eAct_Special, a.GetMode());

			Find<SceanInfo>().FantasyMtnFlag = true;
			a = Visible();
			Run("tap " + At(a), "tap " + At(a), "frames 2");
			Assert.Equal(AnimalDefine.eActMode.eAct_Wonder, a.GetMode());

			a = Visible();
			// The touch is held for 0.3 s before moving, which turns the drag into Follow rather
			// than a swipe.
			Run("down " + At(a), "wait 0.3", "move 100 600", "move 80 600", "frames 3");
			Assert.Equal(AnimalDefine.eActMode.eAct_Follow, a.GetMode());
			Run("up");

			a = Visible();
			string[] p = At(a).Split(' ');
			float x = float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture);
			// The screen x of the animal is parsed with the invariant culture, then moved 150 and
			// 300 pixels right in one quick stroke. That swipe must start the Run act.
			Run("down " + At(a), "move " + (int)(x + 150) + " " + p[1], "move " + (int)(x + 300) + " " + p[1], "up", "frames 1");
			Assert.Equal(AnimalDefine.eActMode.eAct_Run, a.GetMode());

			// 5.5 s after the last touch the buttons are hidden again, which is just past their
			// five-second display.
			Run("wait 5.5");
			Assert.False(Drawn("Back"));
		}

		[Fact]
		public void A_running_group_of_a_list_with_no_kinds_makes_nothing()
		{
			ScreenSaver();
			// Disabling the parrot and rebuilding the list leaves the running bird group with no
			// kinds, so creating it must return false.
			Find<AnimalPrefabManager>().SetEnable(AnimalDefine.eKind.eAnimal_Parrot, false);
			AnimalFactory f = Find<AnimalFactory>();
			f.UpdateList();
			Assert.False(f.CreateBird_SS_Run(new Vector3(0, 5, 20), Quaternion.identity, 0.5f));
		}

		[Fact]
		public void Shop_is_hidden_once_everything_is_owned()
		{
			ScreenSaver(ShopDefine.eProductID.eProductID_AnimalAll);
			Run("tap 640 700", "wait 1");
			Assert.True(Drawn("Back") && Drawn("CamChange"));
			Assert.False(Drawn("Shop"));
		}

		[Fact]
		public void Shop_opens_the_shop()
		{
			ScreenSaver();
			Run("tap 640 700", "wait 1");
			TapOn("Shop");
			Run("wait 4");
			Assert.Equal("ShopMobile", Engine.loadedScene);
		}
	}
}
