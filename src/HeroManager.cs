/*
 * Looks up the hero's CharInfoModel by CharInfoID and uses it in Awake to configure the hero: it
 * parses walking speeds and sets BattleAgent health from the level table. When a HeroAnimation is
 * linked, it also spawns the model under this object, loads clips and bones, builds four
 * MoveAnimations and registers every clip on the model's Animation. It then spawns HUD text that
 * follows the head anchor. Update copies health into GameContextModel, and OnDead flags the death
 * and dispatches an action.
 */
using UnityEngine;
using System;
using System.Linq;

public class HeroManager:MonoBehaviour {
	
	public bool UseDefaultSkill = true;

	public BattleAgent BA;
	public HeroAnimation HA;

	public string CharInfoID;
	public CharInfoModel CharInfo;

	public GameObject WeaponGo;

	void Awake(){
		// FirstOrDefault gives null when no row matches CharInfoID; all hero setup is then
		// skipped, but the HUD text below is still created.
		CharInfo = StaticDataManager.Instance.CharInfo.Data.Where (e => e.ID == CharInfoID).FirstOrDefault ();

		if (CharInfo != null) {
			// Values are scaled by 1 + skill_quick_move, so "3,2" with 0.2 gives [3.6, 2.4]; an
			// empty or non-numeric entry throws.
			speeds =  CharInfo.speed.Split(',').Select(e=>float.Parse(e)).Select(e=>e *(1+GameContextModel.Instance.skill_quick_move)).ToArray ();

			speedrates =  CharInfo.speed_rate.Split(',').Select(e=>float.Parse(e)).ToArray ();

			if(BA){
				int level = GameContextModel.Instance.player_level;
				// First throws if the level table has no row for the player's level.
				LevelupModel levelModel = StaticDataManager.Instance.Levelup.Data.Where( e => e.level == level).First();
				// The value is scaled and then truncated: hp 200 with skill_hp_limit 0.5 gives
				// 300. Setting both Hp and HpLimit starts the hero at full health.
				int hp = (int)(levelModel.hp * (1 + GameContextModel.Instance.skill_hp_limit));
				BA.BaseData.Hp = BA.BaseData.HpLimit = hp;
				BA.BaseData.dmg = 0;
				BA.BaseData.dmg_range = 1;
			}

			if(HA){
				GameObject modelPrefab = Resources.Load (CharInfo.model_path, typeof(GameObject)) as GameObject;
				GameObject modelGo = _Spawner.Spawn(modelPrefab,Vector3.zero,Quaternion.identity);
				modelGo.name = modelPrefab.name;
				modelGo.transform.parent = this.gameObject.transform;
				modelGo.transform.localPosition = new Vector3 (0, 0, 0);
				modelGo.transform.localRotation = Quaternion.identity;
				// Bones are searched by name after the model is parented, so the lookup reaches
				// into the spawned model.
				HA.rootBone = this.gameObject.FindChild(CharInfo.root_bone).transform;
				HA.upperBodyBone = this.gameObject.FindChild(CharInfo.upper_body_bone).transform;
				HA.maxIdleSpeed = CharInfo.max_idle_speed;
				HA.minWalkSpeed = CharInfo.min_walk_speed;
				HA.idle = Resources.Load (CharInfo.idle_anim) as AnimationClip;
				HA.Handgun = Resources.Load (CharInfo.handgun_anim) as AnimationClip;
				HA.SubmachineGun = Resources.Load (CharInfo.submachinegun_anim) as AnimationClip;
				HA.GatlingGears = Resources.Load (CharInfo.gatlinggears_anim) as AnimationClip;
				HA.dead = Resources.Load (CharInfo.dead_anim) as AnimationClip;
				HA.reload = Resources.Load("Anim/Hero/shootingreload_01") as AnimationClip;

				// The order forward, backward, left, right matters: HeroAnimation applies
				// speedrates by this index and uses entries 0 and 1 for walking speed.
				HA.moveAnimations = new MoveAnimation[4]{
					new MoveAnimation{
						clip = Resources.Load (CharInfo.run_forward_anim) as AnimationClip,
						velocity = CharInfo.run_forward_v,
					} ,
					new MoveAnimation{
						clip = Resources.Load (CharInfo.run_backward_anim) as AnimationClip,
						velocity = CharInfo.run_backward_v,
					} ,
					new MoveAnimation{
						clip = Resources.Load (CharInfo.run_left_anim) as AnimationClip,
						velocity = CharInfo.run_left_v,
					} ,
					new MoveAnimation{
						clip = Resources.Load (CharInfo.run_right_anim) as AnimationClip,
						velocity = CharInfo.run_right_v,
					} 
				};

				HA.animationComponent = this.gameObject.GetComponentInChildren<Animation>();

				// HeroAnimation looks up states by clip name, so each clip is registered under its
				// own name; the arm clip is added by HeroAnimation.Awake itself.
				HA.animationComponent.AddClip(HA.idle,HA.idle.name);
				HA.animationComponent.AddClip(HA.dead,HA.dead.name);
				HA.animationComponent.AddClip(HA.Handgun,HA.Handgun.name);
				HA.animationComponent.AddClip(HA.SubmachineGun,HA.SubmachineGun.name);
				HA.animationComponent.AddClip(HA.GatlingGears,HA.GatlingGears.name);
				HA.animationComponent.AddClip(HA.reload,HA.reload.name);
				
				HA.animationComponent.AddClip(HA.moveAnimations[0].clip,HA.moveAnimations[0].clip.name);
				HA.animationComponent.AddClip(HA.moveAnimations[1].clip,HA.moveAnimations[1].clip.name);
				HA.animationComponent.AddClip(HA.moveAnimations[2].clip,HA.moveAnimations[2].clip.name);
				HA.animationComponent.AddClip(HA.moveAnimations[3].clip,HA.moveAnimations[3].clip.name);
				
				gameObject.GetCachedComponent<HeroAnimation>().speeds = speeds;
				gameObject.GetCachedComponent<HeroAnimation>().speedrates = speedrates;
			}
		}
		
		// Requires a UIRoot/HUD object and a _Health component with a HeadAncher on this hero.
		GameObject hudTextGo = _Spawner.Spawn("UIPart/HUDText",Vector3.zero,Quaternion.identity);
		hudTextGo.transform.parent = GameObject.Find ("UIRoot/HUD").transform;
		hudTextGo.transform.localScale = Vector3.one;
		hudTextGo.GetCachedComponent<UIFollowTarget> ().gameCamera = Camera.main;
		hudTextGo.GetCachedComponent<UIFollowTarget> ().uiCamera = UICamera.mainCamera;
		hudTextGo.GetCachedComponent<UIFollowTarget> ().target = this.gameObject.GetCachedComponent<_Health> ().HeadAncher.transform;
		this.gameObject.GetCachedComponent<_Health> ().HUDText = hudTextGo;
		this.gameObject.GetCachedComponent<_Health> ().isShowPlus = true;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void OnDead(){
		AIContext.Instance.HeroDead = true;

		UFAction act = new UFAction ("Action_HeroDead");
		act.PriorityHigh().Dispatch ();
	}

	// Update is called once per frame
	void Update () {
		if (BA) {
			GameContextModel.Instance.og_hero_hp = BA.BaseData.Hp;
			// Multiplying by 1f forces float division, so 50 of 200 gives 0.25.
			GameContextModel.Instance.og_hp_left = BA.BaseData.Hp*1f/BA.BaseData.HpLimit;
		}
	}

	public float[] speeds;

	public float[] speedrates;
}
