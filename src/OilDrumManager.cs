/*
 * Polls its BattleAgent every frame. When hp falls below zero, it emits the bang skill, counts the
 * explosion and checks achievements, then waits two seconds and returns the object to the spawner.
 */
using System.Collections.Generic;
using UnityEngine;

public class OilDrumManager : MonoBehaviour {
    BattleAgent BA;

    System.Collections.IEnumerator Start() {
        BA = this.gameObject.GetCachedComponent<BattleAgent>();

        while (BA) {
            // The comparison is strict, so hp of exactly zero does not trigger the explosion.
            if (BA.BaseData.Hp < 0f) {
                var skill = new Skill("skill_bang", SkillCastorType.Item);
                skill.Emit(BA);
                GameContextModel.Instance.st_oildrum_explode += 1;
                GameContextModel.Instance.CheckAchievement();
                yield return new WaitForSeconds(2f);
                _Spawner.Recovery(this.gameObject);
            }

            yield return null;
        }
    }
}
