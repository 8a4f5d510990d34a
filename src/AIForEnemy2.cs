/*
 * Drives one enemy's behaviour from a coroutine loop. Start finds the skeleton bones, applies the
 * modifiers listed in the enemy's comma-separated type string and subscribes to hit events. It
 * then launches AI(), which waits for the game to begin and wanders near the spawn point until the
 * player comes close. After that it repeats Attacked, EmitMeleeSkill, FindTarget and Walk while HP
 * stays above zero. Shared flags link the parts: the hit subscription sets attacked, Attacked()
 * clears it, and EmitMeleeSkill stops when it is set. IsWander is cleared by this enemy or by
 * neighbours within 5 units, and dying keeps Death from running twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

public class AIForEnemy2 : SimpleCoBehaviorTree
{

    private EnemyManager MM;
    private DynamicNavMeshAgent DNMA;
    /// <summary>
    /// Horizontal offset, at most stopping_distance long, added to the target position whenever
    /// FindTarget sets a destination; it is zero for the Throw type.
    /// </summary>
    private Vector3 randomOffset;
    private GameObject LeftElbow;
    private GameObject RightElbow;
    private GameObject Spine1;
    private GameObject LeftUpperArm;
    private GameObject RightUpperArm;
    private GameObject Head;
    private GameObject Dummy_hand_right;
    private GameObject Dummy_hand_left;
    private GameObject axe;
    private GameObject shield;
    /// <summary>
    /// Set by the Bomb type; EmitMeleeSkill then casts its skill once and sets its own HP to zero
    /// instead of playing a melee animation.
    /// </summary>
    private bool isBombState=false;
    /// <summary>
    /// Set by the BattleAgent hit subscription and cleared by Attacked(); while it is set,
    /// EmitMeleeSkill stops swinging so the hit reaction can run.
    /// </summary>
    private bool attacked=false;
    /// <summary>
    /// Latches true the first time the target is within 8 units, and Walk then keeps using the Run
    /// state for the rest of this enemy's life.
    /// </summary>
    private bool isCrazy=false;
    /// <summary>
    /// Guard so Death's side effects happen once, even though both Update and AI() start it.
    /// </summary>
    private bool dying=false;
    private bool isGun = false;
    private Transform target;
    public float AlertRange = 10.0f;
    /// <summary>
    /// Holds only the last recognised entry of the type list, while every recognised entry still
    /// applies its own effect.
    /// </summary>
    private string eType = string.Empty;
    public bool IsWander=true;

    /// <summary>
    /// Walks the comma-separated type list in order, so modifiers stack: "Fuck,Axe" multiplies walk
    /// and run speed by 1.5, spawns the hatchet and leaves eType as "Axe". Unknown entries are
    /// ignored. It needs MM and the hand dummies to be set first.
    /// </summary>
    void selectType()
    {
        var types = MM.EnemyInfo.type.Split(',').ToList();
        for (int i = 0; i < types.Count; i++)
        {
            var type = types[i];
            switch (type)
            {
                //激怒
                case "Fuck":
                    this.gameObject.GetCachedComponent<ChangeColor>().SetMainColor(Color.red);
                    MM.WalkSpeed *=1.5f;
                    MM.RunSpeed *=1.5f;
                    this.gameObject.GetCachedComponent<EnemyAnimationManager>().ChangeSpeed(1.5f);
                    eType = type;
                    break;
                //毒雾
                case "Gas":
                    this.gameObject.GetCachedComponent<ChangeColor>().SetMainColor(Color.green);
                    this.gameObject.GetCachedComponent<BloodstainManager>().IsPoison=true;
                    eType = type;
                    break;
                //斧头
                case "Axe":
                    // The spawned weapon is parented to the hand dummy and its local pose is reset
                    // so it sits exactly on that socket; Death hands it back to the spawner.
                    axe = _Spawner.Spawn("Weapon/hatchet_01",Vector3.zero,Quaternion.identity);
                    axe.transform.parent = Dummy_hand_left.transform;
                    axe.transform.localPosition = Vector3.zero;
                    axe.transform.localRotation = Quaternion.identity;
                    eType = type;
                    break;
                //盾牌
                case "Shield":
                    shield = _Spawner.Spawn("Weapon/shield_01", Vector3.zero, Quaternion.identity);
                    shield.transform.parent =Dummy_hand_right.transform;
                    shield.transform.localPosition = Vector3.zero;
                    shield.transform.localRotation = Quaternion.identity;
                    // The shield type also makes the navigation agent turn slowly.
                    this.gameObject.GetCachedComponent<DynamicNavMeshAgent>().IsSlowRotation = true;
                    eType = type;
                    break;
                //炸弹
                case "Bomb":
                    this.gameObject.GetCachedComponent<EnemyAnimationManager>().ChangeSpeed(1.5f);
                    isBombState = true;
                    eType = type;
                    break;
                case "Throw":
                    eType = type;
                    this.gameObject.GetCachedComponent<BloodstainManager>().IsPoison = true;
                    break;
            }
        }
    }

    void Start()
    {

        LeftElbow = this.gameObject.FindChild("Bip001 L Forearm");
        RightElbow = this.gameObject.FindChild("Bip001 R Forearm");
        LeftUpperArm = this.gameObject.FindChild("Bip001 L UpperArm");
        RightUpperArm = this.gameObject.FindChild("Bip001 R Forearm");
        Spine1 = this.gameObject.FindChild("Bip001 Spine1");
        Head = this.gameObject.FindChild("Bip001 Head");
        Dummy_hand_left = this.gameObject.FindChild("Dummy_hand_left");
        Dummy_hand_right = this.gameObject.FindChild("Dummy_hand_right");
        // MM and DNMA must be assigned before selectType and the offset roll, which both read
        // them.
        MM = this.gameObject.GetCachedComponent<EnemyManager>();
        DNMA = this.gameObject.GetCachedComponent<DynamicNavMeshAgent>();
        // insideUnitCircle is mapped onto the XZ plane; with stopping_distance 2 the offset lands
        // anywhere within 2 units of the target horizontally.
        var stoodRandomPoint = UnityEngine.Random.insideUnitCircle *MM.EnemyRes.stopping_distance;
        randomOffset = new Vector3(stoodRandomPoint.x, 0, stoodRandomPoint.y);
        selectType();
        // Throw enemies aim straight at the target with no offset.
        if (eType == "Throw")
        {
            randomOffset = Vector3.zero;
        }
        IsWander = MM.IsWander;
        target = AIContext.Instance.Hero.transform;
        Run(AI());
        // Scales the detection radius by the rage stat: 10 × 1.5 gives 15 units.
        AlertRange *= MM.EnemyInfo.rage;
        // Each hit reported by BattleAgent marks this enemy as attacked, ends wandering and
        // records whether the hit came from a gun, which selectGunEffect uses for knockback.
        if (this.gameObject.GetCachedComponent<BattleAgent>())
        {
            this.gameObject.GetCachedComponent<BattleAgent>().BattleAgentBaseDataSubject.Subscribe(e=>
            {
                attacked = true;
                IsWander = false;
                isGun = e.isGun;
            });
        }
    }

    /// <summary>
    /// Top-level sequence: idle until AIContext reports the game has begun, wander once until
    /// alerted, then cycle the combat steps until HP reaches zero, and finish with Death.
    /// </summary>
    private IEnumerator AI()
    {
        while (!AIContext.Instance.BeginGame)
        {
            yield return null;
        }
        yield return Run(Wander());//Wander
        while (!IsDead())
        {
            yield return Run(Attacked());
            yield return Run(EmitMeleeSkill());//EmitMeleeSkill
            yield return Run(FindTarget());
            yield return Run(Walk());
        }
        yield return Run(Death());
    }
    
    /// <summary>
    /// Catches deaths that happen between AI steps; Death's dying guard makes repeated calls
    /// harmless.
    /// </summary>
    void Update()
    {
        if (IsDead())
        {
            Run(Death());
            return;
        }
    }
    
    /// <summary>
    /// Chooses the closest of hero, protected item and bear, then sets a navigation destination
    /// near it.
    /// </summary>
    private IEnumerator FindTarget()
    {
        if (AIContext.Instance.Bear && AIContext.Instance.ProtectedItem)
        {
            var heroDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.Hero.transform.position);
            var itemDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.ProtectedItem.transform.position);
            var bearDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.Bear.transform.position);
            // The comparisons are strict, so when two distances tie none of the branches runs and
            // target keeps its previous value.
            if (heroDistance < itemDistance && heroDistance < bearDistance)
            {
                target = AIContext.Instance.Hero.transform;
            }
            else if (itemDistance < heroDistance && itemDistance < bearDistance)
            {
                target = AIContext.Instance.ProtectedItem.transform;
            }
            else if (bearDistance < heroDistance && bearDistance < itemDistance)
            {
                target = AIContext.Instance.Bear.transform;
            }
        }
        else if (AIContext.Instance.Bear)
        {
            var heroDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.Hero.transform.position);
            var bearDistance = Vector3.Distance(MM.transform.position, AIContext.Instance.Bear.transform.position);
            // On an exact tie the bear is chosen.
            if (heroDistance < bearDistance)
            {
                target = AIContext.Instance.Hero.transform;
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
            target = AIContext.Instance.Hero.transform;
        }
        // Rerolls the random offset once per frame until target plus offset lies inside the
        // navigation area, so this step can last several frames.
        if (eType != "Throw")
        {
            while (DNMA.PointIsOut(target.position + randomOffset))
            {
                var stoodRandomPoint = UnityEngine.Random.insideUnitCircle*MM.EnemyRes.stopping_distance;
                randomOffset = new Vector3(stoodRandomPoint.x, 0, stoodRandomPoint.y);
                if (eType == "Throw")
                {
                    randomOffset = Vector3.zero;
                }
                yield return null;
            }
        }
     
        if (target)
        {
            DNMA.SetDestination(target.position + randomOffset);
        }
        yield return 0;
    }

    /// <summary>
    /// Runs every cycle. IsWander is cleared first, and the rest runs only when a hit arrived since
    /// the last check.
    /// </summary>
    private IEnumerator Attacked()
    {
        IsWander = false;
        if (!attacked)
            yield break;
        // The flag is consumed here, so one hit gives one reaction.
        attacked = false;
        DNMA.Stop();
        MM.SetState(EnemyState.Stand);
        // Alerts every enemy within 5 units so they stop wandering too.
        var es =AIContext.Instance.GetClosedEnemiesByDistnace(this.gameObject,5.0f);
        for (int i = 0; i < es.Count; i++)
        {
            var e = es[i];
            var ai = e.GetCachedComponent<AIForEnemy2>();
            if (ai)
            {
                ai.IsWander = false;
            }
        }
        SoundManager.Instance.PlayRandomZombieList();
        // Gun hits push the enemy back in 90% of cases.
        if (isGun && UnityEngine.Random.value <0.9f)
        {
            yield return Run(selectGunEffect());
        }
    }

    /// <summary>
    /// Looks up the equipped gun's item row and then its weapon row. First() throws if either
    /// lookup finds no match.
    /// </summary>
    private IEnumerator selectGunEffect()
    {
        var itemInfo = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == GameContextModel.Instance.current_gun).First();
        var wim = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == itemInfo.Weapon_ID).First();
        // Applies the push for 5 frames: with back_off 0.2 the enemy moves 1.0 unit along
        // AttackedForward in total.
        for (int i = 0; i < 5; i++)
        {
            MM.SetState(EnemyState.Attacked);
            transform.position += GetComponent<BattleAgent>().AttackedForward * wim.back_off;
            yield return null;
        }
    }

    /// <summary>
    /// Picks the Walk or Run state for movement; FindTarget has already set the destination.
    /// </summary>
    private IEnumerator Walk()
    {
        if (!isCrazy &&IsAccelerating())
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
        
        // When crowding another moving enemy or when the agent reports IsOut, the enemy stands
        // still and waits five frames more before the next cycle.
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

    /// <summary>
    /// Waits roughly time seconds of frame time and stops early if the enemy dies.
    /// </summary>
    private IEnumerator delay(float time)
    {
        while (time > 0)
        {
            time -= Time.deltaTime;
            if (IsDead())
                yield break;
            yield return null;
        }
    }

    /// <summary>
    /// Plays the death sound, stops movement, turns off the collider and hands any axe or shield
    /// back to the spawner. It forces HP to zero and resets the colour, then waits one frame before
    /// reporting the death to AIContext.
    /// </summary>
    private IEnumerator Death()
    {
        if (dying)
            yield break;
        dying = true;
        SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_zombiedie);
        MM.SetState(EnemyState.Dead);
        DNMA.Stop();
        MM.TPose.Hide();
        this.gameObject.collider.enabled = false;
        if (axe)
        {
            _Spawner.Recovery(axe);
        }
        if (shield)
        {
            _Spawner.Recovery(shield);
        }
        // HP is set to zero even when death was triggered another way, so IsDead stays true
        // afterwards.
        this.gameObject.GetCachedComponent<BattleAgent>().BaseData.Hp = 0;
        this.gameObject.GetCachedComponent<ChangeColor>().SetMainColor(Color.white);
        yield return null;
        AIContext.Instance.EnemyDead(this.gameObject);
        yield return null;
    }
    
    /// <summary>
    /// Repeats attacks as long as the enemy is alive, the target is within stopping_distance and no
    /// new hit is pending. Any of those failing ends the step so the cycle can react.
    /// </summary>
    private IEnumerator EmitMeleeSkill()
    {
        while (true)
        {
            if (IsDead())
                break;

            if (!IsAttacking())
                break;

            if (attacked)
                break;

            AnimationClip attack;
            
            DNMA.Stop();
            // Pitch is zeroed in both angles so the enemy only turns around the vertical axis to
            // face the target.
            var oldEulerAngle = gameObject.transform.eulerAngles;
            oldEulerAngle.x = 0;
            if (target)
            {
                gameObject.transform.LookAt(target);
            }
            var newEulerAngle = gameObject.transform.eulerAngles;
            newEulerAngle.x = 0;
            gameObject.transform.eulerAngles = oldEulerAngle;
            var lerp = 0f;
            while (lerp > 1f)
            {
                lerp += 0.01f;
                gameObject.transform.eulerAngles = Vector3.Slerp(oldEulerAngle, newEulerAngle, lerp);
                yield return null;
            }
            gameObject.transform.eulerAngles = newEulerAngle;

            if (isBombState)
            {
                GetComponent<BattleAgent>().AddSkill(new Skill(MM.EnemyInfo.Skill_ID1, SkillCastorType.Enemy));
                yield return Run(delay(0.5f));
                // Bomb enemies die by their own attack: the skill fires, then after 0.5 s HP is
                // set to zero.
                GetComponent<BattleAgent>().BaseData.Hp = 0;
            } else
            {
                attack = MM.MAM.SelectAttackAnim();
                MM.SetState(EnemyState.Attack);
                var animation = MM.MAM.AnimationComponent;
                // The skill is applied only when the attack animation is halfway through, or
                // earlier if it stops playing, so the hit lands mid-swing.
                while (animation.IsPlaying(attack.name) && animation[attack.name].time/ animation[attack.name].length < 0.5f)
                {
                    yield return null;
                }
                GetComponent<BattleAgent>().AddSkill(new Skill(MM.EnemyInfo.Skill_ID1, SkillCastorType.Enemy));
                if (eType == "Axe")
                {
                    SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_axe);
                }
                MM.SetState(EnemyState.Stand);
            }
            // The cooldown drops by 0.02 each frame, so it is counted in frames: atk_duration 1.0
            // lasts 50 frames.
            var time = MM.EnemyInfo.atk_duration;
            while (time > 0)
            {
                time -= 0.02f;
                if (IsDead())
                    yield break;
                yield return null;
            }
        }
    }
    
    /// <summary>
    /// Idle behaviour before combat. It ends as soon as IsWander is cleared, by a hit, by a
    /// neighbour or by the target coming within AlertRange.
    /// </summary>
    private IEnumerator Wander()
    {
        float wanderLimit =5;
        float tooCloseLimit = 2;
        Vector3 targetPosition = Vector3.zero;
        while (true)
        {
            if (IsDead())
            {
                yield break;
            }
            if (!IsWander)
            {
                yield break;
            }
            
            // Chooses the protected item only when it is strictly closer than the hero; otherwise
            // it chooses the hero.
            if (AIContext.Instance.ProtectedItem && Vector3.Distance(MM.transform.position, AIContext.Instance.Hero.transform.position) > Vector3.Distance(MM.transform.position, AIContext.Instance.ProtectedItem.transform.position))
            {
                target = AIContext.Instance.ProtectedItem.transform;
            }
            else
            {
                target = AIContext.Instance.Hero.transform;
            }

            var fromTarget = base.transform.position -target.position;
            // Noticing the target ends wandering for this enemy and for all enemies within 5
            // units.
            if (fromTarget.magnitude < AlertRange)
            {
                IsWander = false;
                var es = AIContext.Instance.GetClosedEnemiesByDistnace(gameObject, 5.0f);
                for (int i = 0; i < es.Count; i++)
                {
                    var e = es[i];
                    var ai = e.GetCachedComponent<AIForEnemy2>();
                    if (ai)
                    {
                        ai.IsWander = false;
                    }
                }
                yield break;
            }
            // Two frame-time countdowns: the roam point is renewed every 5 s, and the crowding
            // pause can trigger at most every 2 s.
            wanderLimit -= Time.deltaTime;
            tooCloseLimit -= Time.deltaTime;
            if (wanderLimit < 0)
            {
                wanderLimit = 5;
                // The integer overload of Random.Range leaves out the maximum, so each offset is
                // an integer from -3 to 2 around the spawn point.
                targetPosition = new Vector3(UnityEngine.Random.Range(-3, 3), 0, UnityEngine.Random.Range(-3, 3)) + MM.SpawnerPoint.transform.position;
                DNMA.SetDestination(targetPosition);
            }
            // The enemy stands once it is within 0.1 units of the roam point, or when the agent
            // reports IsOut.
            if ((base.transform.position - targetPosition).magnitude <= 0.1f  || DNMA.IsOut)
            {
                MM.SetState(EnemyState.Stand);
                DNMA.Stop();
            }
            else if (IsTooClose() && tooCloseLimit < 0 )
            {
                tooCloseLimit = 2;
                MM.SetState(EnemyState.Stand);
                DNMA.Stop();
            }
            else
            {
                MM.SetState(EnemyState.Walk);
                DNMA.SetDestination(targetPosition);
            }
            yield return null;
        }
    }
    /// <summary>
    /// HP at or below zero counts as dead.
    /// </summary>
    private bool IsDead()
    {
        return this.gameObject.GetCachedComponent<BattleAgent>().BaseData.Hp <= 0;
    }

    /// <summary>
    /// True when the target is within stopping_distance. A missing object or target, or any
    /// exception, gives false.
    /// </summary>
    private bool IsAttacking()
    {
        try
        {
            if (!this.gameObject || !this.transform)
            {
                return false;
            }
            if (!target)
            {
                return false;
            }
            var pos = this.transform.position;
            var targetPos = target.position;

            var distance = Vector3.Distance(pos, targetPos);
            return distance < MM.EnemyRes.stopping_distance;
        }
        catch (Exception e)
        {
            _.Log(e);
            return false;
        }
     
    }

    /// <summary>
    /// Within 8 units of the target, Walk switches the enemy to running.
    /// </summary>
    private bool IsAccelerating()
    {
        if (this.gameObject && target)
        {
            var pos = this.transform.position;
            var targetPos = target.position;
            
            var distance = Vector3.Distance(pos, targetPos);
            return distance <8.0f;
        }
        return false;
    }

    private bool IsAttacked()
    {
        return attacked;
    }

    /// <summary>
    /// Counts as crowded only when the nearest other enemy is under 0.1 units away and both are
    /// walking or both are running.
    /// </summary>
    private bool IsTooClose()
    {
        var closedEnemy = AIContext.Instance.GetClosedEnemy(this.gameObject);
        if (closedEnemy)
        {
            var toClosedEnemy = closedEnemy.transform.position - base.transform.position;
            if ((MM.State == EnemyState.Walk && closedEnemy.GetCachedComponent<EnemyManager>().State == EnemyState.Walk) 
                || (MM.State == EnemyState.Run && closedEnemy.GetCachedComponent<EnemyManager>().State == EnemyState.Run))
            {
                if (toClosedEnemy.magnitude < 0.1f)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
