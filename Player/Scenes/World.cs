using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void World()
		{
			Engine.Print("scene WorldModeMobile is not built yet");
		}
	}
}
