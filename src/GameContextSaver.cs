/*
 * Keeps one persistent object that saves GameContextModel whenever CanSave is set and then clears
 * the flag, so several requests in one frame give one save.
 */
using UnityEngine;

public class GameContextSaver : MonoBehaviour
{
    private static bool running = false;
    void Awake()
    {
        if (running)
        {
            DestroyObject(gameObject);
        }
        running = true;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {

        if (GameContextModel.CanSave)
        {
            GameContextModel.SaveData();
            GameContextModel.CanSave = false;
        }

    }
}
