/// <summary>
/// Shop product numbering. Packs 0 to 4 are north, south, north-west, south-east and south-west,
/// 5 is every animal and 6 the Safari viewer; each index is also its position in ProductIDList.
/// The name sets used by different scripts stand for the same values.
/// </summary>
public class ShopDefine
{
	public enum eProductID
	{
		none = -1,

		eProductID_AnimalPack_1 = 0,	PolarBear = 0,	Carnivore = 0,
		eProductID_AnimalPack_2 = 1,	Lion = 1,		Rare = 1,
		eProductID_AnimalPack_3 = 2,	WTiger = 2,		Import = 2,
		eProductID_AnimalPack_4 = 3,	Panda = 3,		Elephant = 3,
		eProductID_AnimalPack_5 = 4,	Hippo = 4,		Decoration = 4,
		eProductID_AnimalAll = 5,		AnimalAll = 5,	v_non_ads = 5,
		eProductID_MichibikiSystem = 6,	SafariViewer = 6,	Safari_Viewer = 6,
		End = 7,

		Free = 8,
		Donation50,
		Donation100,
		Donation300,
		Donation500,
		Donation,
		Pack,
	}

	public static string[] ProductIDList = {
		"animalpack_north",
		"animalpack_south",
		"animalpack_northwest",
		"animalpack_southeast",
		"animalpack_southwest",
		"animalpack_all",
		"safari_viewer",
	};
}
