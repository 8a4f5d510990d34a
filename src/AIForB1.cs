/*
 * Drives one enemy as a chain of coroutines. Start caches the EnemyManager and
 * DynamicNavMeshAgent, parents a hidden shadow effect and starts AI. AI waits for the game to
 * begin, then, each pass until Hp reaches zero, runs a periodic leap-and-slam skill, a hit
 * reaction, melee attacks, target choice and a walk step in that order. The fields attacked,
 * target and randomOffset carry state between these steps: OnAttacked sets attacked, Attacked
 * consumes it, and EmitMeleeSkill checks it to break off. Death is started from both AI and
 * Update, and the dying flag lets it run once.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class AIForB1 : SimpleCoBehaviorTree
{
	private EnemyManager MM;
	private DynamicNavMeshAgent DNMA;
	/// <summary>
	/// Horizontal offset added to the target position when setting a destination. It is sampled in
	/// a circle of radius stopping_distance and resampled by FindTarget while the point is out.
	/// </summary>
	Vector3 randomOffset;
	GameObject shadow;
	GameObject smoke;

	/// <summary>
	/// Set by OnAttacked and cleared by Attacked; while it is true, EmitMeleeSkill stops attacking.
	/// </summary>
	bool attacked = false;
	/// <summary>
	/// Latches true the first time the target is within 8 units; from then on Walk sets Run instead
	/// of Walk.
	/// </summary>
	bool isCrazy;
	/// <summary>
	/// Makes Death's body run once, although Update and AI both start it.
	/// </summary>
	bool dying;

	public float AlertRange = 10;
	public bool IsWander = true;
	Transform target;
	/// <summary>
	/// Grows by 0.01 per AI pass in Skill; the skill fires when it reaches 0.5, so about once every
	/// fifty passes.
	/// </summary>
	float skillTimer;

	void Start()
	{
		MM = gameObject.GetCachedComponent<EnemyManager>();
		DNMA = gameObject.GetCachedComponent<DynamicNavMeshAgent>();
		// The shadow is spawned once, parented at local origin and kept hidden until Skill shows
		// it during the leap.
		shadow = _Spawner.Spawn("_SkillEffect/downshadow", Vector3.zero, Quaternion.identity);
		shadow.transform.parent = gameObject.transform;
		shadow.transform.localPosition = Vector3.zero;
		shadow.transform.eulerAngles = Vector3.zero;
		shadow.Hide();

		// Example: with stopping_distance 2, the offset lies inside a 2-unit circle in the XZ
		// plane.
		Vector2 randomPoint = Random.insideUnitCircle * MM.EnemyRes.stopping_distance;
		randomOffset = new Vector3(randomPoint.x, 0, randomPoint.y);

		IsWander = MM.IsWander;
		// The hero is the target until FindTarget picks again.
		target = AIContext.Instance.Hero.gameObject.transform;

		Run(AI());

		AlertRange *= MM.EnemyInfo.rage;
	}

	void OnAttacked()
	{
		attacked = true;
		IsWander = false;
	}

	IEnumerator AI()
	{
		// Nothing else runs until AIContext reports that the game has begun.
		while (AIContext.Instance.BeginGame == false)
		{
			yield return null;
		}

		// Skill usually returns at once, and EmitMeleeSkill returns at once when the target is
		// outside stopping_distance, so most passes reduce to target choice and a walk step.
		while (!IsDead())
		{
			yield return Run(Skill());
			yield return Run(Attacked());
			yield return Run(EmitMeleeSkill());
			yield return Run(FindTarget());
			yield return Run(Walk());
		}

		yield return Run(Death());
	}

	IEnumerator FindTarget()
	{
		Debug.Log("Unity####@FindTarget");
		// Picks the nearest of hero, protected item and bear, depending on which exist. In the
		// three-way case a tie keeps the previous target: hero 5, item 5, bear 7 matches no
		// branch.
		if (AIContext.Instance.Bear && AIContext.Instance.ProtectedItem)
		{
			float HeroDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.Hero.transform.position);
			float itemDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.ProtectedItem.transform.position);
			float BearDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.Bear.transform.position);
			if (HeroDistance < itemDistance && HeroDistance < BearDistance)
			{
				target = AIContext.Instance.Hero.gameObject.transform;
			}
			else if (itemDistance < HeroDistance && itemDistance < BearDistance)
			{
				target = AIContext.Instance.ProtectedItem.transform;
			}
			else if (BearDistance < HeroDistance && BearDistance < itemDistance)
			{
				target = AIContext.Instance.Bear.transform;
			}
		}
		else if (AIContext.Instance.Bear)
		{
			float HeroDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.Hero.transform.position);
			float BearDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.Bear.transform.position);
			if (HeroDistance < BearDistance)
			{
				target = AIContext.Instance.Hero.gameObject.transform;
			}
			else
			{
				target = AIContext.Instance.Bear.transform;
			}
		}
		else if (AIContext.Instance.ProtectedItem && Vector3.Distance(MM.transform.position, AIContext.Instance.Hero.transform.position) > Vector3.Distance(MM.transform.position, AIContext.Instance.ProtectedItem.transform.position))
		{
			target = AIContext.Instance.ProtectedItem.transform;
		}
		else
		{
			target = AIContext.Instance.Hero.gameObject.transform;
		}

		// Tries for up to 300 frames to find an offset point that is not out; each failed try
		// resamples the offset and waits a frame.
		int i = 0;
		while (i < 300 && DNMA.PointIsOut(target.position + randomOffset))
		{
			++i;
            
			Vector2 randomPoint = Random.insideUnitCircle * MM.EnemyRes.stopping_distance;
			randomOffset = new Vector3(randomPoint.x,0,randomPoint.y);
			yield return null;
		}
        
		// After 300 failures the enemy heads for the target itself, with no offset.
		if (i >= 300)
		{
			if (target)
			{
				DNMA.SetDestination(target.position);
			}
		}
		else
		{
			if (target)
			{
				DNMA.SetDestination(target.position + randomOffset);
			}
		}
		yield return 0;
	}

	IEnumerator Attacked()
	{
		Debug.Log("Unity####@Attacked");
		// Wandering is switched off on every pass, whether or not a hit arrived.
		IsWander = false;
		if (attacked == false)
		{
			yield break;
		}
		attacked = false;
		DNMA.Stop();
		MM.SetState(EnemyState.Stand);

		// About one hit in five also adds a knockback.
		if (Random.value < 0.2f)
		{
			yield return Run(selectGunEffect());
		}
	}

	IEnumerator selectGunEffect()
	{
		// First throws if the current gun, or its weapon, is not found in the static data.
		ItemInfoModel itemInfo = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == GameContextModel.Instance.current_gun).First();
		WeaponInfoModel wim = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == itemInfo.Weapon_ID).First();

		int i = 0;
		// Pushes the body along AttackedForward by back_off each frame for five frames; a back_off
		// of 0.3 moves it 1.5 units in total.
		while (i < 5)
		{
			MM.SetState(EnemyState.Attacked);
			transform.position += gameObject.GetCachedComponent<BattleAgent>().AttackedForward * wim.back_off;
			yield return null;
			++i;
		}
	}

	IEnumerator Walk()
	{
		Debug.Log("Unity####@Walk");
		if (isCrazy == false && IsAccelerating())
		{
			isCrazy = true;
		}
		if (isCrazy)
		{
			MM.SetState(EnemyState.Run);
			
		}
		else
		{
			MM.SetState(EnemyState.Walk);
			
		}


		// When bunched with another enemy or when the agent is out, the enemy stops and holds for
		// six frames before the next pass.
		if (IsTooClose() || DNMA.IsOut)
		{
			MM.SetState(EnemyState.Stand);
			
			DNMA.Stop();
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			yield return null;
		}
		
		yield return null;
	}

	IEnumerator delay(float time)
	{

		while (time > 0)
		{
			time -= Time.deltaTime;
			if (IsDead())
			{
				yield break;
			}
			yield return null;
		}
	}

	IEnumerator Death()
	{
		// Update starts Death every frame once Hp is zero; this flag makes every call after the
		// first return at once.
		if (dying)
		{
			yield break;
		}
		dying = true;
		SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_zombiedie);

		MM.SetState(EnemyState.Dead);
		
		DNMA.Stop();
		MM.TPose.Hide();
		// Turns off the collider and resets the tint; the enemy is reported dead one frame later.
		gameObject.collider.enabled = false;
		gameObject.GetCachedComponent<ChangeColor>().SetMainColor(Color.white);
		yield return null;
		
		AIContext.Instance.EnemyDead(gameObject);
		yield return null;
	}

	IEnumerator EmitMeleeSkill()
	{
		Debug.Log("Unity####@EmitMeleeSkill");
		while (true)
		{
			// Keeps swinging while the target is within stopping_distance. It leaves when the
			// target is out of range, when Hp is zero, or on a new hit so that Attacked can react.
			if (IsDead() || !IsAttacking() || attacked)
			{
				yield break;
			}

			DNMA.Stop();
			{
				// Facing is yaw only: LookAt gives the new heading, and X is zeroed in both angles
				// before the new one is applied.
				Vector3 oldEulerAngle = gameObject.transform.eulerAngles;
				oldEulerAngle.x = 0;
				if (target)
				{
					gameObject.transform.LookAt(target);
				}
				Vector3 newEulerAngle = gameObject.transform.eulerAngles;
				newEulerAngle.x = 0;
				gameObject.transform.eulerAngles = oldEulerAngle;
				
				float t = 0;
				while (t > 1)
				{
					t += 0.001f;
					gameObject.transform.eulerAngles = Vector3.Slerp(oldEulerAngle, newEulerAngle, t);
					yield return null;
				}
				gameObject.transform.eulerAngles = newEulerAngle;
			}
			
			AnimationClip attack = MM.MAM.SelectAttackAnim();
			MM.SetState(EnemyState.Attack);
			Animation animation = MM.MAM.AnimationComponent;
			// Damage lands halfway through the attack clip, or earlier if the clip stops playing.
			while (animation.IsPlaying(attack.name) && (animation[attack.name].time / animation[attack.name].length < 0.5f))
			{
				yield return null;
			}
			
			gameObject.GetCachedComponent<BattleAgent>().AddSkill(new Skill(MM.EnemyInfo.Skill_ID1, SkillCastorType.Enemy));
			SoundManager.Instance.PlayRandomZombieList();
			
			MM.SetState(EnemyState.Stand);
			

			// Waits atk_duration seconds before the next swing and leaves early on death.
			float time = MM.EnemyInfo.atk_duration;
			while (time > 0)
			{
				time -= Time.deltaTime;
				if (IsDead())
				{
					yield break;
				}
				yield return null;
			}
		}
	}

	IEnumerator Skill()
	{
		Debug.Log("Unity####@Skill");
		skillTimer += 0.01f;
		if (skillTimer < 0.5f)
		{
			yield break;
		}
		skillTimer = 0;

		// The leap begins by stopping and playing SkillAnims[0]; the three yields give the clip
		// time to start, so its time is no longer zero.
		DNMA.Stop();

		MM.MAM.Play(MM.MAM.SkillAnims[0]);
		yield return null;
		yield return null;
		yield return null;

		Animation animation;
		animation = MM.MAM.AnimationComponent;
		int i = 0;
		// The wait ends when the clip stops, its time is zero, it passes 83%, or after 300 frames.
		while (i < 300 && animation.IsPlaying(MM.MAM.SkillAnims[0].name)
		       && animation[MM.MAM.SkillAnims[0].name].time != 0
		       && animation[MM.MAM.SkillAnims[0].name].time / animation[MM.MAM.SkillAnims[0].name].length < 0.83f)
		{
			++i;
			if (IsDead())
			{
				yield break;
			}
			yield return null;
		}

		Debug.Log("Unity####@Skill_1");



		Vector3 startPosition = transform.position;
		
		// Rises 21 units over about 21 frames, as t steps by 0.05.
		float t = 0;
		while (t <= 1)
		{
			t += 0.05f;
			transform.position = Vector3.Lerp(startPosition, startPosition + Vector3.up * 21, t);
			if (IsDead())
			{
				yield break;
			}
			yield return null;
		}

		Debug.Log("Unity####@Skill_2");

		// Shows the shadow and replays its scale tween, then moves the body 21 units above the
		// hero's current position.
		shadow.Show();
		shadow.GetCachedComponent<TweenScale>().ResetToBeginning();
		shadow.GetCachedComponent<TweenScale>().PlayForward();
		shadow.transform.SetPositionY(0.02f);
		
		transform.position = AIContext.Instance.Hero.transform.position + Vector3.up * 21;
		
		// Hangs above the hero for about 34 frames before falling.
		t = 0;
		while (t <= 1)
		{
			t += 0.03f;
			if (IsDead())
			{
				yield break;
			}
			yield return null;
		}

		Debug.Log("Unity####@Skill_3");

		MM.MAM.Play(MM.MAM.SkillAnims[1]);
		
		// Falls straight down to y = 0 over about 21 frames while SkillAnims[1] plays.
		startPosition = transform.position;
		Vector3 targetPosition = startPosition;
		targetPosition.y = 0;
		t = 0;
		while (t <= 1)
		{
			t += 0.05f;
			transform.position = Vector3.Lerp(startPosition, targetPosition, t);
			if (IsDead())
			{
				yield break;
			}
			yield return null;
		}

		Debug.Log("Unity####@Skill_4");

		// On landing, smoke is spawned at the impact point, the camera shakes and Skill_ID2 is
		// applied.
		smoke = _Spawner.Spawn("_SkillEffect/downsmoke", transform.position, Quaternion.identity);
		Autodestruction.Attach(smoke, 2);
		
		Camera.main.GetComponent<CameraShakeEffect>().shake = 0.2f;
		gameObject.GetCachedComponent<BattleAgent>().AddSkill(new Skill(MM.EnemyInfo.Skill_ID2, SkillCastorType.Enemy));
		
		// A wait of about 100 frames comes before the recovery clip.
		t=0;
		while (t <= 1)
		{
			t += 0.01f;
			if (IsDead())
			{
				yield break;
			}
			yield return null;
		}

		Debug.Log("Unity####@Skill_5");

		MM.MAM.Play(MM.MAM.SkillAnims[2]);
		yield return null;
		yield return null;
		yield return null;
		i = 0;
		// Same capped wait as above, this time up to 95% of SkillAnims[2].
		while (i < 300 && animation.IsPlaying(MM.MAM.SkillAnims[2].name)
		       && animation[MM.MAM.SkillAnims[2].name].time != 0
		       && animation[MM.MAM.SkillAnims[2].name].time / animation[MM.MAM.SkillAnims[2].name].length < 0.95f)
		{
			++i;
			if (IsDead())
			{
				yield break;
			}
			yield return null;
		}

		Debug.Log("Unity####@Skill_6");

		// Plays the shadow's scale tween backwards from its end.
		shadow.GetCachedComponent<TweenScale>().ResetToEnding();
		shadow.GetCachedComponent<TweenScale>().PlayReverse();
	}

	void Update()
	{
		if (IsDead())
		{
			// Runs every frame while dead; the dying flag stops repeats.
			Run(Death());
		}
	}

	bool IsDead()
	{
		// Dead means Hp at or below zero, so overkill counts too.
		return gameObject.GetCachedComponent<BattleAgent>().BaseData.Hp <= 0;
	}

	bool IsAttacking()
	{
		if (!gameObject)
		{
			return false;
		}
		if (!target)
		{
			return false;
		}
		
		float dis = Vector3.Distance(transform.position, target.position);
		
		// In melee range when closer than stopping_distance; false when the object or target no
		// longer exists.
		return dis < MM.EnemyRes.stopping_distance;
	}

	bool IsAccelerating()
	{
		if (!gameObject)
		{
			return false;
		}
		if (!target)
		{
			return false;
		}
		
		float dis = Vector3.Distance(transform.position, target.position);
		
		return dis < 8;
	}

	bool IsAttacked()
	{
		return attacked;
	}

	/// <summary>
	/// True at or below 60% of max hp; max hp 100 gives 60.
	/// </summary>
	bool IsAngry()
	{
		return gameObject.GetCachedComponent<BattleAgent>().BaseData.Hp <= gameObject.GetCachedComponent<EnemyManager>().EnemyInfo.hp * 0.6f;
	}

	bool IsTooClose()
	{
		// Too close only when the nearest other enemy is in the same Walk or Run state and lies
		// within 0.1 units, so standing neighbours never count.
		GameObject closedEnemy = AIContext.Instance.GetClosedEnemy(gameObject);
		if (closedEnemy)
		{
			if ((MM.State == EnemyState.Walk && closedEnemy.GetCachedComponent<EnemyManager>().State == EnemyState.Walk) ||
			    (MM.State == EnemyState.Run && closedEnemy.GetCachedComponent<EnemyManager>().State == EnemyState.Run))
			{
				if ((closedEnemy.transform.position - transform.position).magnitude < 0.1f)
				{
					return true;
				}
			}
		}

		return false;
	}
}
