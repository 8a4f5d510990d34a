/*
 * Animates a ground stain through three timed phases: it grows from zero to Size, stays for
 * KeepTime, waits DestroyTime and then goes back to the spawner. Start randomises the size, alpha
 * and durations. A poison stain also casts skill_poison and uses PosionKeepTime as its stay time.
 */
using UnityEngine;

public class BloodstainEffect : MonoBehaviour
{

    float randomValue;

    public float Size = 1f;

    public float Angle;

    public float Alpha = 1f;

    public float DestroyTime = 1f;

    public float GenTime = 2f;

    public float KeepTime=1;

    public bool IsPoison;

    public float PosionKeepTime = 1;

    MeshRenderer mr;

	// Use this for initialization
	void Start () {
        // One random value scales DestroyTime, Angle, KeepTime and PosionKeepTime together, so a
        // stain with a short life also has a small rotation.
        randomValue = UnityEngine.Random.value;
        Size *= UnityEngine.Random.Range(0.8f, 2);
        Alpha *= UnityEngine.Random.Range(0.9f, 1);
        DestroyTime *= randomValue;
        Angle *= randomValue;
        KeepTime *= randomValue;
        PosionKeepTime *= randomValue;
        mr = gameObject.GetComponentInChildren<MeshRenderer>();
        transform.Rotate(0, Angle, 0);
        if (IsPoison)
        {
            gameObject.GetCachedComponent<BattleAgent>().AddSkill(new Skill("skill_poison", SkillCastorType.Item));
            KeepTime = PosionKeepTime;
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (GenTime >= 0){
	        GenTime -= Time.deltaTime;
	        // Lerp clamps its factor, so with GenTime 2 the scale stays zero for the first second
	        // and then grows; at GenTime 0.5 it is half of Size.
	        transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * Size, 1-GenTime);
	    }else{
	        GenTime = 0;
	        if (KeepTime > 0){
	            KeepTime -= Time.deltaTime;
	        }else{
	            KeepTime = 0;
	            if (DestroyTime > 0)
	            {
	                DestroyTime -= Time.deltaTime;
	            }
	            else
	            {
	                DestroyTime = 0;
	                _Spawner.Recovery(gameObject);
	            }
	        }
	    }
	}
}
