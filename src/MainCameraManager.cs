/*
 * Each LateUpdate, places its object at the sum of the positions from all live handlers, and
 * exposes the most recently awakened instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainCameraManager : MonoBehaviour {
    private static MainCameraManager instance;

    public static MainCameraManager Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    void LateUpdate() {
        // While the game is paused, the position is left unchanged.
        if (Time.timeScale == 0) return;

        Vector3 position = Vector3.zero;
        for (int i = 0; i < Handlers.Count; i++) {
            // Destroyed or null handlers are skipped. For example, handlers returning (1,0,0) and
            // (0,2,0) place the object at (1,2,0).
            if (Handlers[i])
                position += Handlers[i].GetPosition();
        }
        this.transform.position = position;
    }

    public List<MainCameraHandler> Handlers;
}
