/*
 * Drives the zoo scene through the player session. Each test enters from the start menu by tapping
 * the Zoo button, sends text commands (tap, down, move, up, drag, wait, frames) and checks the
 * loaded scene, GUI draws and the objects found in the scene. Zoo clears the tutorial flag before
 * entering so the how-to plates are skipped, and Choose picks the kind that a ground tap creates.
 * Each test relies on TestBase for a fresh engine, a fresh save folder and a seeded random
 * generator.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The zoo, played from the Player's scenes.
	public class ZooTests : TestBase
	{
		/// <summary>
		/// Enters without touching the tutorial flag, so the zoo opens as it would on a first
		/// visit.
		/// </summary>
		void EnterZoo()
		{
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
			TapOn("Zoo");
			Run("wait 4");
			Assert.Equal("FreeMoveModeMobile", Engine.loadedScene);
		}

		// Enters the zoo with the tutorial already seen.
		void Zoo()
		{
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
			// Set after the menu has run for a second and before the tap, so the zoo sees the flag
			// already cleared.
			Find<SceanInfo>().TutorialFlag = false;
			TapOn("Zoo");
			Run("wait 4");
		}

		static AnimalBehaviour[] Animals() { return Object.FindObjectsOfType<AnimalBehaviour>(); }


		void Choose(AnimalDefine.eKind kind)
		{
			// The first tap opens the strip of kind buttons, and the second picks one of them.
			TapOn("AnimalButtons");
			Run("wait 0.5");
			// Each button is named by its texture offset, which is the kind's value divided by 20
			// with up to three decimals; a kind with value 3 gives the prefix "AnimalButtons
			// uv(0.15, 0.5".
			TapOn(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AnimalButtons uv({0:0.###}, 0.5", (int)kind / 20f));
			Run("wait 0.5");
		}

		[Fact]
		public void First_visit_shows_the_how_to_plates_one_tap_each_then_the_buttons()
		{
			EnterZoo();
			// Each of the plates HowToEN0 to HowToEN2 needs one tap to dismiss, and Back stays
			// hidden while any plate shows.
			for (int i = 0; i < 3; i++)
			{
				Assert.True(Drawn("HowToEN" + i));
				Assert.False(Drawn("Back"));
				Run("tap 640 600", "wait 1");
			}
			Assert.False(Drawn("HowToEN"));
			Assert.True(Drawn("Back") && Drawn("CamChange") && Drawn("View"));

			// Going back to the menu and re-entering must not bring the plates back.
			TapOn("Back");
			Run("wait 4");
			TapOn("Zoo");
			Run("wait 4.5");
			Assert.False(Drawn("HowToEN"));
			Assert.True(Drawn("Back"));
		}

		[Fact]
		public void Tapping_ground_creates_the_chosen_kind_and_dragging_keeps_creating()
		{
			Zoo();
			Choose(AnimalDefine.eKind.eAnimal_Zebra);
			int before = Animals().Length;
			// Two frames allow the animal and its particle to be created before the counts are
			// taken.
			Run("tap 500 500", "frames 2");
			AnimalBehaviour made = Animals().Last();
			Assert.Equal(before + 1, Animals().Length);
			Assert.Equal(AnimalDefine.eKind.eAnimal_Zebra, made.kind);
			Assert.True(Object.FindObjectsOfType<DestroyParticle>().Length > 0);

			Run("drag 300 560 980 560 30", "frames 2");
			// The drag from x 300 to x 980 must create at least four more animals, all of the
			// chosen kind.
			Assert.True(Animals().Length >= before + 5);
			Assert.All(Animals().Skip(before), a => Assert.Equal(AnimalDefine.eKind.eAnimal_Zebra, a.kind));
		}

		[Fact]
		public void Only_enabled_or_trial_kinds_can_be_chosen_and_the_last_button_is_random()
		{
			// The trial is stored as JSON with pack index 1 and a start time of now in Unix
			// seconds, so it is still running when the zoo opens.
			long now = (long)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
			PlayerPrefs.SetString("TrialUnlockInfo", "{\"packIdx\":1,\"startTime\":" + now + "}");
			Zoo();
			TapOn("AnimalButtons");
			Run("wait 0.5");
			string[] kinds = GUI.lastScreen.Where(d => d.what.StartsWith("AnimalButtons uv("))
				.Select(d => d.what).ToArray();
			// Elephant, Parrot, Zebra, the trial pack's Lion, Gorilla and Tortoise, and the random button.
			Assert.Equal(7, kinds.Length);
			// The button at offset 0.35 must be offered and the one at 0.15 must not.
			Assert.Contains(kinds, k => k.StartsWith("AnimalButtons uv(0.35,"));
			Assert.DoesNotContain(kinds, k => k.StartsWith("AnimalButtons uv(0.15,"));

			// The random button is the one drawn at offset 0, 0.
			TapOn("AnimalButtons uv(0, 0,");
			Run("wait 0.5");
			Assert.Equal(AnimalDefine.eKind.eAnimal_Random, Find<SceanManage_FreeMove>().GetCreateAnimalType());
			Run("tap 500 500", "frames 2");
			// The random kind must come from this set, which leaves out Parrot.
			Assert.Contains(Animals().Last().kind, new[] { AnimalDefine.eKind.eAnimal_Elephant, AnimalDefine.eKind.eAnimal_Zebra,
				AnimalDefine.eKind.eAnimal_Lion, AnimalDefine.eKind.eAnimal_Gorilla, AnimalDefine.eKind.eAnimal_Tortoise });
		}
	
		static MainCamera_FreeMove Cam() { return (MainCamera_FreeMove)Camera.allCameras[0].GetComponent("MainCamera_FreeMove"); }

		[Fact]
		public void Tapping_an_animal_takes_control_plays_its_sound_zooms_and_spells_its_name()
		{
			Zoo();
			AnimalBehaviour animal = Animals()[0];
			Vector3 home = Camera.allCameras[0].transform.position;
			// Presses at the point where the camera sees the animal's body, and the press alone
			// gives control and the tap sound.
			Run("down " + At(animal));
			Assert.True(animal.IsControl());
			Assert.Equal("SE1", Find<Ctrl_Tap>().GetComponent<AudioSource>().lastClip.name);
			Run("up", "wait 1.5");
			Assert.True(Cam().IsZoom());
			Assert.Equal(AnimalDefine.eActMode.eAct_Special, animal.GetMode());
			Assert.Matches("Voice[01]$", animal.GetComponent<AudioSource>().lastClip.name);
			Assert.True(Vector3.Distance(Camera.allCameras[0].transform.position, animal.transform.position) < Vector3.Distance(home, animal.transform.position));
			SpellMotion spell = Find<SpellMotion>();
			// Substring(8) removes "eAnimal_", so a zebra expects "SpellZebra(Clone)".
			Assert.Equal("Spell" + animal.kind.ToString().Substring(8) + "(Clone)", spell.name);

			// After six more seconds the name must be gone.
			Run("wait 6");
			Assert.Null(Find<SpellMotion>());
		}

		[Fact]
		public void Double_tap_plays_the_wonder_motion_and_no_spell_shows_with_names_off()
		{
			Zoo();
			SceanInfo info = Find<SceanInfo>();
			info.FantasyMtnFlag = true;
			info.DispSpellFlag = false;
			AnimalBehaviour animal = Animals()[0];
			string at = At(animal);
			// Two taps at the same point form a double tap.
			Run("tap " + at, "tap " + at, "wait 1.5");
			Assert.Equal(AnimalDefine.eActMode.eAct_Wonder, animal.GetMode());
			Assert.Equal(AnimalDefine.eMtnIdx.SP3, animal.GetCurrentMotionIdx());
			Assert.Null(Find<SpellMotion>());

			info.FantasyMtnFlag = false;
			// The five-second wait lets the wonder motion end, and the point is recomputed because
			// the animal may have moved.
			Run("wait 5", "tap " + At(animal), "tap " + At(animal), "wait 1.5");
			Assert.Equal(AnimalDefine.eActMode.eAct_Special, animal.GetMode());
		}

		[Fact]
		public void Dragging_an_animal_makes_it_follow_and_a_swipe_runs_it_with_its_kind()
		{
			Zoo();
			Choose(AnimalDefine.eKind.eAnimal_Zebra);
			Run("tap 500 520", "frames 2", "tap 560 520", "frames 2");
			Choose(AnimalDefine.eKind.eAnimal_Elephant);
			Run("tap 900 560", "frames 2");
			// The last three animals, in order, are the two zebras and then the elephant.
			AnimalBehaviour[] made = Animals().Skip(Animals().Length - 3).ToArray();
			AnimalBehaviour zebra = made[0], other = made[1], elephant = made[2];

			string at = At(other);
			string[] p = at.Split(' ');
			float x = float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture);
			// A press, two moves of 150 px to the right and a release make a swipe on the second
			// zebra; the other zebra runs too because it is the same kind, and the elephant does
			// not.
			Run("down " + at, string.Format(System.Globalization.CultureInfo.InvariantCulture, "move {0} {1}", x + 150, p[1]), string.Format(System.Globalization.CultureInfo.InvariantCulture, "move {0} {1}", x + 300, p[1]), "up", "frames 1");
			Assert.Equal(AnimalDefine.eActMode.eAct_Run, other.GetMode());
			Assert.Equal(AnimalDefine.eActMode.eAct_Run, zebra.GetMode());
			Assert.NotEqual(AnimalDefine.eActMode.eAct_Run, elephant.GetMode());

			// GUI y is flipped for screen space (720 - 560 = 160), and the ray meets the ground at
			// y 0 at t = -origin.y / direction.y; an origin at y 10 and a direction y of -0.5 give
			// t = 20.
			Ray ray = Camera.allCameras[0].ScreenPointToRay(new Vector3(150, 720 - 560, 0));
			Vector3 target = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
			float far = Vector3.Distance(elephant.transform.position, target);
			// Holding the elephant and moving to (150, 560) for eight seconds must bring it at
			// least two units closer to that ground point.
			Run("down " + At(elephant), "wait 0.3", "move 200 560", "move 150 560", "wait 8");
			Assert.Equal(AnimalDefine.eActMode.eAct_Follow, elephant.GetMode());
			Assert.True(Vector3.Distance(elephant.transform.position, target) < far - 2f);
			Run("up");
		}

		[Fact]
		public void Birds_of_a_kind_flock_into_running_together()
		{
			Zoo();
			AnimalFactory factory = Find<AnimalFactory>();
			factory.CreateBird_Adjust((int)AnimalDefine.eKind.eAnimal_Parrot, new Vector3(0, 4, 5), Quaternion.identity);
			factory.CreateBird_Adjust((int)AnimalDefine.eKind.eAnimal_Parrot, new Vector3(2, 4, 5), Quaternion.identity);
			Run("frames 2");
			AnimalBehaviour[] birds = Animals().Where(a => a.kind == AnimalDefine.eKind.eAnimal_Parrot).ToArray();
			// Making one parrot run must make the other run within ten frames.
			birds[0].ChangeMode(AnimalDefine.eActMode.eAct_Run);
			Run("frames 10");
			Assert.Equal(AnimalDefine.eActMode.eAct_Run, birds[1].GetMode());
		}

		[Fact]
		public void Buttons_hide_after_five_seconds_and_cameras_cycle_with_grass_hidden_from_below()
		{
			Zoo();
			// Five and a half seconds without input hide the buttons, and the next tap shows them
			// again.
			Run("tap 300 650", "wait 5.5");
			Assert.False(Drawn("Back"));
			Run("tap 1000 650", "wait 0.5");
			Assert.True(Drawn("Back"));

			GameObject grass = Find<SceanManage_FreeMove>().grass;
			// One CamChange tap per step, ending back on the main camera; the grass is inactive
			// only for the bottom camera.
			string[] order = { "CameraTop", "CameraSide", "CameraBottom", "CameraMain" };
			foreach (string cam in order)
			{
				TapOn("CamChange");
				Run("frames 2");
				Assert.Equal(cam, Camera.allCameras[0].name);
				Assert.Equal(cam != "CameraBottom", grass.activeSelf);
			}

			TapOn("View");
			Run("wait 0.5");
			Assert.True(Drawn("CameraRoll"));
		}

		[Fact]
		public void The_factory_counts_an_animal_that_walks_and_stops_again_as_stopped()
		{
			Zoo();
			AnimalFactory f = Find<AnimalFactory>();
			// A walk followed by a stop must leave the stopped count where it was.
			f.CreateAnimal_Adjust((int)AnimalDefine.eKind.eAnimal_Zebra, new Vector3(0, 0, 5), Quaternion.identity);
			int stopped = f.GetStopNum();
			f.SendWalk();
			f.SendStop();
			Assert.Equal(stopped, f.GetStopNum());
		}

		[Fact]
		public void A_motion_whose_clip_the_model_lacks_plays_nothing_and_a_new_spell_replaces_the_old()
		{
			Zoo();
			AnimalMotion motion = Animals()[0].GetComponent<AnimalMotion>();
			// A clip name the model lacks must leave the motion not playing.
			motion.animName_SP4 = "an013_xx";
			motion.ChangeMotion(AnimalDefine.eMtnIdx.SP4, 0f);
			Assert.False(motion.IsPlaying());

			SpellManage spells = Find<SpellManage>();
			spells.CreateSpell(AnimalDefine.eSpellType.eZebra);
			Run("frames 1");
			spells.CreateSpell(AnimalDefine.eSpellType.eElephant);
			Run("frames 1");
			// The second spell must replace the first, so exactly one remains.
			Assert.Equal("SpellElephant(Clone)", Assert.Single(Object.FindObjectsOfType<SpellMotion>()).name);
		}

		[Fact]
		public void A_runner_turns_towards_the_point_ahead_of_the_camera_on_its_left()
		{
			Zoo();
			Run("wait 10.5");
			Transform cam = Camera.allCameras[0].transform;
			// The target is 25 units ahead of and 10 units below the camera, in camera space.
			Vector3 target = cam.TransformPoint(25 * Vector3.forward - 10 * Vector3.up);
			Find<AnimalFactory>().CreateAnimal_Adjust((int)AnimalDefine.eKind.eAnimal_Zebra, new Vector3(-20, 0, 0), Quaternion.identity);
			Run("frames 2");
			AnimalBehaviour runner = Animals().Last();
			Vector3 to = target - runner.transform.position;
			to.y = 0;
			// Atan2(x, z) is the yaw from +z, so a direction of (1, 0, 1) gives 45 degrees and the
			// runner is set to 105, which is 60 degrees off the target.
			runner.SetRot(Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg + 60);
			runner.ChangeMode(AnimalDefine.eActMode.eAct_Run);
			Run("frames 8");
			// After eight frames the runner must have turned between 1 and 10 degrees towards the
			// target.
			Assert.InRange(Vector3.Angle(runner.transform.forward, to), 50f, 59f);
		}

		[Theory]
		[InlineData("Back", "StartMenu_FreeMobile")]
		[InlineData("Shop", "ShopMobile")]
		public void Back_and_shop_fade_out_and_load_their_scene(string button, string scene)
		{
			Zoo();
			TapOn(button);
			// Two frames after the tap the fade must be drawn, and four seconds later the new
			// scene must be loaded.
			Run("frames 2");
			Assert.True(Drawn("Fade"));
			Run("wait 4");
			Assert.Equal(scene, Engine.loadedScene);
		}
	}
}
