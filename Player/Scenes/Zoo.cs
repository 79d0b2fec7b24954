/*
 * Builds the free-move zoo. The scene manager, tap controller and main loop are wired to each
 * other. The tap controller owns the factory, which makes animals at once, plus input, sounds and
 * how-to plates. Four cameras share one spell manager. The manager also gets the grass, buttons
 * and the animal change button.
 */
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The order here matches the pos and rot arrays below; Substring(1) drops the leading "e",
		/// giving CameraMain, CameraTop and so on.
		/// </summary>
		static readonly MainCamera_FreeMove.eCamType_FreeMove[] ZooCamTypes = {
			MainCamera_FreeMove.eCamType_FreeMove.eMain, MainCamera_FreeMove.eCamType_FreeMove.eTop,
			MainCamera_FreeMove.eCamType_FreeMove.eSide, MainCamera_FreeMove.eCamType_FreeMove.eBottom };

		// The zoo: tap the ground to create animals, tap or drag them to make them act.
		static void Zoo()
		{
			Loader();
			SceanManage_FreeMove manage = Add<SceanManage_FreeMove>(Obj("SceanManage"));
			Ctrl_Tap tap = Add<Ctrl_Tap>(Obj("Ctrl_Tap"));
			Add<MainLoop_FreeMove>(Obj("MainLoop")).tapCtrl = tap;

			GameObject factory = Obj("AnimalFactory");
			// createFirst is true here, and BoidManager sits on the factory's object.
			tap.animalFactory = Factory(factory, true);
			Add<BoidManager>(factory);
			SpellManage spells = Spells(Obj("SpellManage"));

			// Main, top, side and bottom views; only the first is on at the start.
			Vector3[] pos = { new Vector3(0, 6, -20), new Vector3(0, 30, 0), new Vector3(25, 3, 0), new Vector3(0, -3, -10) };
			Vector3[] rot = { new Vector3(15, 0, 0), new Vector3(90, 0, 0), new Vector3(5, 270, 0), new Vector3(-30, 0, 0) };
			manage.cameraArray = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject cam = CameraObj("Camera" + ZooCamTypes[i].ToString().Substring(1), pos[i], rot[i], i == 0);
				MainCamera_FreeMove mc = Add<MainCamera_FreeMove>(cam);
				mc.camType = ZooCamTypes[i];
				// All four cameras get the same SpellManage instance.
				mc.spellManage = spells;
				manage.cameraArray[i] = cam;
			}

			tap.sceanManage = manage;
			tap.mouseInput = Add<MouseInput>(tap.gameObject);
			tap.camRollGUI = Add<CameraRollGUI>(Obj("CameraRoll"));
			tap.camRollGUI.texture = Tex("CameraRoll", 1024, 1024);
			tap.sePlayer = SE(tap.gameObject, "SE", 3);
			tap.howToPlate = HowTo("HowToJP", 3);
			tap.howToPlateEn = HowTo("HowToEN", 3);

			manage.grass = Obj("Grass");
			// The river's water scrolls; the sky has no cloud material here, so that entry is skipped.
			GameObject river = Obj("River");
			// AnimUV's four arrays are parallel: entry 0 scrolls Water at 0.05 in x and 0.02 in y,
			// and entry 1 names Cloud.
			Add<Renderer>(river).shared = new[] { new Material("Water"), new Material("Bank") };
			AnimUV uv = Add<AnimUV>(river);
			uv.materialName = new[] { "Water", "Cloud" };
			uv.propertyName = new[] { "_MainTex", "_MainTex" };
			uv.scrollSpeedX = new[] { 0.05f, 0.01f };
			uv.scrollSpeedY = new[] { 0.02f, 0f };
			GameObject counter = Obj("AnimalCounter");
			Add<GUIText>(counter);
			Add<AnimalCounter>(counter);
			manage.main = tap;
			manage.btnBack = Btn("Back");
			manage.btnCamChange = Btn("CamChange");
			manage.btnShopObj = Btn("Shop").gameObject;
			manage.btnView = Btn("View").gameObject;
			manage.animalChange = AnimalChange();
			manage.loadMark = MakeLoadingMark();
			manage.fader = MakeFader();
		}

		// The animal change button; each kind's button shows its atlas cell, uv x = kind / 20.
		static GameObject AnimalChange()
		{
			AnimalChangeButton ac = Add<AnimalChangeButton>(Obj("AnimalChange"));
			ac.texture = Tex("AnimalButtons", 1024, 1024);
			int n = (int)AnimalDefine.eKind.eAnimal_Max;
			ac.uvAlignment = new AnimalDefine.eKind[n];
			ac.uvRectArray = new Rect[n];
			for (int i = 0; i < n; i++)
			{
				ac.uvAlignment[i] = (AnimalDefine.eKind)i;
				// Cell i starts at x = i / n with width 1 / n in the top half; with n = 20, kind 3
				// starts at 0.15 with width 0.05, the width uvRectRandom also uses.
				ac.uvRectArray[i] = new Rect(i / (float)n, 0.5f, 1f / n, 0.5f);
			}
			ac.uvRectRandom = new Rect(0, 0, 0.05f, 0.5f);
			// Both fields refer to the same array.
			ac.animalAlignment = ac.uvAlignment;
			return ac.gameObject;
		}
	}
}
