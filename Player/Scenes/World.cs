using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The globe: every kind stands on it (locked ones are removed by EarthBehaviour); drag to
		// spin it, tap an animal to see it through its own camera.
		static void World()
		{
			Loader();
			// The scene manager wakes first: it records the scene, which the main loop then reads.
			SceanManage_World manage = Add<SceanManage_World>(Obj("SceanManage"));
			MainLoop_World main = Add<MainLoop_World>(Obj("MainLoop"));
			Add<MouseInput>(main.gameObject);

			GameObject cam = CameraObj("MainCamera", new Vector3(0, 0, -18), Vector3.zero, true);
			MainCamera_World mc = Add<MainCamera_World>(cam);
			mc.spellManage = Spells(Obj("SpellManage"));
			mc.BG = Obj("BG");

			GameObject earth = Obj("Earth");
			EarthBehaviour eb = Add<EarthBehaviour>(earth);
			int n = (int)AnimalDefine.eKind.eAnimal_Max;
			eb.animalArray = new GameObject[n];
			eb.animalTypeArray = new AnimalDefine.eKind[n];
			for (int i = 0; i < n; i++)
			{
				AnimalDefine.eKind kind = (AnimalDefine.eKind)i;
				float lat = (i / 5 - 1.5f) * 25f * Mathf.Deg2Rad, lon = (i % 5 - 2) * 25f * Mathf.Deg2Rad;
				Vector3 normal = new Vector3(Mathf.Cos(lat) * Mathf.Sin(lon), Mathf.Sin(lat), -Mathf.Cos(lat) * Mathf.Cos(lon));
				eb.animalArray[i] = WorldAnimal(kind, earth, normal * 5f, Quaternion.FromToRotation(Vector3.up, normal));
				eb.animalTypeArray[i] = kind;
			}
			mc.earthBhv = eb;

			main.earth = earth;
			main.sceanManage = manage;
			main.mainCamera = mc;
			main.seTap = Add<AudioSource>(Obj("SETap"));
			main.seTapAnimal = Add<AudioSource>(Obj("SETapAnimal"));
			main.seFlic = Add<AudioSource>(Obj("SEFlic"));
			main.howToPlate = HowTo("WorldHowToJP", 2);
			main.howToPlateEn = HowTo("WorldHowToEN", 2);

			manage.main = main;
			manage.mainCamera = mc;
			manage.btnSceanChange = Btn("Back");
			manage.btnShop = Btn("Shop");
			manage.loadMark = MakeLoadingMark();
			manage.fader = MakeFader();
		}

		// An animal standing on the globe, with its own camera (off until zoomed) and, for the
		// whale, its spray and splash effects.
		static GameObject WorldAnimal(AnimalDefine.eKind kind, GameObject earth, Vector3 pos, Quaternion rot)
		{
			GameObject go = Obj("World" + KindName(kind), earth);
			go.transform.position = pos;
			go.transform.rotation = rot;
			go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			AnimalBody(go, kind);
			AnimalBehaviourWorld ab = Add<AnimalBehaviourWorld>(go);
			GameObject cam = Obj("Camera", go);
			cam.transform.localPosition = new Vector3(0, 3, -8);
			cam.transform.localEulerAngles = new Vector3(15, 0, 0);
			Add<Camera>(cam);
			cam.SetActive(false);
			Obj("camera_rot", go).transform.localEulerAngles = new Vector3(0, 30, 0);
			if (kind == AnimalDefine.eKind.eAnimal_Whale)
			{
				Add<ParticleEmitter>(Obj("whale_idle", go)).emit = false;
				ab.effectBlow = Effect("WhaleBlow");
				ab.effectIdle = Effect("WhaleIdle");
				ab.effectSplash = Effect("WhaleSplash");
				ab.effectSplashS = Effect("WhaleSplashS");
			}
			return go;
		}

		static GameObject Effect(string name)
		{
			GameObject go = Prefab(name);
			Add<ParticleEmitter>(go);
			Add<DestroyParticle>(go);
			return go;
		}
	}
}
