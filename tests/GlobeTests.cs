/*
 * Drives the globe scene through the game's own start menu, the way a user reaches it, then
 * asserts on what is drawn, the loaded scene, and the live animal objects. Globe opens the start
 * menu, optionally forces the tutorial flag, and taps World. Each test then taps, drags or waits
 * through Run steps. The checks cover the tutorial plates, which animal kinds stand on the globe,
 * how a drag spins it, and how tapping an animal hands the view to its camera or a zoom and then
 * returns it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The globe, played from the Player's scenes.
	public class GlobeTests : TestBase
	{
		/// <summary>
		/// Sets the tutorial flag after the menu has waited a second but before World is tapped, so
		/// the globe scene reads the value chosen here. The four-second wait covers the fade and
		/// the scene load.
		/// </summary>
		void Globe(bool tutorial = false)
		{
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
			Find<SceanInfo>().TutorialFlag = tutorial;
			TapOn("World");
			Run("wait 4");
			Assert.Equal("WorldModeMobile", Engine.loadedScene);
		}


		/// <summary>
		/// Sums how far the forward axis and the up axis each swing, so a roll about forward still
		/// counts. For example, a 10° yaw moves forward 10° and leaves up in place, giving 10.
		/// </summary>
		static float Turn(Quaternion a, Quaternion b)
		{
			return Vector3.Angle(a * Vector3.forward, b * Vector3.forward) + Vector3.Angle(a * Vector3.up, b * Vector3.up);
		}

		static AnimalBehaviourWorld[] Animals() { return Object.FindObjectsOfType<AnimalBehaviourWorld>(); }

		[Fact]
		public void First_visit_shows_the_how_to_plates_then_the_buttons_and_only_enabled_kinds_stand()
		{
			Globe(true);
			Assert.True(Drawn("WorldHowToEN0") && !Drawn("Back"));
			// Both taps land at the same point, and each one moves the how-to on by a plate. Only
			// after the second tap do the Back and Shop buttons appear.
			Run("tap 640 650", "wait 1");
			Assert.True(Drawn("WorldHowToEN1"));
			Run("tap 640 650", "wait 1");
			Assert.True(Drawn("Back") && Drawn("Shop") && !Drawn("WorldHowTo"));
			// With nothing bought, only these three kinds are enabled, and the names are sorted so
			// the order they spawn in does not matter.
			Assert.Equal(new[] { "WorldElephant", "WorldParrot", "WorldZebra" }, Animals().Select(a => a.name).OrderBy(n => n));
		}

		[Fact]
		public void A_trial_pack_stands_on_the_globe_too()
		{
			// The trial start time is written as Unix seconds from the local clock, which makes
			// the trial count as just begun.
			long now = (long)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
			PlayerPrefs.SetString("TrialUnlockInfo", "{\"packIdx\":4,\"startTime\":" + now + "}");
			Globe();
			// The three base kinds plus the three kinds of pack 4 give six.
			Assert.Equal(6, Animals().Length);
			Assert.Contains(Animals(), a => a.name == "WorldCamel");
		}

		[Fact]
		public void A_drag_spins_the_globe_its_animals_walk_and_holding_still_brakes_it()
		{
			Globe();
			Transform earth = Find<EarthBehaviour>().transform;
			Quaternion before = earth.rotation;
			// Two full drags, each held 0.3 s and then swept from x 300 to 1200 in 100-pixel
			// steps, build up enough spin to pass the 5° check.
			for (int i = 0; i < 2; i++)
			{
				Run("down 200 650", "wait 0.3");
				for (int x = 300; x <= 1200; x += 100) { Run("move " + x + " 650"); }
				Run("up");
			}
			Run("wait 0.5");
			Assert.True(Turn(before, earth.rotation) > 5f);
			Run("wait 1");
			Assert.All(Animals(), a => Assert.Equal(AnimalDefine.eActMode.eAct_Walk, a.GetMode()));

			// Holding the touch after a short move should brake the globe. Over the next second it
			// may turn by less than half a degree in total.
			Run("down 200 650", "wait 0.3", "move 400 650", "wait 1");
			Quaternion held = earth.rotation;
			Run("wait 1");
			Assert.True(Turn(held, earth.rotation) < 0.5f);
			Run("up");
		}

		[Fact]
		public void Tapping_an_animal_shows_it_through_its_camera_with_its_spell_until_its_act_ends()
		{
			Globe();
			AnimalBehaviourWorld zebra = Animals().First(a => a.name == "WorldZebra");
			Run("tap " + At(zebra), "wait 0.5");
			// The zebra's child camera has to be the first active camera, which shows it has taken
			// over from the main camera.
			Assert.Same(zebra.transform.Find("Camera").GetComponent<Camera>(), Camera.allCameras[0]);
			Assert.Equal(AnimalDefine.eActMode.eAct_Special, zebra.GetMode());
			// While an animal acts, every other animal is removed, and all three return once the
			// act ends about four seconds later.
			Assert.Single(Animals());
			Assert.Equal("SpellZebra(Clone)", Find<SpellMotion>().name);
			Run("wait 4");
			Assert.Equal("MainCamera", Camera.allCameras[0].name);
			Assert.Equal(3, Animals().Length);

			Find<SceanInfo>().FantasyMtnFlag = true;
			// The fantasy setting is switched on, so a double tap starts the Wonder act instead of
			// the Special one.
			Run("tap " + At(zebra), "tap " + At(zebra), "wait 0.5");
			Assert.Equal(AnimalDefine.eActMode.eAct_Wonder, zebra.GetMode());
		}

		[Fact]
		public void A_zoom_ends_without_the_animal_camera_and_keeps_the_background_without_its_marker()
		{
			Globe();
			AnimalBehaviourWorld zebra = Animals().First(a => a.name == "WorldZebra");
			// With its camera_rot child gone, the zebra's act still has to end on the main camera
			// and leave the background rotation exactly as it was.
			Object.Destroy(zebra.transform.Find("camera_rot").gameObject);
			Transform bg = Engine.FindByName("BG").transform;
			Quaternion home = bg.rotation;
			Run("tap " + At(zebra), "wait 4.5");
			Assert.Equal("MainCamera", Camera.allCameras[0].name);
			Assert.Equal(home, bg.rotation);

			AnimalBehaviourWorld elephant = Animals().First(a => a.name == "WorldElephant");
			// If the elephant's own camera is removed, the main camera zooms in on it instead. The
			// zoom, the spell and the hidden animals must all be cleared when the act ends.
			Object.Destroy(elephant.transform.Find("Camera").gameObject);
			Run("tap " + At(elephant), "wait 0.5");
			Assert.True(Find<MainCamera_World>().IsZoom());
			Assert.Single(Animals());
			Run("wait 4");
			Assert.False(Find<MainCamera_World>().IsZoom());
			Assert.Null(Find<SpellMotion>());
			Assert.Equal(3, Animals().Length);
		}

		[Theory]
		[InlineData("Back", "StartMenu_FreeMobile")]
		[InlineData("Shop", "ShopMobile")]
		public void Back_and_shop_fade_out_and_load_their_scene(string button, string scene)
		{
			Globe();
			TapOn(button);
			// Two frames are enough for the fade to start drawing. The later wait lets it finish
			// and load the target scene.
			Run("frames 2");
			Assert.True(Drawn("Fade"));
			Run("wait 4");
			Assert.Equal(scene, Engine.loadedScene);
		}
	}
}
