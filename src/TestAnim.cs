/*
 * Registers the attack and idle clips on layer 1, slows time to a tenth and loops idle. The Attack
 * context-menu entry plays attack, then cross-fades back to idle.
 */
using System;
using System.Collections;
using UnityEngine;



public class TestAnim : MonoBehaviour
{
    public AnimationClip attack;
    public AnimationClip idle;

	void Start ()
	{

	    animation.AddClip(attack, attack.name);
	    animation[attack.name].layer = 1;

        animation.AddClip(idle, idle.name);
        animation[idle.name].layer = 1;


	    Time.timeScale = 0.1f;

        animation.CrossFade(idle.name);
	}


    [ContextMenu("Attack")]
    void Attack()
    {
        animation.CrossFade(attack.name); 

        StartCoroutine(wait(attack, () =>
        {
            animation.CrossFade(idle.name);
        }));



    }

    IEnumerator wait(AnimationClip anim, Action action) 
    {
        // Polls every frame until less than 0.1 s of the clip remains, then runs the action.
        while(animation[anim.name].length - animation[anim.name].time > 0.1f)
        {
                yield return null;
        }
            action();
    }
	
}
