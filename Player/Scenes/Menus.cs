/*
 * Builds the logo scene and the two start menus. Loader adds an ObjectLoader holding prefab
 * templates for the animal manager, save manager and scene info. Each menu calls Loader first. It
 * then gives its manager the title, one button per entry, loading marks and a fader.
 */
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void Logo()
		{
			Logo logo = Add<Logo>(Obj("Logo"));
			logo.logoTex = Tex("Logo", 1024, 512);
			logo.logobackTex = Tex("LogoBack", 4, 4);
			logo.fader = MakeFader();
			logo.loadMark = MakeLoadingMark();
		}

		// The kept managers, created by ObjectLoader where none exist yet.
		static void Loader()
		{
			ObjectLoader loader = Add<ObjectLoader>(Obj("ObjectLoader"));
			Add<ScreenRotate>(loader.gameObject);
			// This builds every kind's animal prefab again each time a scene calls Loader.
			loader.mAnimalPrefabManager = AnimalManagerPrefab();
			// SaveManager and StreamSystem share a single prefab object.
			loader.mSaveManager = Prefab("SaveManager");
			Add<SaveManager>(loader.mSaveManager);
			Add<StreamSystem>(loader.mSaveManager);
			loader.mSceanInfo = Prefab("SceanInfo");
			Add<SceanInfo>(loader.mSceanInfo);
		}

		static StartMenu_Title Title()
		{
			StartMenu_Title title = Add<StartMenu_Title>(Obj("Title"));
			title.texture = Tex("Title", 1280, 720);
			title.textureJP = Tex("TitleJP", 1280, 720);
			title.copyrightTex = Tex("Copyright", 256, 64);
			return title;
		}

		static void StartMenuFree()
		{
			Loader();
			Add<TrialUnlockMgr>(Obj("TrialUnlockMgr"));
			StartMenu_Manage_Free menu = Add<StartMenu_Manage_Free>(Obj("StartMenu"));
			// Title builds a separate Title object, with its textures, for each menu.
			menu.title = Title();
			menu.btnZoo = Btn("Zoo");
			menu.btnWorld = Btn("World");
			menu.btnShop = Btn("Shop");
			menu.btnSV = Btn("ScreenSaver");
			menu.btnMore = Btn("More");
			menu.btnMoreFirst = Btn("MoreFirst");
			menu.btnSetting = Btn("Setting");
			menu.btnSafari = Btn("Safari");
			GameObject banner = Prefab("MelletiaBanner");
			menu.mMelletiaBannerView = Add<MelletiaBannerView>(banner);
			// The menu gets two loading marks: one named StartLoadingMark and a default one.
			menu.mLoadingMark = MakeLoadingMark("StartLoadingMark");
			menu.loadMark = MakeLoadingMark();
			menu.fader = MakeFader();
			// Its handlers are reached only by message; no button of this build shows them.
			menu.mLINEFirstMsg = Add<LINE_FirstMsg>(Obj("LINE_FirstMsg"));
		}

		static void StartMenuAu()
		{
			Loader();
			StartMenu_Manage menu = Add<StartMenu_Manage>(Obj("StartMenu"));
			menu.title = Title();
			menu.btnZoo = Btn("Zoo");
			menu.btnWorld = Btn("World");
			// The Extra button uses the ScreenSaver textures.
			menu.btnExtra = Btn("ScreenSaver");
			menu.btnMore = Btn("More");
			menu.btnMoreFirst = Btn("MoreFirst");
			menu.btnSetting = Btn("Setting");
			menu.btnSafari = Btn("Safari");
			menu.btnPolicy = Btn("Policy");
			menu.loadMark = MakeLoadingMark();
			menu.fader = MakeFader();
		}
	}
}
