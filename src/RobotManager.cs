/*
 * Moves a robot along a path of named points spread over generated map parts, stopping at each
 * door between parts until it is opened and used. Start waits for the game to begin, builds
 * PathPoints from Path, marks the last point and launches MainUpdate. Update spins the feet unless
 * MainUpdate sets stopFoot. A hit on the robot's own BattleAgent shows a flash or light at a
 * random marker and slows it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RobotManager : MonoBehaviour
{
    /// <summary>
    /// Entries are separated by '#', each in the form 'partIndex_pointName'. "1_K2" looks up map
    /// part 1, its first-level child "_Set", and that child's first-level child "K2".
    /// </summary>
    public string Path = "0_2#0_J2#1_2#1_K2";
    public GameObject flashRobotPrefab;
    GameObject flashRobot;

    public GameObject flash;
    public GameObject light;

    public float speed = 1f;

    public GameObject EndPoint;

    public GameObject Target;

    public List<GameObject> points = new List<GameObject>();


    public List<GameObject> PathPoints = new List<GameObject>();
    public int Index = 0;
    /// <summary>
    /// Index into door_n_opened and MapDoors. It advances once per crossing between map parts, so
    /// doors must be ordered as the path meets them.
    /// </summary>
    public int doorIndex = 0;
    IEnumerator Start()
    {
        while (!AIContext.Instance.BeginGame)
            yield return null;
        // Only Level1 gets the flash robot model and the smoke on death. On other levels flash and
        // light stay as assigned.
        if (AIContext.Instance.runLevel == GameRunLevel.Level1)
        {
            flashRobot = _Spawner.Spawn(flashRobotPrefab);
            flashRobot.transform.parent = this.gameObject.transform;
            flashRobot.transform.rotation = Quaternion.identity;
            flashRobot.transform.localPosition = new Vector3(0, 1.15f, -0.25f);
            flash = flashRobot.FindChild("flash");
            light = flashRobot.FindChild("light");
        }


        // Scan markers. The flash or light jumps to one of these at random when the robot is hit.
        points.Add(gameObject.FindChildFirstLevel("p1"));
        points.Add(gameObject.FindChildFirstLevel("p2"));
        points.Add(gameObject.FindChildFirstLevel("p3"));
        points.Add(gameObject.FindChildFirstLevel("p4"));
        if (flash)
            flash.Hide();
        foot1 = this.gameObject.FindChild("foot_01");
        foot2 = this.gameObject.FindChild("foot_02");
        yield return null;
        yield return null;
        // int.Parse throws on a non-numeric part index, and only the text before a second
        // underscore becomes the point name.
        Path.Split('#').ToList().ForEach(e =>
        {
            string[] fields = e.Split('_');
            int partIndex = int.Parse(fields[0]);
            string pointName = fields[1];
            var _set = MapGenerater.Instance.OnlyMapParts[partIndex].FindChildFirstLevel("_Set");
            PathPoints.Add(_set.FindChildFirstLevel(pointName));
        });

        var endPointGo = _Spawner.Spawn(EndPoint, PathPoints.Last().transform.position, Quaternion.identity);
        endPointGo.transform.SetPositionY(0.1f);
        StartCoroutine(MainUpdate());
    }


    GameObject foot1, foot2;



    void Update()
    {

        if (stopFoot)
            return;
        if (foot1)
        {
            // Spins each foot 3 degrees per frame about local z, so the spin rate follows the
            // frame rate.
            foot1.transform.Rotate(0, 0, 3);
        }
        if (foot2)
        {


            foot2.transform.Rotate(0, 0, 3);
        }

    }




    /// <summary>
    /// StopAllCoroutines halts MainUpdate mid-path, so og_robot_end is not set after death.
    /// </summary>
    void OnDead()
    {
        AIContext.Instance.RobotDead = true;
        gameObject.GetComponentInChildren<Animation>().Play("dead");

        if (AIContext.Instance.runLevel == GameRunLevel.Level1)
        {
            var Smoke = _Spawner.Spawn("_SkillEffect/smoke_robot_01");
            Smoke.transform.position = this.gameObject.transform.position;
        }

        StopAllCoroutines();


    }

    bool stopFoot = false;
    bool isLeftHalf = false;
    IEnumerator MainUpdate()
    {
        // The robot snaps onto the point at Index before moving.
        Target = PathPoints[Index];
        transform.position = Target.transform.position;
        while (1 == 1)
        {
            if (Target)
            {
                transform.LookAt(Target.transform);
                Vector3 targetPos = Target.transform.position;
                Vector3 pos = transform.position;
                targetPos.y = 0;
                pos.y = 0;
                // Arrival is judged on the horizontal plane within 1 unit, so height differences
                // between points are ignored.
                if ((targetPos - pos).magnitude < 1)
                {
                    // A next point under a different root object lies in another map part, so it
                    // is treated as a door crossing.
                    if (Index + 1 < PathPoints.Count)
                        if (Target.transform.root != PathPoints[Index + 1].transform.root)//进门

                        {


                            transform.LookAt(PathPoints[Index + 1].transform);
                            stopFoot = true;




                            // Waits until this door's flag is set elsewhere, then until the door
                            // object reports Opened, before moving through.
                            while (!GameContextModel.Instance.door_n_opened[doorIndex])
                            {
                                yield return null;
                            }

                            GameContextModel.Instance.door_n_opened[doorIndex] = true;

                            while (!AIContext.Instance.MapDoors[doorIndex].Opened)
                            {
                                yield return null;
                            }

                            stopFoot = false;

                            float progress = 0;
                            Vector3 startPos = transform.position;


                            // Moves through in steps of 0.01 per frame, about 100 frames
                            // regardless of distance or frame time.
                            while (progress < 1)
                            {
                                progress += 0.01f;
                                transform.position = Vector3.Lerp(startPos, PathPoints[Index + 1].transform.position, progress);
                                yield return null;
                            }

                            stopFoot = true;

                            // Holds still on the far side until the door reports Used.
                            while (!AIContext.Instance.MapDoors[doorIndex].Used)
                            {
                                yield return null;
                            }


                            stopFoot = false;



                            doorIndex++;
                            Index++;
                            if (Index >= PathPoints.Count)
                            {
                                while (progress < 1)
                                {
                                    progress += 0.01f;
                                    transform.position = Vector3.Lerp(startPos, PathPoints.Last().transform.position, progress);
                                    yield return null;
                                }

                                break;
                            }

                            else
                                Target = PathPoints[Index];
                        }


                    // This also runs after a door crossing, so the robot then heads to the point
                    // after the one it was moved onto.
                    Index++;
                    if (Index >= PathPoints.Count)
                    {
                        // On reaching the last point the robot lerps onto it over about 100 frames
                        // and leaves the loop.
                        float progress = 0;
                        Vector3 startPos = transform.position;
                        while (progress < 1)
                        {
                            progress += 0.01f;
                            transform.position = Vector3.Lerp(startPos, PathPoints.Last().transform.position, progress);
                            yield return null;
                        }

                        break;
                    }

                    else
                        Target = PathPoints[Index];


                }
                else
                {
                    // With og_enemy_count at 0 the robot moves at three times speed. isLeftHalf
                    // keeps the flash visible once it has been turned on.
                    if (GameContextModel.Instance.og_enemy_count == 0)//未发现玩家
                    {
                        if (!isLeftHalf)
                            if (flash)
                                flash.Hide();

                        transform.position += transform.forward * speed * Time.deltaTime * 3;

                    }
                    else
                    {




                        // IsAttacked is true only in frames where Hp dropped. Coroutines resume
                        // after Update, so this reads the value set this frame.
                        if (gameObject.GetCachedComponent<BattleAgent>().IsAttacked)
                        {
                            // Integer half: HpLimit 101 gives 50, so at Hp 49 the flash scan
                            // starts and isLeftHalf latches.
                            if (gameObject.GetCachedComponent<BattleAgent>().BaseData.Hp < gameObject.GetCachedComponent<BattleAgent>().BaseData.HpLimit / 2)//扫描
                            {
                                if (flash)
                                    flash.Show();



                                if (flash)
                                    flash.transform.position = points[Random.Range(0, points.Count)].transform.position;


                                isLeftHalf = true;
                            }
                            else
                            {
                                if (light)
                                    light.Show();


                                if (light)
                                    light.transform.position = points[Random.Range(0, points.Count)].transform.position;


                            }


                            // For 100 frames after a hit the robot moves toward its target at half
                            // speed, with no arrival check.
                            for (int i = 0; i < 100; i++)
                            {
                                transform.LookAt(Target.transform);
                                transform.position += transform.forward * speed * Time.deltaTime / 2;
                                yield return null;
                            }

                        }
                        else
                        {
                            if (!isLeftHalf)
                                if (flash)
                                    flash.Hide();
                            transform.position += transform.forward * speed * Time.deltaTime;

                        }






                    }
                }

            }
            yield return null;
        }
        // Reached only through the final-point break.
        stopFoot = true;
        GameContextModel.Instance.og_robot_end = true;
    }
}
