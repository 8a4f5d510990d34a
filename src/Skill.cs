/*
 * Holds the static data for one skill and turns it into a live effect. The constructors look up
 * the SkillModel, and optionally the WeaponInfoModel, by trimmed ID. Emit passes a skill that has
 * a model to _Emit, which picks a behaviour from the logic string. Each branch either installs an
 * Impact directly, reuses a pooled GameObject, asks a singleton to create itself, or builds a new
 * GameObject and calls the component's Init. A static pool of hidden GameObjects, keyed by string,
 * backs the reuse; Recovery fills it and Get drains it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Skill
{
    public SkillModel skillModel = null;    
    public WeaponInfoModel weaponModel = null;    
    public SkillCastorType skillCastorType;

    public Skill(string SkillID, SkillCastorType skillCastorType)
    {
        this.skillCastorType = skillCastorType;
        // Both IDs are trimmed before comparing, so stray spaces in the data still match. With no
        // match, skillModel stays null, which Emit checks.
        skillModel = StaticDataManager.Instance.Skill.Data.Where(e => e.ID.Trim() == SkillID.Trim()).FirstOrDefault();
    }
    public Skill(string SkillID, string WeaponID, SkillCastorType skillCastorType)
    {
        this.skillCastorType = skillCastorType;
        skillModel = StaticDataManager.Instance.Skill.Data.Where(e => e.ID.Trim() == SkillID.Trim()).FirstOrDefault();
        // weaponModel is looked up the same way and is also null when no weapon record matches.
        weaponModel = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID.Trim() == WeaponID.Trim()).FirstOrDefault();
    }

    #region 静态方法
    /// <summary>
    /// Pools hidden GameObjects per key. _Emit uses the keys Bullet2, Bullet3, CommonAttack,
    /// Gatlinggears and Shotgun, so Recovery must be called with the same strings for reuse to
    /// happen.
    /// </summary>
    static Dictionary<string, Queue<GameObject>> cache = new Dictionary<string, Queue<GameObject>>();
    /// <summary>
    /// Precondition: skill.skillModel must be non-null, which Emit ensures. The result is the
    /// skill's GameObject, null for PassiveAddHp, or an empty new GameObject when logic matches no
    /// branch.
    /// </summary>
    public static GameObject _Emit(Skill skill, BattleAgent castorBattleAgent)
    {
        #region PassiveAddHp
        if (skill.skillModel.logic == "PassiveAddHp")
        {
            Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
            // The passive heal acts on the caster at once and passes the caster's BaseData itself,
            // rather than a Clone as the other skills do.
            impact.Install(castorBattleAgent, castorBattleAgent.BaseData);
            return null;
        }
        #endregion
        #region Bullet2
        else if (skill.skillModel.logic == "Bullet2")
        {
            // A pooled object already carries the Bullet2 component from its first creation, so
            // only Init is called again; a fresh object gets the component added first.
            GameObject go = Get("Bullet2");
            if (!go)
            {
                go = new GameObject();
                go.name = "Skill_Bullet2";
                Bullet2 bullet2 = go.AddComponent<Bullet2>();
                bullet2.Init(skill, castorBattleAgent);
            }
            else
            {
                go.GetCachedComponent<Bullet2>().Init(skill, castorBattleAgent);
            }

            return go;
        }
        #endregion
        #region Bullet3
        else if (skill.skillModel.logic == "Bullet3")
        {
            GameObject go = Get("Bullet3");
            if (!go)
            {
                go = new GameObject();
                go.name = "Skill_Bullet3";
                Bullet3 bullet3 = go.AddComponent<Bullet3>();
                bullet3.Init(skill, castorBattleAgent);
            }
            else
            {
                go.GetCachedComponent<Bullet3>().Init(skill, castorBattleAgent);
            }

            return go;
        }
        #endregion
        #region Bullet4
        else if (skill.skillModel.logic == "Bullet4")
        {
            // Bullet4 and FireGun are reached through a static Instance after Create, so the
            // returned object is that shared instance.
            Bullet4.Create(skill, castorBattleAgent);
            return Bullet4.Instance.gameObject;
        }
        #endregion
        #region AutoMachineGunTower
        else if (skill.skillModel.logic == "AutoMachineGunTower")
        {
            // This branch and the Poison, Mine, AddHp, Bang, Bomb, Throw, FireTrap and Bear
            // branches never pool: each cast builds a new object. Init runs right after
            // AddComponent, before the component's Start.
            GameObject go = new GameObject();
            go.name = "Skill_AutoMachineGunTower";
            AutoMachineGunTower tower = go.AddComponent<AutoMachineGunTower>();
            tower.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion
        #region FireGun
        else if (skill.skillModel.logic == "FireGun")
        {
            FireGun.Create(skill, castorBattleAgent);
            return FireGun.Instance.gameObject;
        }
        #endregion
        #region CommonAttack
        else if (skill.skillModel.logic == "CommonAttack")
        {
            GameObject go = Get("CommonAttack");
            if (!go)
            {
                go = new GameObject();
                go.name = "Skill_CommonAttack";
                CommonAttack ca = go.AddComponent<CommonAttack>();
                ca.Init(skill, castorBattleAgent);
            }
            else
            {
                go.GetCachedComponent<CommonAttack>().Init(skill, castorBattleAgent);
            }
            return go;
        }
        #endregion
        #region Gatlinggears
        else if (skill.skillModel.logic == "Gatlinggears")
        {
            GameObject go = Get("Gatlinggears");
            if (!go)
            {
                go = new GameObject();
                go.name = "Skill_Gatlinggears";
                Gatlinggears gatling = go.AddComponent<Gatlinggears>();
                gatling.Init(skill, castorBattleAgent);
            }
            else
            {
                go.GetCachedComponent<Gatlinggears>().Init(skill, castorBattleAgent);
            }
            return go;
        }
        #endregion
        #region Shotgun
        else if (skill.skillModel.logic == "Shotgun")
        {
            GameObject go = Get("Shotgun");
            if (!go)
            {
                go = new GameObject();
                go.name = "Skill_Shotgun";
                Shotgun shotgun = go.AddComponent<Shotgun>();
                shotgun.Init(skill, castorBattleAgent);
            }
            else
            {
                go.GetCachedComponent<Shotgun>().Init(skill, castorBattleAgent);
            }
            return go;
        }
        #endregion
        #region Poison
        else if (skill.skillModel.logic == "Poison")
        {
            GameObject go = new GameObject();
            go.name = "Skill_Poison";
            Poison poison = go.AddComponent<Poison>();
            poison.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion
        #region Mine
        else if (skill.skillModel.logic == "Mine")
        {
            GameObject go = new GameObject();
            go.name = "Skill_Mine";
            Mine Mine = go.AddComponent<Mine>();
            Mine.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion
        #region AddHp
        else if (skill.skillModel.logic == "AddHp")
        {
            GameObject go = new GameObject();
            go.name = "Skill_AddHp";
            AddHp AddHp = go.AddComponent<AddHp>();
            AddHp.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion
        #region Bang
        else if (skill.skillModel.logic == "Bang")
        {
            GameObject go = new GameObject();
            go.name = "Skill_Bang";
            Bang Bang = go.AddComponent<Bang>();
            Bang.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion
        #region Bomb
        else if (skill.skillModel.logic == "Bomb")
        {
            GameObject go = new GameObject();
            go.name = "Skill_Bomb";
            Bomb Bomb = go.AddComponent<Bomb>();
            Bomb.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion
        #region Throw
        else if (skill.skillModel.logic == "Throw")
        {
            GameObject go = new GameObject();
            go.name = "Skill_Throw";
            Throw thrower = go.AddComponent<Throw>();
            thrower.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion
        #region FireTrap
        else if (skill.skillModel.logic == "FireTrap")
        {
            _.Log(1111);
            GameObject go = new GameObject();
            go.name = "Skill_FireTrap";
            FireTrap FireTrap = go.AddComponent<FireTrap>();
            FireTrap.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion
        #region Bear
        else if(skill.skillModel.logic == "Bear")
        {
            GameObject go = new GameObject();
            go.name = "Skill_Bear";
            Bear Bear = go.AddComponent<Bear>();
            Bear.Init(skill, castorBattleAgent);
            return go;
        }
        #endregion

        // An unknown logic value still yields an empty GameObject rather than null.
        return new GameObject();
    }
    public void Emit(BattleAgent castorBattleAgent)
    {
        if (this.skillModel != null)
        {
            // The returned GameObject is discarded here.
            Skill._Emit(this, castorBattleAgent);
        }
    }

    public static void ClearCache()
    {
        // This only drops the pool's references; the queued objects are not destroyed here and
        // stay hidden.
        cache.Clear();
    }
    public static void Recovery(string key, GameObject go)
    {
        if (!cache.ContainsKey(key))
        {
            cache[key] = new Queue<GameObject>();
        }
        // The object is hidden before queuing, and Get shows it again. The first use of a key
        // creates its queue.
        go.Hide();
        cache[key].Enqueue(go);
    }
    public static GameObject Get(string key)
    {
        if (cache.ContainsKey(key) && cache[key].Count > 0)
        {
            // Objects come back in the order they were recovered. A null result means the pool for
            // this key is empty or was never created.
            GameObject go = cache[key].Dequeue();
            go.Show();
            return go;
        }
        return null;
    }
    #endregion
}
