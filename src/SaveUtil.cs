/*
 * Forwards Save and Load to the first SaveManager found, only on the iPhone, Android and macOS
 * players. On other platforms, or when no SaveManager exists, nothing happens.
 */
using UnityEngine;

public class SaveUtil
{
    public static void Save()
    {
        if ((Application.platform != RuntimePlatform.IPhonePlayer)
        && (Application.platform != RuntimePlatform.Android)
        && (Application.platform != RuntimePlatform.OSXPlayer))
        {
            return;
        }
        

        // The lookup runs on every call; no reference is cached.
        SaveManager save_manager = Object.FindObjectOfType(typeof(SaveManager)) as SaveManager;
        if(save_manager)
        {
            save_manager.Save();
        }
    }
    public static void Load()
    {
        if ((Application.platform != RuntimePlatform.IPhonePlayer)
        && (Application.platform != RuntimePlatform.Android)
        && (Application.platform != RuntimePlatform.OSXPlayer))
        {
            return;
        }

        SaveManager save_manager = Object.FindObjectOfType(typeof(SaveManager)) as SaveManager;
        if (save_manager)
        {
            save_manager.Load();
        }
    }
}
