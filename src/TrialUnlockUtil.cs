/*
 * Helpers for the trial-unlock dialogs: finding children by name, assigning sprites and click
 * handlers, checking animation progress and the system language. ChangeImageSprite and
 * SetButtonOnClick build on SearchChild.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.UI;

using System;

public class TrialUnlockUtil  {


  public static bool IsLanguageJapanese()
  {
    return Application.systemLanguage == SystemLanguage.Japanese;
  }


  public static T[] FindObjectsOfTypeSortByName <T>() where T : UnityEngine.Object
  {
    T[] list = UnityEngine.Object.FindObjectsOfType<T>();
    if (list != null) {
      // Orders by culture-sensitive name comparison; Array.Sort is unstable, so objects with equal
      // names may come in any order.
      Array.Sort(
        list,
        (T x, T y) => {
          return x.name.CompareTo(y.name);
        }
      );

    }
    return list;
  }

  /// <summary>
  ///  子要素を再帰的に検索する
  /// </summary>
  public static GameObject SearchChild( GameObject parent, string name )
  {
    if ( null == parent ) { return null; }

    // Checks every direct child before descending, so a direct child wins over a deeper match;
    // deeper levels are searched one subtree at a time.
    foreach( Transform t in parent.transform ) {
      if( name == t.name ){ return t.gameObject; }
    }

    foreach( Transform t in parent.transform ){
      GameObject obj = SearchChild( t.gameObject, name );
      if( null != obj ){ return obj; }
    }

    return null;
  }


  /// <summary>
  ///  子要素を再帰的に検索する = 関数化
  /// </summary>
  public static T SearchChild<T>(GameObject parent, string name) where T : Component
  {
    GameObject obj = TrialUnlockUtil.SearchChild(parent, name);
    if( null == obj ) {
      return null;
    }
    return (T)obj.GetComponent(typeof(T));
  }


  public static UnityEngine.UI.Button SetButtonOnClick(GameObject p_obj, UnityEngine.Events.UnityAction p_func)
  {
    if (p_obj == null) {
      return null;
    }

    UnityEngine.UI.Button button = p_obj.GetComponentInChildren<UnityEngine.UI.Button>();
    if (button != null) {
      // Adds rather than replaces, so calling twice on the same button registers the handler
      // twice.
      button.onClick.AddListener(p_func);
    }

    return button;
  }



  /// <summary>
  /// Image(子要素)にスプライトを設定する
  /// </summary>
  public static GameObject ChangeImageSprite(GameObject p_main_obj, string sub_root_name, string tgt_name, UnityEngine.Sprite p_sprite)
  {
    GameObject sub_root = TrialUnlockUtil.SearchChild(p_main_obj, sub_root_name);
    if (sub_root != null) {
      var img = SearchChild<UnityEngine.UI.Image>(sub_root, tgt_name);
      if (img != null) {
        img.sprite = p_sprite;

      }
    }
    // Returns the sub-root even when its image is missing, letting callers attach buttons to it;
    // null only when the sub-root isn't found.
    return sub_root;
  }
    
  public static void AnimPlay(Animator p_anim, string state_name)
  {
    if(p_anim != null) {
      p_anim.Play(state_name, -1, 0.0f);

    }
    
  }



  public static bool IsAnimEnd(Animator p_anim)
  {
    if(p_anim != null) {
      return (p_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);

    }

    // A missing Animator counts as finished, so a dialog without one moves on at once.
    return true;
  }


}
