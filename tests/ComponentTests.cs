using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The components that only scenes or prefabs hold, where the Player places them.
	public class ComponentTests : TestBase
	{
		/// <summary>
		/// Shared setup: start the zoo scene from saved data, run one frame so its components
		/// exist, clear the tutorial flag, then wait one second.
		/// </summary>
		void Zoo()
		{
			SavedWith();
			player.Start("FreeMoveModeMobile");
			Run("frames 1");
			Find<SceanInfo>().TutorialFlag = false;
			Run("wait 1");
		}

		[Fact]
		public void AnimUV_scrolls_the_named_material_with_time_and_skips_a_missing_name()
		{
			Zoo();
			Run("wait 2");
			Material[] mats = Engine.FindByName("River").GetComponent<Renderer>().materials;
			Vector2 offset = mats[0].offsets["_MainTex"];
			// Both axes scale with total time, so with Time.time at 3.5 the expected offsets are
			// 0.175 and 0.07.
			Assert.Equal(Time.time * 0.05f, offset.x, 4);
			Assert.Equal(Time.time * 0.02f, offset.y, 4);
			Assert.Empty(mats[1].offsets);
		}

		[Fact]
		public void The_counter_shows_the_zoo_factory_count()
		{
			Zoo();
			Run("tap 640 500", "frames 1");
			Assert.Equal(Find<AnimalFactory>().GetCreateNum().ToString(), Find<AnimalCounter>().GetComponent<GUIText>().text);
			// A single tap yields a count of 2.
			Assert.Equal("2", Find<AnimalCounter>().GetComponent<GUIText>().text);
		}

		[Fact]
		public void A_shadow_follows_its_bird_in_x_and_z_at_its_own_height()
		{
			Zoo();
			Find<AnimalFactory>().CreateBird_Adjust((int)AnimalDefine.eKind.eAnimal_Parrot, new Vector3(3, 5, 4), Quaternion.identity);
			Run("wait 3");
			AnimalBehaviour bird = Object.FindObjectsOfType<AnimalBehaviour>().Last();
			Transform shadow = bird.gameObject.GetComponentInChildren<ShadowBase>().transform;
			Assert.Equal(bird.transform.position.x, shadow.position.x, 3);
			Assert.Equal(bird.transform.position.z, shadow.position.z, 3);
			// x and z track the bird created at (3, 5, 4), but the shadow's height stays at 0.02
			// and ignores the bird's y of 5.
			Assert.Equal(0.02f, shadow.position.y, 3);
		}

		[Fact]
		public void Birth_effects_and_spell_sparkles_remove_themselves_after_their_time()
		{
			Zoo();
			Run("tap 640 500", "frames 1");
			DestroyParticle birth = Object.FindObjectsOfType<DestroyParticle>().Last();
			// At 2.1 s the emitter has stopped emitting, but the object is still alive.
			Run("wait 2.1");
			Assert.False(birth.GetComponent<ParticleEmitter>().emit);
			Assert.True(birth);
			Run("wait 1");
			// By 3.1 s the effect has been destroyed, so it converts to false.
			Assert.False(birth);

			Find<SpellManage>().CreateSpell(AnimalDefine.eSpellType.eZebra);
			DestroyTimer sparkle = Find<DestroyTimer>();
			Run("wait 1.9");
			Assert.True(sparkle);
			// The sparkle lives past 1.9 s and is gone by 2.1 s, while the spell's motion object
			// remains.
			Run("wait 0.2");
			Assert.False(sparkle);
			Assert.True(Find<SpellMotion>());
		}

		[Fact]
		public void The_herd_runner_runs_and_swells_then_shrinks_back()
		{
			SavedWith();
			player.Start("ScreenSaverMobile");
			Run("frames 2");
			AnimalScaleChange herd = Find<AnimalScaleChange>();
			Assert.Equal(AnimalDefine.eMtnIdx.Run, herd.GetComponent<AnimalMotion>().GetCurrentMotionIdx());
			herd.ChangeReq();
			// Scale reaches 1.5 within 1.1 s, still holds at 3.6 s, and is back to 1 by 5.6 s.
			Run("wait 1.1");
			Assert.Equal(1.5f, herd.transform.localScale.x, 3);
			Run("wait 2.5");
			Assert.Equal(1.5f, herd.transform.localScale.x, 3);
			Run("wait 2");
			Assert.Equal(1f, herd.transform.localScale.x, 3);
		}

		[Theory]
		[InlineData(DeviceOrientation.LandscapeRight, ScreenOrientation.LandscapeRight)]
		[InlineData(DeviceOrientation.FaceUp, ScreenOrientation.LandscapeLeft)]
		[InlineData(DeviceOrientation.Portrait, ScreenOrientation.LandscapeLeft)]
		public void The_screen_turns_for_sideways_holds_only(DeviceOrientation held, ScreenOrientation expected)
		{
			SavedWith();
			player.Start("StartMenu_FreeMobile");
			// The device hold is set before the frame runs, so the screen reads it during that
			// frame; FaceUp and Portrait leave the default LandscapeLeft.
			Input.orientation = held;
			Run("frames 1");
			Assert.Equal(expected, Screen.orientation);
			Assert.Equal(expected != ScreenOrientation.LandscapeLeft, Find<ScreenRotate>().CheckRotate());
		}

		[Fact]
		public void An_animal_creater_only_picks_points()
		{
			Engine.Build(() => new GameObject("Creater").AddComponent<AnimalCreater>());
			// At 1/30 s per frame, 200 frames is about 6.7 s; a single root means the creater
			// spawned no other objects.
			player.Frames(200);
			Assert.Single(Engine.roots);
		}

		/// <summary>
		/// Each plate is its own root object; callers run this inside Engine.Build.
		/// </summary>
		static ShopPlate[] Plates(params ShopDefine.eProductID[] ids)
		{
			return ids.Select(id =>
			{
				ShopPlate p = new GameObject("Plate").AddComponent<ShopPlate>();
				p.btnIdx = id;
				return p;
			}).ToArray();
		}

		[Fact]
		public void The_plate_manager_marks_one_pack_or_the_whole_animal_set()
		{
			ShopPlateManage m = null;
			Engine.Build(() =>
			{
				m = new GameObject("Plates").AddComponent<ShopPlateManage>();
				m.plateExecArray = Plates(ShopDefine.eProductID.PolarBear, ShopDefine.eProductID.Lion, ShopDefine.eProductID.AnimalAll, ShopDefine.eProductID.SafariViewer);
				m.plateInSec = new float[4];
			});
			m.SetSoldOut(ShopDefine.eProductID.Lion);
			player.Frames(1);
			Assert.Equal(new[] { false, true, false, false }, m.plateExecArray.Select(p => p.IsSoldOut()));
			m.SetSoldOut(ShopDefine.eProductID.AnimalAll);
			// AnimalAll marks the two animal packs and itself but not SafariViewer, and takes
			// effect with no frame in between.
			Assert.Equal(new[] { true, true, true, false }, m.plateExecArray.Select(p => p.IsSoldOut()));
		}

		[Fact]
		public void The_button_manager_marks_one_donation_or_the_whole_donation_group()
		{
			ShopBtnManage m = null;
			Engine.Build(() =>
			{
				m = new GameObject("Buttons").AddComponent<ShopBtnManage>();
				m.plateExecArray = Plates(ShopDefine.eProductID.Free, ShopDefine.eProductID.Donation100, ShopDefine.eProductID.Donation, ShopDefine.eProductID.Pack);
				m.plateInSec = new float[4];
			});
			m.SetSoldOut(ShopDefine.eProductID.Donation100);
			player.Frames(1);
			Assert.Equal(new[] { false, true, false, false }, m.plateExecArray.Select(p => p.IsSoldOut()));
			m.SetSoldOut(ShopDefine.eProductID.Donation);
			// Marking the Donation group covers Free and Donation100 as well; Pack is left until
			// it is marked itself.
			Assert.Equal(new[] { true, true, true, false }, m.plateExecArray.Select(p => p.IsSoldOut()));
			m.SetSoldOut(ShopDefine.eProductID.Pack);
			Assert.True(m.plateExecArray[3].IsSoldOut());
		}
	}
}
