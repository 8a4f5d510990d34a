/*
 * Rates the device as High or Low quality at startup and stores the result in PlayerPrefs under
 * GameLevelType, as 1 or 0. Awake first forces Low for the low scenes. On Android it then rates
 * the device from its screen size, its DPI, and an OS version or API level parsed from
 * SystemInfo.operatingSystem. In the Loading scene, Start waits until five seconds after startup
 * and then loads Menu or Menu_Low to match the rating. The instance persists across scenes, and
 * reading Instance creates one if none exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class GameLevel : MonoBehaviour
{
    public GameLevelType gameLevelType;

    private static GameLevel instance;
    public static GameLevel Instance
    {
        get
        {
            // With no GameLevel present, this creates one on a new object named __GameLevel; its
            // Awake runs during AddComponent and rates the device at that point.
            if (!instance)
            {
                GameObject go = new GameObject("__GameLevel");
                instance = go.AddComponent<GameLevel>();
            }
            return instance;
        }
    }

    private int topVersionNum = 0;
    private int secondVersionNum = 0;
    private int apiLevel = 0;

    private float dpi = 100;

    IEnumerator Start()
    {
        // Waits out the rest of five real-time seconds: at 1.5 s it waits 3.5 s, and past 5 s it
        // does not wait at all.
        if (5 - Time.realtimeSinceStartup > 0)
        {
            yield return new WaitForSeconds(5 - Time.realtimeSinceStartup);
        }
        if (Application.loadedLevelName == "Loading")
        {
            if (gameLevelType == GameLevelType.High)
            {
                Application.LoadLevelAsync("Menu");
            }
            else
            {
                Application.LoadLevelAsync("Menu_Low");
            }
        }
    }

    void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
        }
        else
        {
            DestroyObject(gameObject);
        }
        // The low scenes start as Low, but on Android the checks below still decide the final
        // rating.
        if (Application.loadedLevelName=="Menu_Low")
        {
            
            gameLevelType = GameLevelType.Low;
        }
        else if(Application.loadedLevelName=="Main_Low")
        {
            gameLevelType = GameLevelType.Low;
        }
        DontDestroyOnLoad(this);
        string platform = SystemInfo.operatingSystem.ToLower();
        dpi = AndroidJavaManager.GetDPI()*1f;
        // A DPI of 0 from the Java side falls back to Unity's Screen.dpi.
        if (dpi == 0)
        {
            dpi = Screen.dpi;
        }
        if (platform.Contains("android"))
        {
            if ( isLow())
            {
                gameLevelType = GameLevelType.Low;
            }
            else
            {
                // Starts at Low and is raised only if a version or API level check passes.
                gameLevelType = GameLevelType.Low;
                try
                {
                    // Takes the third space-separated word as a dotted version; a word "4.4.2"
                    // gives major 4 and minor 4. A missing word, a missing dot or a non-number
                    // throws into the catch, which rates by API level instead.
                    platform = platform.Split(' ')[2];
                    string[] versionParts = platform.Split('.');
                    string majorVersion = versionParts[0];
                    string minorVersion = versionParts[1];
                    topVersionNum = int.Parse(majorVersion);
                    secondVersionNum = int.Parse(minorVersion);
                    @_.Log("######topVersionNum:" + topVersionNum);
                    @_.Log("######secondVersionNum:" + secondVersionNum);

                    if (isHigh())
                    {
                        gameLevelType = GameLevelType.High;
                    }
                }
                catch
                {
                    apiLevel = getAndroidApiLevel(SystemInfo.operatingSystem.ToLower());
                    @_.Log("######apiLevel:" + apiLevel);
                    if (isHighByApiLevel())
                    {
                        gameLevelType = GameLevelType.High;
                    }
                }
            }

        }
        // The rating is stored as 1 for High and 0 for Low.
        PlayerPrefs.SetInt("GameLevelType", gameLevelType == GameLevelType.High ? 1 : 0);

    }

    private int getAndroidApiLevel(string androidVersionStr)
    {
        try
        {
            string[] words = androidVersionStr.Split(' ');
            // Takes the second-to-last word and the part after its first dash, so a word "api-19"
            // gives 19. Any failure returns 0, which never passes the apiLevel > 8 check.
            return int.Parse(words[words.Length-2].Split('-')[1]);
        }
        catch
        {

            return 0;
        }
    }

    private bool isHigh()
    {
        if (topVersionNum == 2 && secondVersionNum == 3)
        {
            // Needs at least 384,000 pixels and no more pixels than dpi times 10,000. At dpi 240
            // that limit is 2,400,000, so 1920x1080 (2,073,600) passes and 2560x1600 (4,096,000)
            // fails.
            return (Screen.width * Screen.height >= 640 * 600) && ((dpi * 10000) / (Screen.width * Screen.height) >= 1);
        }
        else if (topVersionNum > 2)
        {
            // Any major version above 2 gets the same screen test. Versions 1.x and 2.x other than
            // 2.3 return false.
            return (Screen.width * Screen.height >= 640 * 600) && ((dpi * 10000) / (Screen.width * Screen.height) >= 1);
        }
        return false;
    }

    private bool isHighByApiLevel()
    {
        return (apiLevel > 8) && (Screen.width * Screen.height >= 640 * 600) && ((dpi * 10000) / (Screen.width * Screen.height) >= 1);
    }

    private bool isLow()
    {
        // Both limits must hold: 320x480 counts as low, but 480x320 does not.
        return Screen.height <= 480 && Screen.width <= 320;
    }

}
