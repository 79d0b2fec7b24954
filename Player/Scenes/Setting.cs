/*
 * Builds the settings scene: one plate per button type, each with its plate, JP and EN text and On
 * and Off textures, plus Back, a loading mark and a fader.
 */
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void Setting()
		{
			Loader();
			SceanManage_Setting manage = Add<SceanManage_Setting>(Obj("SettingManage"));
			// One plate per flag, top to bottom in the order of the button types.
			manage.plateBtnArray = new SettingPlate[4];
			// Index i is cast to eBtnType, and each texture name uses that member's name, for
			// example type + "_On".
			for (int i = 0; i < manage.plateBtnArray.Length; i++)
			{
				SettingPlate.eBtnType type = (SettingPlate.eBtnType)i;
				SettingPlate plate = Add<SettingPlate>(Obj("Plate" + type));
				plate.btnType = type;
				plate.texturePlate = Tex("SettingPlate", 1024, 256);
				plate.textureTextJP = Tex(type + "_TextJP", 512, 128);
				plate.textureTextEN = Tex(type + "_TextEN", 512, 128);
				plate.textureBtnOn = Tex(type + "_On", 512, 128);
				plate.textureBtnOff = Tex(type + "_Off", 512, 128);
				manage.plateBtnArray[i] = plate;
			}
			manage.btnBack = Btn("Back");
			manage.loadMark = MakeLoadingMark();
			manage.fader = MakeFader();
		}
	}
}
