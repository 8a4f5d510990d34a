/*
 * Runs an end-of-game camera effect as a coroutine. It polls each frame until AIContext reports
 * FinishGame, then eases the field of view from 45 to 35 while slowing Time.timeScale. Three
 * frames after the effect ends, it sets the static Finish flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFieldOfViewManager : MonoBehaviour
{
    public static bool Finish;
    float t = 0;

    IEnumerator Start ()
    {
        while (true) {
            if (AIContext.Instance.FinishGame) {
                // t grows by scaled frame time, so the slowdown also stretches the effect. At t =
                // 0.5 the view is 40 and timeScale is 0.9, and past 1 the scale is restored.
                if (AIContext.Instance.HeroDead) {
                    t += Time.deltaTime;
                    camera.fieldOfView = Mathf.Lerp (45, 35, t);
                    Time.timeScale = Mathf.Lerp (1, 0.8f, t);
                    if (t > 1f) {
                        Time.timeScale = 1;
                        break;
                    }
                } else if (AIContext.Instance.RobotDead && AIContext.Instance && AIContext.Instance.ProtectedItem) {
                    // With the robot dead and a protected item present, the main camera controller
                    // is disabled. The camera then flies to the item plus the hero's initial
                    // offset while timeScale drops toward 0.3.
                    MainCameraManager.Instance.enabled = false;
                    var from = camera.transform.position;
                    while (true) {
                        t += Time.deltaTime;
                        camera.transform.position = Vector3.Lerp (
                            from,
                            AIContext.Instance.ProtectedItem.transform.position + HeroMoveManager.initOffsetToPlayer,
                            t);
                        camera.fieldOfView = Mathf.Lerp (45, 35, t);
                        Time.timeScale = Mathf.Lerp (1, 0.3f, t);
                        if (t > 1f) {
                            Time.timeScale = 1;
                            break;
                        }
                        yield return null;
                    }
                    break;
                } else {
                    t += Time.deltaTime;
                    camera.fieldOfView = Mathf.Lerp (45, 35, t);
                    Time.timeScale = Mathf.Lerp (1, 0.8f, t);
                    if (t > 1f) {
                        Time.timeScale = 1;
                        break;
                    }
                }
            }
            yield return null;
        }
        yield return null;
        yield return null;
        yield return null;
        Finish = true;
    }

    void Update ()
    {
    }
}
