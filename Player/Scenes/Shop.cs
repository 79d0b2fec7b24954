using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The shop: seven plates (packs 0-4, all animals, Safari viewer), Yes/No/Sold-out, a camera
		// that zooms to each product, the Safari preview creators, the purchase dialog and the
		// trial dialogs. The plates and buttons are children of ShopMain, which hides them while
		// the trial dialogs are open.
		static void Shop()
		{
			Loader();
			// Built before ShopMain, whose Awake starts the fade-in.
			Fader fader = MakeFader();
			GameObject root = Obj("ShopMain");
			ShopMain shop = Add<ShopMain>(root);
			shop.fader = fader;
			shop.loadMark = MakeLoadingMark();
			shop.loadingMark = MakeLoadingMark("PurchaseLoadingMark");

			shop.plateExecArray = new ShopPlate[7];
			shop.plateInSec = new float[7];
			for (int i = 0; i < 7; i++)
			{
				ShopPlate p = Add<ShopPlate>(Obj("ShopPlate" + i, root));
				p.btnIdx = (ShopDefine.eProductID)i;
				p.texture = Tex("ShopPlate" + i, 512, 512);
				p.uvInfo = new Rect(0f, 0.875f, 0.5f, 0.125f);
				p.sizeRatioX = 0.3f;
				// Two columns of packs, the viewer alone in the middle of the last row.
				p.posRatioX = i == 6 ? 0.35f : (i % 2 == 0 ? 0.15f : 0.55f);
				p.posRatioY = 0.15f + 0.15f * (i / 2);
				shop.plateExecArray[i] = p;
				shop.plateInSec[i] = 0.05f * i;
			}
			shop.btnYes = ShopBtn("Yes", ShopButton.eType.Buy, 0.15f, root);
			shop.btnNo = ShopBtn("No", ShopButton.eType.Cancel, 0.55f, root);
			shop.btnSoldOut = ShopBtn("SoldOut", ShopButton.eType.SoldOut, 0.35f, root);
			shop.btnBack = Btn("Back", root);
			shop.btnRestore = Btn("Restore", root);
			shop.btnAdvertise = Btn("Advertise", root);

			// Zoom targets, one per product: cameras that are not enabled. The viewer's looks
			// along +x at the creators.
			GameObject main = Obj("ShopCamera");
			Add<Camera>(main);
			ShopCamera cam = Add<ShopCamera>(main);
			cam.transform.position = new Vector3(0, 2, -8);
			cam.cameraArray = new Camera[7];
			for (int i = 0; i < 7; i++)
			{
				Camera c = Add<Camera>(Obj("ShopCamera" + i));
				c.enabled = false;
				c.transform.position = i == 6 ? new Vector3(-30, 3, 0) : new Vector3(2 * i - 5, 1.5f, 2);
				c.transform.localEulerAngles = new Vector3(0, i == 6 ? 90 : 0, 0);
				cam.cameraArray[i] = c;
			}
			shop.camMain = cam;
			shop.safariCamera = cam.cameraArray[6];
			shop.animalPackRoot = Obj("AnimalPack");
			// The Safari preview creators, each with its own factory so its animals hide with it;
			// off until the viewer plate is picked.
			shop.animalCreaterArray = new[] {
				Creater("CreaterNorth", null, new Vector3(0, 0, 40), 180), Creater("CreaterSouth", null, new Vector3(0, 0, -40), 0) };
			foreach (GameObject c in shop.animalCreaterArray) { c.SetActive(false); }

			shop.dialogPrefab = Add<ShopDialogCanNotPlayment>(Prefab("ShopDialog"));
			shop.dialogPrefab.baseTex = Tex("ShopDialogBase", 512, 256);
			shop.dialogPrefab.texType = new[] {
				ShopDialogCanNotPlayment.eType.PurchaseSuccess, ShopDialogCanNotPlayment.eType.ErrorOccurred, ShopDialogCanNotPlayment.eType.CanNotPayment };
			shop.dialogPrefab.textTex_JP = new Texture[3];
			shop.dialogPrefab.textTex_EN = new Texture[3];
			for (int i = 0; i < 3; i++)
			{
				shop.dialogPrefab.textTex_JP[i] = Tex("ShopDialog" + shop.dialogPrefab.texType[i] + "JP", 512, 128);
				shop.dialogPrefab.textTex_EN[i] = Tex("ShopDialog" + shop.dialogPrefab.texType[i] + "EN", 512, 128);
			}

			GameObject ui = Obj("TrialUnlockUI");
			Add<Canvas>(ui);
			TrialUnlockUIMgr mgr = Add<TrialUnlockUIMgr>(ui);
			mgr.m_UIConfirmPref = TrialDialog("TrialUnlockConfirm", "window/msg", "button1/msg", "button2/msg");
			mgr.m_UIResultPref = TrialDialog("TrialUnlockResult", "window/msg", "window/msg2", "window/pack");
			mgr.m_SpriteConfirmJPBuf = Sprites("TrialConfirmJP", 3);
			mgr.m_SpriteConfirmENBuf = Sprites("TrialConfirmEN", 3);
			mgr.m_SpriteResultJPBuf = Sprites("TrialResultJP", 2);
			mgr.m_SpriteResultENBuf = Sprites("TrialResultEN", 2);
			mgr.m_SpritePackBuf = Sprites("TrialPack", 5);
		}

		static ShopButton ShopBtn(string name, ShopButton.eType type, float x, GameObject parent)
		{
			ShopButton b = Add<ShopButton>(Obj("ShopBtn" + name, parent));
			b.texture = Tex("Shop" + name, 512, 512);
			b.btnType = type;
			b.posRatioX = x;
			b.sizeRatioX = 0.3f;
			b.uvInfo = new Rect(0f, 0.25f, 0.5f, 0.125f);
			b.uvInfoPush = new Rect(0f, 0.125f, 0.5f, 0.125f);
			return b;
		}

		// A uGUI dialog: an Animator and an Image at each path; the first level of a path that
		// starts with "button" holds the Button.
		static GameObject TrialDialog(string name, params string[] images)
		{
			GameObject go = Prefab(name);
			Add<Animator>(go);
			foreach (string path in images)
			{
				string[] parts = path.Split('/');
				Transform sub = go.transform.Find(parts[0]);
				GameObject parent = sub != null ? sub.gameObject : Obj(parts[0], go);
				if (sub == null && parts[0].StartsWith("button")) { Add<Button>(parent); }
				Add<Image>(Obj(parts[1], parent));
			}
			return go;
		}

		static Sprite[] Sprites(string name, int n)
		{
			Sprite[] s = new Sprite[n];
			for (int i = 0; i < n; i++) { s[i] = new Sprite(name + i); }
			return s;
		}
	}
}
