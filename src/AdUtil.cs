/*
 * Removes banner views, sizes the banner as a fixed share of screen height, and reports an ad only
 * when no trial unlock, full version or completed purchase applies.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class AdUtil {

	public AdUtil()
	{
	}


  // 任意で広告（下バナー）を消す.
  public static void DeleteAd()
  {
    var list = GameObject.FindObjectsOfType(typeof(MelletiaBannerView)) as MelletiaBannerView[];

    if (list == null) {
      return;
    }

    foreach (var obj in list) {
      GameObject.Destroy(obj.gameObject);

    }
  }


  public static float GetAdHeight()
  {
    // Example: a 960-pixel-high screen gives about 140 pixels.
    return Screen.height * 0.14583333f;
  }

  public static bool CheckExistAd()
  {
    if (TrialUnlockMgr.IsUnlock() == true) {
      return false;
    }

    SceanInfo scean = AnimalUtil.GetSceanInfo();
    bool fullver_flag = false;
    if (scean) {
      fullver_flag = scean.CheckFullVer();

    }

    if (fullver_flag == true) {
      return false;
    }

    return ShopUtil.CheckBought_Done() == false
    ;
  }
}
