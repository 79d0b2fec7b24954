using UnityEngine;

namespace Player
{
	// The build's scenes, each built in code with the objects, components and field values its
	// scripts read. Art is a blank placeholder: a named texture with a size. Prefabs are template
	// objects outside the scene that Instantiate copies.
	public static partial class Scenes
	{
		static bool registered;

		public static void Register()
		{
			if (registered) { return; }
			registered = true;
			Engine.RegisterScene("Logo", Logo);
			Engine.RegisterScene("StartMenu_FreeMobile", StartMenuFree);
			Engine.RegisterScene("StartMenu_au", StartMenuAu);
			Engine.RegisterScene("ShopMobile", Shop);
			Engine.RegisterScene("SettingModeMobile", Setting);
			Engine.RegisterScene("FreeMoveModeMobile", Zoo);
			Engine.RegisterScene("WorldModeMobile", World);
			Engine.RegisterScene("ScreenSaverMobile", ScreenSaver);
		}

		static GameObject Obj(string name, GameObject parent = null)
		{
			GameObject go = new GameObject(name, parent != null && parent.asset);
			if (parent != null) { go.transform.SetParent(parent.transform, false); }
			return go;
		}

		static GameObject Prefab(string name) { return new GameObject(name, true); }

		static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		static Texture2D Tex(string name, int w = 256, int h = 256) { return new Texture2D(name, w, h); }

		// One skin per button: every custom style shows the button's own texture, except 6, the
		// notification mark, and 7, the button's disabled look.
		static GUISkin Skin(string name)
		{
			GUISkin skin = new GUISkin();
			GUIStyle[] styles = new GUIStyle[8];
			for (int i = 0; i < styles.Length; i++)
			{
				styles[i] = new GUIStyle();
				string tex = i == 6 ? "NotificationMark" : (i == 7 ? name + "Off" : name);
				styles[i].normal.background = Tex(tex, 128, 128);
			}
			skin.customStyles = styles;
			return skin;
		}

		static ButtonGUI Btn(string name, GameObject parent = null)
		{
			ButtonGUI b = Add<ButtonGUI>(Obj("Btn" + name, parent));
			b.btnSkin = Skin(name);
			return b;
		}

		// An SEPlayer with its AudioSource and count clips named name0, name1, ...
		static SEPlayer SE(GameObject go, string name, int count)
		{
			Add<AudioSource>(go);
			SEPlayer se = Add<SEPlayer>(go);
			se.audioClipArray = new AudioClip[count];
			for (int i = 0; i < count; i++) { se.audioClipArray[i] = new AudioClip(name + i); }
			return se;
		}

		// How-to plates, sliding in one by one.
		static PlateGUI[] HowTo(string name, int count)
		{
			PlateGUI[] plates = new PlateGUI[count];
			for (int i = 0; i < count; i++)
			{
				plates[i] = Add<PlateGUI>(Obj(name + i));
				plates[i].texture = Tex(name + i, 1024, 576);
			}
			return plates;
		}

		static GameObject CameraObj(string name, Vector3 pos, Vector3 euler, bool active)
		{
			GameObject go = Obj(name);
			go.transform.position = pos;
			go.transform.localEulerAngles = euler;
			Add<Camera>(go);
			Add<AudioListener>(go);
			go.SetActive(active);
			return go;
		}

		static Fader MakeFader()
		{
			Fader f = Add<Fader>(Obj("Fader"));
			f.fadeOutTexture = Tex("Fade", 4, 4);
			return f;
		}

		static LoadingMark MakeLoadingMark(string name = "LoadingMark")
		{
			LoadingMark m = Add<LoadingMark>(Obj(name));
			m.anim = new[] { Tex("LoadingAnim0", 64, 64), Tex("LoadingAnim1", 64, 64) };
			m.loadingTex = Tex("Loading", 256, 64);
			m.bgTex = Tex("LoadingBG", 4, 4);
			return m;
		}
	}
}
