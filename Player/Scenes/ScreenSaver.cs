using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The screen saver: cameras take turns while two creators keep sending animals and birds
		// across the view; a tap brings up Back, camera change and Shop.
		static void ScreenSaver()
		{
			Loader();
			MainLoop_ScreenSaver main = Add<MainLoop_ScreenSaver>(Obj("MainLoop"));
			main.mouseInput = Add<MouseInput>(main.gameObject);
			main.sePlayer = SE(main.gameObject, "SE", 3);

			Vector3[] pos = { new Vector3(-20, 3, 0), new Vector3(5, 30, 0), new Vector3(-10, 2, -15), new Vector3(-15, -3, 0) };
			Vector3[] rot = { new Vector3(5, 90, 0), new Vector3(90, 90, 0), new Vector3(5, 30, 0), new Vector3(-20, 90, 0) };
			string[] names = { "Main", "Top", "Side", "Bottom" };
			main.cameraArray = new Camera[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject cam = CameraObj("Camera" + names[i], pos[i], rot[i], true);
				main.cameraArray[i] = cam.GetComponent<Camera>();
				main.cameraArray[i].enabled = i == 0;
				cam.GetComponent<AudioListener>().enabled = i == 0;
			}
			main.turnSec = new float[] { 10f, 8f, 8f, 8f };

			GameObject factory = Obj("AnimalFactory");
			AnimalFactory f = Factory(factory, false);
			Add<BoidManager>(factory).m_IsSafariViewer = true;
			main.AnimalCraeters = new GameObject[] {
				Creater("CreaterNorth", f, new Vector3(5, 0, 20), 180f), Creater("CreaterSouth", f, new Vector3(5, 0, -20), 0f) };

			// A herd runner in the distance, always playing its run; it can swell for a while.
			GameObject runner = Obj("HerdZebra");
			runner.transform.position = new Vector3(40, 0, 10);
			GameObject model = Obj("HerdZebraModel", runner);
			Add<Animation>(model).AddClip(new AnimationClip("an002_xx", 0.7f, WrapMode.Loop));
			Add<AnimalMotion>(runner).model = model;
			Add<AnimalSS>(runner);
			Add<AnimalScaleChange>(runner).scaleMax = 1.5f;

			main.grass = Obj("Grass");
			main.btnBack = Btn("Back");
			main.btnShop = Btn("Shop");
			main.btnCamChange = Btn("CamChange");
			main.loadMark = MakeLoadingMark();
			main.fader = MakeFader();
		}

		// An animal creator facing yaw; without a factory given it gets its own.
		static GameObject Creater(string name, AnimalFactory factory, Vector3 pos, float yaw)
		{
			GameObject go = Obj(name);
			go.transform.position = pos;
			go.transform.localEulerAngles = new Vector3(0, yaw, 0);
			Add<AnimalCreater_SS>(go).animalFactory = factory ?? Factory(go, false);
			return go;
		}
	}
}
