/*
 * Holds an enemy's config and movement state. Start rolls random walk and run rates and derives
 * the nav-agent speeds. SetState passes the state to the EnemyAnimationManager, then applies the
 * matching speed to the DynamicNavMeshAgent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EnemyManager : MonoBehaviour
{
	public EnemyInfoModel EnemyInfo;
	public EnemyResModel EnemyRes;

	public int GroupIndex;

	public EnemyAnimationManager MAM;


	public bool IsWander = true;

	public EnemyState State = EnemyState.Walk;

	public float WalkSpeed;
	public float RunSpeed;

	public float WalkSpeedRate; //走动的随机速度系数
	public float RunSpeedRate; //跑动的随机速度系数

	public GameObject TPose;
	public GameObject UpperBody;

	public void Start()
	{
		gameObject.GetCachedComponent<DynamicNavMeshAgent>().enabled = true;
		// Each rate is 1 plus a random float in [0, speed_range]. For example, with speed_range
		// 0.2 and walk_speed 2, WalkSpeed falls between 2 and 2.4.
		WalkSpeedRate = 1.0f +  UnityEngine.Random.Range(0f,  EnemyInfo.speed_range);
		RunSpeedRate = 1.0f +  UnityEngine.Random.Range(0f,  EnemyInfo.speed_range); 
		WalkSpeed = EnemyRes.walk_speed * WalkSpeedRate;
		RunSpeed = EnemyRes.run_speed * RunSpeedRate;
        collider.enabled = true;
	}

	private IEnumerator playFx()
	{

        while (true)
        {
            SoundManager.Instance.PlayRandomZombieList();
            // The nested integer Ranges give bounds of 1–4 and 5–9 with exclusive maxima, so each
            // wait is a whole number of seconds from 1 to 8.
            yield return new WaitForSeconds(UnityEngine.Random.Range(UnityEngine.Random.Range(1, 5), UnityEngine.Random.Range(5, 10)));
        }
	}

	public void SetState(EnemyState state)
	{
		this.State = state;
		changeState();
        handleState();
	}

	public void ChangeEnemyResData()
	{
		// Recomputes the speeds after EnemyRes changes, keeping the rates rolled in Start.
		WalkSpeed = EnemyRes.walk_speed * WalkSpeedRate;
		RunSpeed = EnemyRes.run_speed * RunSpeedRate;
	}

	void changeState()
	{
		MAM.SetState(State);
	}


    void handleState()
    {
        // Only Run and Walk set the agent's speed; other states keep the last value.
        if (State == EnemyState.Run)
        {
            gameObject.GetCachedComponent<DynamicNavMeshAgent>().speed = this.RunSpeed;
        }
        else if (State == EnemyState.Walk)
        {
            gameObject.GetCachedComponent<DynamicNavMeshAgent>().speed = this.WalkSpeed;
        }
    }

    public GameObject SpawnerPoint;
}
