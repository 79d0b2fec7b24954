using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void Zoo()
		{
			Engine.Print("scene FreeMoveModeMobile is not built yet");
		}
	}
}
