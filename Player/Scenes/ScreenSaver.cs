using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void ScreenSaver()
		{
			Engine.Print("scene ScreenSaverMobile is not built yet");
		}
	}
}
