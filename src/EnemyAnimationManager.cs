/*
 * Drives an enemy's legacy Animation component. Start registers each assigned clip with a layer
 * and a speed, then cross-fades Idle. SetState then chooses which clip to cross-fade or play. The
 * layers are: idle 0; walk, run, attack and skill 1; additive shakes 4; die 10. Walk and run
 * speeds come from the sibling EnemyManager's rates.
 */
using UnityEngine;


public class EnemyAnimationManager : MonoBehaviour
{
	#region Public References

	public Animation AnimationComponent;
	public AnimationClip Idle;
	public AnimationClip Walk;
	public AnimationClip[] Shakes;
	public AnimationClip Run;
	public AnimationClip[] Attacks;
	public AnimationClip Die;
	public AnimationClip[] SkillAnims;

	public EnemyState State = EnemyState.Walk;
	#endregion

	#region Private References

	AnimationClip attack;


	#endregion

	#region Methods

	public void Start()
	{

		// Autoplay is off and playback is stopped, so nothing runs until Idle is cross-faded at
		// the end of Start.
		AnimationComponent.playAutomatically = false;
		AnimationComponent.Stop();

		ReplaceIdle(Idle);
		ReplaceWalk(Walk);
		ReplaceRun(Run);
		// Speeds are set after ReplaceWalk and ReplaceRun because re-adding a clip creates a fresh
		// state with speed 1.
		AnimationComponent[Walk.name].speed = gameObject.GetCachedComponent<EnemyManager>().WalkSpeedRate;
		AnimationComponent[Run.name].speed = gameObject.GetCachedComponent<EnemyManager>().RunSpeedRate;

		ReplaceShakes(Shakes);
		ReplaceDie(Die);
		ReplaceAttacks(Attacks);
		ReplaceSkillAnims(SkillAnims);

		AnimationComponent.CrossFade(Idle.name);
	}


	public void ReplaceIdle(AnimationClip anim)
	{
		Idle = anim;
		// Any clip already registered under this name is removed first, so the name refers to the
		// new clip.
		if(AnimationComponent.GetClip(anim.name))
			AnimationComponent.RemoveClip(anim.name);

		AnimationComponent.AddClip(anim, anim.name);
		AnimationComponent[anim.name].speed = 1.0f;
		AnimationComponent[anim.name].layer = 0;

	}

	public void ReplaceWalk(AnimationClip anim)
	{
		Walk = anim;
		if(AnimationComponent.GetClip(anim.name))
			AnimationComponent.RemoveClip(anim.name);

		AnimationComponent.AddClip(anim, anim.name);
		// Walk, run, attack and skill share layer 1, so cross-fading to one of them fades out the
		// others.
		AnimationComponent[anim.name].layer = 1;

	}
	public void ReplaceRun(AnimationClip anim)
	{
		Run = anim;
		if(AnimationComponent.GetClip(anim.name))
			AnimationComponent.RemoveClip(anim.name);

		AnimationComponent.AddClip(anim, anim.name);
		AnimationComponent[anim.name].layer = 1;

	}


	public void ReplaceShakes(AnimationClip[] anims)
	{
		Shakes = anims;
		for(int i = 0; i < Shakes.Length; i ++ )
		{
			AnimationClip anim = anims[i];
			if(AnimationComponent.GetClip(anim.name))
				AnimationComponent.RemoveClip(anim.name);
			AnimationComponent.AddClip(anim, anim.name);

			AnimationComponent[anim.name].speed = 1.0f;
			AnimationComponent[anim.name].layer = 4;
			// Additive shakes on layer 4 play on top of the running base motion instead of
			// replacing it.
			AnimationComponent[anim.name].blendMode = AnimationBlendMode.Additive;

		}
	}

	public void ReplaceDie(AnimationClip anim)
	{
		Die = anim;
		if(AnimationComponent.GetClip(anim.name))
			AnimationComponent.RemoveClip(anim.name);

		AnimationComponent.AddClip(anim, anim.name);
		AnimationComponent[anim.name].layer = 10;
		// Die starts disabled on the highest layer used here. CrossFade(Die) enables it, and it
		// then overrides the lower layers.
		AnimationComponent[anim.name].enabled = false;
	}

	public void ReplaceAttacks(AnimationClip[] anims)
	{
		Attacks = anims;
		for(int i = 0; i < Attacks.Length; i ++ )
		{
			AnimationClip anim = Attacks[i];
			if(AnimationComponent.GetClip(anim.name))
				AnimationComponent.RemoveClip(anim.name);

			AnimationComponent.AddClip(anim, anim.name);
			AnimationComponent[anim.name].layer = 1;
		}

	}

	public void ReplaceSkillAnims(AnimationClip[] anims)
	{
		SkillAnims = anims;
		for(int i = 0; i < SkillAnims.Length; i ++ )
		{
			AnimationClip anim = SkillAnims[i];
			if(AnimationComponent.GetClip(anim.name))
				AnimationComponent.RemoveClip(anim.name);

			AnimationComponent.AddClip(anim, anim.name);
			AnimationComponent[anim.name].layer = 1;
		}

	}


	public AnimationClip SelectAttackAnim()
	{
	    // The integer Range excludes its maximum, so with 3 clips the index is 0, 1 or 2. At least
	    // one attack clip is needed. The choice is stored for the Attack state.
	    attack = Attacks[UnityEngine.Random.Range(0, Attacks.Length)];
	    return attack;
	}




    public void ChangeSpeed(float rate)
    {
        // Scales the per-enemy rate: a WalkSpeedRate of 1.2 with rate 0.5 plays walk at 0.6.
        AnimationComponent[Walk.name].speed = gameObject.GetCachedComponent<EnemyManager>().WalkSpeedRate * rate;
        AnimationComponent[Run.name].speed = gameObject.GetCachedComponent<EnemyManager>().RunSpeedRate * rate;
    }

    /// <summary>
    /// 切换行动状态
    /// </summary>
    /// <param name="state"></param>
	public void SetState(EnemyState state)
	{
		this.State = state;
		changeState();
	}

	void changeState()
	{
		if (State == EnemyState.Run)
		{
			AnimationComponent[Run.name].weight = 1.0f;
			AnimationComponent.CrossFade(Run.name);
		}
		else if (State == EnemyState.Stand)
		{
			AnimationComponent.CrossFade(Idle.name);
		}
		else if (State == EnemyState.Attacked) //受到攻击
		{
			int index = UnityEngine.Random.Range(0, Shakes.Length);
			// Play stops only other clips on layer 4, so the layer-1 motion keeps running under
			// the shake.
			AnimationComponent.Play(Shakes[index].name);

		}
		else if (State == EnemyState.Walk)
		{
			AnimationComponent.CrossFade(Walk.name);
		}
        else if (State == EnemyState.Die)
        {

            AnimationComponent.CrossFade(Die.name);
        }
        else if (State == EnemyState.Attack)
        {
			// Uses the clip last picked by SelectAttackAnim, so SelectAttackAnim must be called
			// before switching to Attack.
			AnimationComponent.CrossFade(attack.name);

		}
	}

	public void Play(AnimationClip ac)
	{
		// This path skips changeState; State becomes Other while the given clip plays.
		State = EnemyState.Other;
		AnimationComponent.Play(ac.name);
	}


	#endregion
}
