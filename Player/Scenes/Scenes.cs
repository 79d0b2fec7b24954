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
