using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void Setting()
		{
			Engine.Print("scene SettingModeMobile is not built yet");
		}
	}
}
