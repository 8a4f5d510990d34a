/*
 * Wraps calls from Unity into the running Android activity. Each method fetches the current
 * activity through GetActivity, invokes a Java method of the same name on it, and disposes the
 * wrapper when done. The calls resolve by string at run time, so the Java activity must define
 * every named method. Nothing is cached, so each call does a fresh lookup.
 */
using UnityEngine;

public static class AndroidJavaManager
{
    public static AndroidJavaObject GetActivity ()
    {
        // UnityPlayer's static currentActivity is the activity hosting the game. The class wrapper
        // is disposed here, but the returned activity belongs to the caller, so every caller wraps
        // it in using.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
            return cls_UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
        }
    }

    public static void MoreGames ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("MoreGames");
            }
    }

    public static void Rate ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("Rate");
            }
    }

    public static void ShowFeatureViewSmall ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("ShowFeatureViewSmall");
            }
    }

    public static void ShowFeatureView ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("ShowFeatureView");
            }
    }

    public static void CloseFeatureView ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("CloseFeatureView");
            }
    }

    public static void ShowFullScreenSmall ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("ShowFullScreenSmall");
            }
    }

    public static void CloseFullScreenSmall ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("CloseFullScreenSmall");
            }
    }

    public static void ShowFullScreenSmallExit ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("ShowFullScreenSmallExit");
            }
    }

    public static void CloseFullScreenSmallExit ()
    {
        using (var activity = GetActivity()) {
            activity.Call ("CloseFullScreenSmallExit");
        }
    }

    public static bool IsFullScreenSmallShowing ()
    {
        using (var activity = GetActivity()) {
                // Call<bool> reads the Java boolean result, which Back uses to decide whether the
                // back key only closes this view.
                return activity.Call<bool> ("IsFullScreenSmallShowing");
            }
    }

    public static bool IsFullScreenSmallIsReady ()
    {
        using (var activity = GetActivity()) {
                return activity.Call<bool> ("IsFullScreenSmallIsReady");
            }
    }

    public static void ShowNotification ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("ShowNotification");
            }
    }

    public static void Purchase (SKU_ID id)
    {
        Debug.Log ("FUCK!!!!!!!!!!!!!!id1:" + id);
        Debug.Log ("FUCK!!!!!!!!!!!!!!id2:" + (int)id);
        // The enum is sent as its underlying int, so the Java side must agree on the number for
        // each SKU_ID.
        using (var activity = GetActivity()) {
                activity.Call ("purchase", (int)id);
            }
    }

    public static int GetDPI ()
    {
        int dpi;
        using (var activity = GetActivity()) {
                // The result is copied out before the using block disposes the activity wrapper.
                dpi = activity.Call<int> ("GetDPI");
            }
        return dpi;
    }

    public static void GetServerTime ()
    {
        using (var activity = GetActivity()) {
                activity.Call ("GetServerTime");
            }
    }

    public static void CallOnQuit ()
    {
        // Preferences are flushed to storage before the Java side handles quitting, so values
        // written this session survive if the process ends.
        PlayerPrefs.Save ();
        using (var activity = GetActivity()) {
            activity.Call ("CallOnQuit");
        }
    }
}
