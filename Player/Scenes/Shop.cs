using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void Shop()
		{
			Engine.Print("scene ShopMobile is not built yet");
		}
	}
}
