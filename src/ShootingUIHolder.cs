/*
 * Runs the in-battle shooting HUD and ties it to the hero's weapons. Init finds the widgets,
 * preloads models for the hero's two guns (plus effect objects in the Tutorial run level), wires
 * buttons to dispatch UFActions, and registers OnUpdate as a ShootingStore change listener.
 * OnUpdate binds the store state into the [Binding] fields, mounts the current gun on the hero,
 * and refreshes HP, timer, ammo, objective and support-cooldown widgets. The gp-keyed dictionaries
 * are filled by loadgp and indexed by gunID elsewhere, so a gun must be loaded before any lookup
 * on it. Fire rate is limited locally through lastFireTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ShootingUIHolder : UFUIHolder<ShootingUIHolder> {
	/// <summary>
	/// Bound from store state and written unchanged into txtcollectcount and txtcount01 on each
	/// update.
	/// </summary>
	[Binding]
	string collectionStr = "0/0";
	[Binding]
	string bulletStr = "0/0";

	/// <summary>
	/// Widget references assigned by name in Init. OnUpdate uses many of them without null checks,
	/// so Init must run before the first store change reaches OnUpdate.
	/// </summary>
	GameObject shooting;
	GameObject back;
	GameObject remainingTime;
	GameObject boxCount;
	GameObject gun;
	GameObject touch;
	GameObject point1;
	GameObject point2; 
	GameObject bullets;
	GameObject bulletsProgress;
	GameObject shootingBt;
	GameObject root;
	GameObject support01;
	GameObject support02;
	GameObject skillbt01;
	GameObject skillbt02;
	GameObject collect;
	GameObject txtobjective;
	GameObject p1blood01;
	GameObject p1blood03;
	GameObject txthp;
	GameObject txttime01;
	GameObject txtbagcount;
	GameObject txtcollectcount;
	GameObject txtxpcount;
	GameObject txtcount01;
	GameObject changebullets;
	GameObject reloadbullets;
	GameObject supporticon01;
	GameObject supporticon02;
	GameObject supportcountbg01;
	GameObject supportprogress01;
	GameObject supporttimebg01;
	GameObject txtsupportcount01;
	GameObject txtsupporttime01;
	GameObject supportcountbg02;
	GameObject supportprogress02;
	GameObject supporttimebg02;
	GameObject txtsupportcount02;
	GameObject txtsupporttime02;
	GameObject testprogressbg;
	GameObject testprogress;
	
	/// <summary>
	/// Current gun's item id, and the key into every gp dictionary below.
	/// </summary>
	[Binding]
	string gunID;
	/// <summary>
	/// Last gun mounted by setupWeapon, used to skip remounting the same gun.
	/// </summary>
	string prevGunID;
	[Binding]
	GunPose gunPose;
	[Binding]
	bool isShooting;
	[Binding]
	BattleAgent heroBattleAgent;
	[Binding]
	bool isChangeTime;
	[Binding]
	int bagCount;
	[Binding]
	Dictionary<string, int> currentGunBullets;
	[Binding]
	float bulletProgress;
	[Binding]
	bool isColdTime;
	/// <summary>
	/// Cooldown seconds remaining, used to fill the ten-step reload gauge.
	/// </summary>
	[Binding]
	float coldTimeleft;
	
	/// <summary>
	/// The ten bullet sprites under bullets, used as a gauge indexed 0 to 9 by OnUpdate.
	/// </summary>
	List<GameObject> bulletlist = new List<GameObject>();

	/// <summary>
	/// Maps keyed by gun item id. The four effect maps are filled only in the Tutorial run level,
	/// and their values are null when the weapon defines no such effect, hence the truthiness
	/// checks before use.
	/// </summary>
	Dictionary<string, GameObject> gpToWeaponGo = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> gpToPointGo = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> gpToGunFireGo = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> gpToSmokeGo = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> gpToFlashGo = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> gpToCoolingGo = new Dictionary<string, GameObject>();

	[Binding]
	bool isCollection;
	/// <summary>
	/// Holds item info for both guns and both supports. loadgp treats a key here as "gun already
	/// loaded".
	/// </summary>
	Dictionary<string, ItemInfoModel> gpToIIM = new Dictionary<string, ItemInfoModel>();
	
	[Binding]
	bool isFirstSinceStartGame;
	
	[Binding]
	int support1Count;
	[Binding]
	int support2Count;
	
	/// <summary>
	/// Starts negative so the first press passes the fire-rate check.
	/// </summary>
	float lastFireTime = -1f;

	[Binding]
	float support01Progress;
	[Binding]
	float support02Progress;
	[Binding]
	bool isSupport01ColdTime;
	[Binding]
	bool isSupport02ColdTime;
	[Binding]
	int support01ColdTimeLeft;
	[Binding]
	int support02ColdTimeLeft; 
	
	Dictionary<string, WeaponInfoModel> gpToWm = new Dictionary<string, WeaponInfoModel>();
	
	[Binding]
	int og_xp;
	[Binding]
	bool isUpdateOgXp;
	
	[Binding]
	bool isTestGunTime;
	[Binding]
	float testGunProgress;
	
	/// <summary>
	/// Color is a struct, so c is a copy and callers must assign the returned value back.
	/// </summary>
	Color changeAlpha(Color c, float a) {
		c.a = a;
		return c;
	}

	/// <summary>
	/// Mounts the given gun. It dims both slot markers to 20% white and highlights this gun's
	/// marker green. It parents the weapon model to the hero's Dummy002 bone, then moves AtkPoint2
	/// under the weapon's gun_01 so shots and effects come from the muzzle. The dictionary indexers
	/// throw if gunID was never loaded; OnUpdate checks gpToIIM first.
	/// </summary>
	void setupWeapon(string gunID, GunPose gunPose) {
		// Example: prevGunID "A", gunID "A", isFirstSinceStartGame false returns at once; the same
		// call with isFirstSinceStartGame true remounts.
		if (!string.IsNullOrEmpty(prevGunID) && gunID == prevGunID && !isFirstSinceStartGame)
			return;
		
		prevGunID = gunID;
		
		GameObject hero = AIContext.Instance.Hero;
		
		GameObject weapon = gpToWeaponGo[gunID];
		
		// Resetting to white first clears the green left by an earlier selection before the alpha
		// is lowered.
		point1.UISprite().color = Color.white;
		point2.UISprite().color = Color.white;
		
		point1.UISprite().color = changeAlpha(point1.UISprite().color, 0.2f);
		point2.UISprite().color = changeAlpha(point2.UISprite().color, 0.2f);
		
		gpToPointGo[gunID].UISprite().color = Color.green;
		
		weapon.transform.parent = hero.gameObject.FindChild("Dummy002").transform;
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localRotation = Quaternion.identity;
		
		hero.GetCachedComponent<HeroAnimation>().gunPose = gunPose;
		
		GameObject atkpoint2 = hero.gameObject.FindChild("AtkPoint2");
		
		// Effects parented to AtkPoint2 below follow it, so this reparenting must happen before
		// them.
		atkpoint2.transform.parent = weapon.FindChild("gun_01").transform;
		atkpoint2.transform.localPosition = Vector3.zero;
		atkpoint2.transform.localRotation = Quaternion.identity;
		if(gpToIIM.ContainsKey(gunID)) {
			// Effect maps are filled only in Tutorial (see loadgp), so indexing them outside this
			// branch would throw.
			if(AIContext.Instance.runLevel == RunLevel.Tutorial) {
				GameObject gunFire = gpToGunFireGo[gunID];
				if (gunFire) {
					gunFire.transform.parent = atkpoint2.transform;
					gunFire.transform.localPosition = Vector3.zero;
					gunFire.transform.localRotation = Quaternion.identity;
				}
				
				GameObject smoke = gpToSmokeGo[gunID];
				if (smoke) {
					smoke.transform.parent = atkpoint2.transform;
					smoke.transform.localPosition = Vector3.zero;
					smoke.transform.localRotation = Quaternion.identity;
				}
				
				GameObject flash = gpToFlashGo[gunID];
				if (flash) {
					flash.transform.parent = atkpoint2.transform;
					flash.transform.localPosition = Vector3.zero;
					flash.transform.localRotation = Quaternion.identity;
				}
				
				GameObject cooling = gpToCoolingGo[gunID];
				if (cooling) {
					cooling.transform.parent = atkpoint2.transform;
					cooling.transform.localPosition = Vector3.zero;
					cooling.transform.localRotation = Quaternion.identity;
				}
				
				// Hides every gun's fire effect and then shows only the selected one. The same is
				// done for smoke, flash and cooling.
				gpToGunFireGo.Values.ToList().ForEach(e => {
					if (e)
						e.Hide();
				});
				if(gunFire)
					gunFire.Show();
				
				gpToSmokeGo.Values.ToList().ForEach(e => {
					if (e)
						e.Hide();
				});
				if(smoke)
					smoke.Show();
				
				gpToFlashGo.Values.ToList().ForEach(e => {
					if (e)
						e.Hide();
				});
				if(flash)
					flash.Show();
				
				gpToCoolingGo.Values.ToList().ForEach(e => {
					if (e)
						e.Hide();
				});
				if(cooling)
					cooling.Show();
			
				// Light intensity and color come from the gun's item tag combined with the mission
				// sky.
				if (GunLightManager.Instance) {
					Light gunLight = GunLightManager.Instance.light;
					gunLight.intensity = ColorHelper.GetIntensityByGunTypeAndSky(gpToIIM[gunID].tag, AIContext.Instance.MissionInfo.sky);
					gunLight.color = ColorHelper.GetColorByGunTypeAndSky(gpToIIM[gunID].tag, AIContext.Instance.MissionInfo.sky);
				}
			}
			
			// Hides all weapon models, then shows the current one, so only one gun is visible on
			// the hero.
			gpToWeaponGo.Values.ToList().ForEach(e => {
				if (e)
					e.Hide();
			});
			
			if(weapon)
				weapon.Show();
		}
	}

	ItemInfoModel getItemInfoModel(string id) {
		// First throws InvalidOperationException when no record matches id.
		return StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == id).First();
	}
	
	WeaponInfoModel getWeaponModel(string id) {
		// Same as getItemInfoModel but on weapon records; throws when the id is absent.
		return (from e in StaticDataManager.Instance.Weapon.Data
		        where e.ID == id
		        select e).First();
	}

	/// <summary>
	/// Spawns a new model instance on every call. loadgp calls it once per gun after each Init
	/// clears the maps.
	/// </summary>
	GameObject getWeaponGo(string id) {
		WeaponInfoModel wim = getWeaponModel(id);
		return _Spawner.Spawn(wim.model, Vector3.zero, Quaternion.identity);
	}
	
	/// <summary>
	/// Returns null when the weapon has no flash prefab name, so the map entry is null rather than
	/// missing. The three getters below follow the same pattern.
	/// </summary>
	GameObject getFlashGo(string id) {
		WeaponInfoModel wim = getWeaponModel(id);
		if (string.IsNullOrEmpty(wim.flash)) {
			return null;
		}
		return _Spawner.Spawn(wim.flash, Vector3.zero, Quaternion.identity);
	}
	
	GameObject getGunFire(string id) {
		WeaponInfoModel wim = getWeaponModel(id);
		if (string.IsNullOrEmpty(wim.gun_fire)) {
			return null;
		}
		return _Spawner.Spawn(wim.gun_fire, Vector3.zero, Quaternion.identity);
	}
	
	GameObject getSmoke(string id) {
		WeaponInfoModel wim = getWeaponModel(id);
		if (string.IsNullOrEmpty(wim.smoke)) {
			return null;
		}
		return _Spawner.Spawn(wim.smoke, Vector3.zero, Quaternion.identity);
	}
	
	GameObject getCooling(string id) {
		WeaponInfoModel wim = getWeaponModel(id);
		if (string.IsNullOrEmpty(wim.gun_cooling)) {
			return null;
		}
		return _Spawner.Spawn(wim.gun_cooling, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Loads a gun once. It does nothing for a null or empty id or one already in gpToIIM. The item
	/// record is looked up by gun id, and the weapon record and prefabs by the item's Weapon_ID.
	/// </summary>
	void loadgp(string gunID) {
		if(!string.IsNullOrEmpty(gunID) && !gpToIIM.ContainsKey(gunID)) {
			gpToIIM[gunID] = getItemInfoModel(gunID);
			gpToWeaponGo[gunID] = getWeaponGo(gpToIIM[gunID].Weapon_ID);
			// Guns other than hero_gun1_ID are all shown on point2.
			if(gunID == GameContextModel.Instance.hero_gun1_ID) {
				gpToPointGo[gunID] = point1;
			} else {
				gpToPointGo[gunID] = point2;
			}
			gpToWm[gunID] = getWeaponModel(gpToIIM[gunID].Weapon_ID);
			if(AIContext.Instance.runLevel == RunLevel.Tutorial) {
				gpToGunFireGo[gunID] = getGunFire(gpToIIM[gunID].Weapon_ID);
				gpToSmokeGo[gunID] = getSmoke(gpToIIM[gunID].Weapon_ID);
				gpToFlashGo[gunID] = getFlashGo(gpToIIM[gunID].Weapon_ID);
				gpToCoolingGo[gunID] = getCooling(gpToIIM[gunID].Weapon_ID);
			}
		}
	}
	
	GameObject LaserScopeGo;
	bool shooted;
	/// <summary>
	/// Identifies the store listener so Init can remove the previous subscription before adding a
	/// new one.
	/// </summary>
	string token;

	public override void Init() {
		// Drops the listener from an earlier Init, so repeated Init calls keep a single OnUpdate
		// subscription.
		UFStore<ShootingStore>.Instance.RemoveChangeListener(token);
		
		GameObject uiroot = GameObject.Find("UIRoot");
		shooting = uiroot.FindChild("UI_shooting01");
		
		// root must be set here because every GetRoot() search below starts from it.
		root = shooting;
		
		back = shooting.FindChild("stop01");
		remainingTime = shooting.FindChild("txttime01");
		boxCount = shooting.FindChild("txtx6");
		gun = shooting.FindChild("gun");
		point1 = shooting.FindChild("point1");
		point2 = shooting.FindChild("point2");
		shootingBt = shooting.FindChild("move02");
		
		collect = GetRoot().FindChild("collect");
		txtobjective = GetRoot().FindChild("txtobjective");
		p1blood01 = GetRoot().FindChild("p1blood01");
		p1blood03 = GetRoot().FindChild("p1blood03");
		
		bullets = GetRoot().FindChild("bullets");
		
		touch = GetRoot().FindChild("touch");
		
		// Cleared first so repeated Init calls leave exactly ten entries, which OnUpdate's loop
		// relies on.
		bulletlist.Clear();
		bulletlist.Add(bullets.FindChild("bullet1"));
		bulletlist.Add(bullets.FindChild("bullet2"));
		bulletlist.Add(bullets.FindChild("bullet3"));
		bulletlist.Add(bullets.FindChild("bullet4"));
		bulletlist.Add(bullets.FindChild("bullet5"));
		bulletlist.Add(bullets.FindChild("bullet6"));
		bulletlist.Add(bullets.FindChild("bullet7"));
		bulletlist.Add(bullets.FindChild("bullet8"));
		bulletlist.Add(bullets.FindChild("bullet9"));
		bulletlist.Add(bullets.FindChild("bullet10"));
		
		txtbagcount = GetRoot().FindChild("txtbagcount");
		txtxpcount = GetRoot().FindChild("txtxpcount");
		txtcollectcount = GetRoot().FindChild("txtcollectcount");
		txtcount01 = GetRoot().FindChild("txtcount01");
		changebullets = GetRoot().FindChild("changebullets");
		reloadbullets = GetRoot().FindChild("reloadbullets");
		
		support01 = GetRoot().FindChild("skillbt01");
		support02 = GetRoot().FindChild("skillbt02");
		
		GameObject Hero = AIContext.Instance.Hero;
		LaserScopeGo = Hero.FindChild("LaserScope");
		
		supporticon01 = GetRoot().FindChild("supporticon01");
		supporticon02 = GetRoot().FindChild("supporticon02");
		
		txtsupportcount01 = GetRoot().FindChild("txtsupportcount01");
		txtsupportcount02 = GetRoot().FindChild("txtsupportcount02");
		
		supportcountbg01 = GetRoot().FindChild("supportcountbg01");
		supportprogress01 = GetRoot().FindChild("supportprogress01");
		supporttimebg01 = GetRoot().FindChild("supporttimebg01");
		txtsupporttime01 = GetRoot().FindChild("txtsupporttime01");
		
		supportcountbg02 = GetRoot().FindChild("supportcountbg02");
		supportprogress02 = GetRoot().FindChild("supportprogress02");
		supporttimebg02 = GetRoot().FindChild("supporttimebg02");
		txtsupporttime02 = GetRoot().FindChild("txtsupporttime02");
		
		testprogressbg = GetRoot().FindChild("testprogressbg");
		testprogress = GetRoot().FindChild("testprogress");
		
		
		skillbt01 = GetRoot().FindChild("skillbt01");
		skillbt02 = GetRoot().FindChild("skillbt02");
		
		txthp = GetRoot().FindChild("txthp");
		
		// Emptying the maps forces loadgp to reload and respawn both guns.
		gpToIIM.Clear();
		gpToWeaponGo.Clear();
		gpToPointGo.Clear();
		gpToGunFireGo.Clear();
		gpToSmokeGo.Clear();
		gpToFlashGo.Clear();
		gpToWm.Clear();
		gpToCoolingGo.Clear();
		loadgp(GameContextModel.Instance.hero_gun1_ID);
		loadgp(GameContextModel.Instance.hero_gun2_ID);
		// Supports get only item info, used for their icons; they have no weapon model or point.
		gpToIIM[GameContextModel.Instance.hero_support1_ID] = getItemInfoModel(GameContextModel.Instance.hero_support1_ID);
		gpToIIM[GameContextModel.Instance.hero_support2_ID] = getItemInfoModel(GameContextModel.Instance.hero_support2_ID);
		
		// Each handler ignores input once the game is finished.
		UIEventListener.Get(back).onClick = delegate(GameObject go) {
			if (AIContext.Instance.FinishGame)
				return;
			
			new UFAction("Action_ShowDialogWithAnim").AddProp ("currentShow", "UI_pause01").Dispatch();
		};
		
		UIEventListener.Get(changebullets).onClick = delegate(GameObject go) {
			if (AIContext.Instance.FinishGame)
				return;
			
			new UFAction("Action_ChangeGun").Dispatch();
		};
		
		UIEventListener.Get(reloadbullets).onClick = delegate(GameObject go) {
			if (AIContext.Instance.FinishGame)
				return;
			
			new UFAction("Action_ReloadBullets").Dispatch();
		};
		
		// Tapping the touch area also switches guns, like changebullets.
		UIEventListener.Get(touch).onClick = delegate(GameObject go) {
			if (AIContext.Instance.FinishGame)
				return;
			
			new UFAction("Action_ChangeGun").Dispatch();
		};
		
		// Fires at most once per 1 / frequency seconds. Example: frequency 4 gives 0.25 s, so
		// after a shot at 10.0 a touch at 10.2 is ignored and one at 10.3 fires. gpToWm[gunID]
		// throws if the current gun was not loaded.
		UIEventListener.Get(shootingBt).onTouch += delegate(GameObject go) {
			if (AIContext.Instance.FinishGame)
				return;
			
			if (!isColdTime && (Time.time > lastFireTime + 1f / InfoModelHelper.GetWeaponCurrentLevelFrequency(gpToWm[gunID])) ) {
				shooted = true;
				new UFAction("Action_Shooting").Dispatch();
				
				// The shot is applied as a weapon skill on the hero's BattleAgent, using the
				// weapon's Skill_ID and ID.
				AIContext.Instance.Hero.GetCachedComponent<BattleAgent>().AddSkill(new Skill(gpToWm[gunID].Skill_ID, gpToWm[gunID].ID, SkillCastorType.Weapon));
				lastFireTime = Time.time;
			}
			
			// During cooldown the firing animation and the FireGun and Bullet4 sounds are stopped
			// even while the button is held.
			if(isColdTime) {
				Hero.GetCachedComponent<HeroAnimation>().OnStopFiring();
				FireGun.Stop();
				Bullet4.Stop();
			}  else {
				Hero.GetCachedComponent<HeroAnimation>().OnStartFiring();
			}
		};
		
		// The hero moves slowly while the fire button is held; releasing it stops the firing
		// animation and sounds.
		UIEventListener.Get(shootingBt).onPress += delegate(GameObject go, bool pressed) {
			if (AIContext.Instance.FinishGame)
				return;
			
			Hero.GetCachedComponent<FreeMovementMotor>().SlowMove = pressed;
			
			if (pressed) {
			}
			else {
				Hero.GetCachedComponent<HeroAnimation>().OnStopFiring();
				FireGun.Stop();
				Bullet4.Stop();
			}
		};
		
		UIEventListener.Get(support01).onClick = delegate(GameObject go) {
			if (AIContext.Instance.FinishGame)
				return;
			
			new UFAction("Action_UseSupport01").Dispatch();
		};
		
		UIEventListener.Get(support02).onClick = delegate(GameObject go) {
			if (AIContext.Instance.FinishGame)
				return;
			
			new UFAction("Action_UseSupport02").Dispatch ();
		};
		
		token = UFStore<ShootingStore>.Instance.AddChangeListener(OnUpdate);
	}
	
	/// <summary>
	/// Runs for each registered store change. BindingUtils.Bind copies state into the [Binding]
	/// fields first, and every step below reads those fields. loadgp runs before the guard so a
	/// newly selected gun gets loaded instead of skipped.
	/// </summary>
	IEnumerator OnUpdate(Dictionary<string, object> state) {
		BindingUtils.Bind(state, this);
		
		// Outside Tutorial, the support skill buttons are hidden again on every update.
		if(AIContext.Instance.runLevel != RunLevel.Tutorial) {
			skillbt01.Hide();
			skillbt02.Hide();
		}
		
		loadgp(gunID);
		
		// Stops when the current gun is not loaded, for example when gunID is empty.
		if (gpToIIM == null || gpToIIM.Count == 0 ||
		    !gpToIIM.ContainsKey(gunID))
			yield break;
		if (!AIContext.Instance)
			yield break;
		if(!AIContext.Instance.BeginUpdate)
			yield break;
		if(!AIContext.Instance.BeginGame)
			yield break;
		
		// After the game finishes, only HP is refreshed and the rest of the HUD is left as it was.
		if (AIContext.Instance && AIContext.Instance.FinishGame) {
			
			if(heroBattleAgent != null) {
				// Multiplying by 1.0f avoids integer division. Example: Hp 30 and HpLimit 120 give
				// 0.25, where int division would give 0.
				p1blood01.UISprite().fillAmount = heroBattleAgent.BaseData.Hp * 1.0f / heroBattleAgent.BaseData.HpLimit;					
				p1blood03.UISprite().fillAmount = heroBattleAgent.BaseData.Hp * 1.0f / heroBattleAgent.BaseData.HpLimit;
				
				// Negative HP shows as 0 in the label.
				int hp = heroBattleAgent.BaseData.Hp <= 0 ? 0 : heroBattleAgent.BaseData.Hp;
				txthp.UILabel().text = hp + "/" + heroBattleAgent.BaseData.HpLimit;
			}
			yield break;
		}
		
		if (!gun)
			yield break;
		
		setupWeapon(gunID, gunPose);
		gun.UISprite().spriteName = gpToIIM[gunID].icon;
		// Support icons rely on the support entries Init put into gpToIIM.
		supporticon01.UISprite().spriteName = gpToIIM[GameContextModel.Instance.hero_support1_ID].icon;
		supporticon02.UISprite().spriteName = gpToIIM[GameContextModel.Instance.hero_support2_ID].icon;
		
		txtsupportcount01.UILabel().text = support1Count.ToString ();
		txtsupportcount02.UILabel().text = support2Count.ToString ();
		
		// In Tutorial a support count of zero turns red; in other levels the counts are hidden.
		if(AIContext.Instance && AIContext.Instance.runLevel == RunLevel.Tutorial) {
			if (support1Count == 0) {
				txtsupportcount01.UILabel().color = Color.red;
			} else {
				txtsupportcount01.UILabel().color = Color.white;
			}
			if (support2Count == 0) {
				txtsupportcount02.UILabel().color = Color.red;
			} else {
				txtsupportcount02.UILabel().color = Color.white;
			}
		} else {
			txtsupportcount01.Hide();
			txtsupportcount02.Hide();
		}
		
		// Starts the muzzle-flash component on the gun's fire and flash effects, when present.
		if (isShooting) {
			if (gpToGunFireGo.ContainsKey(gunID) && gpToGunFireGo[gunID] && gpToGunFireGo[gunID].GetCachedComponent<testMuzzleFlash>()) {
				gpToGunFireGo[gunID].GetCachedComponent<testMuzzleFlash>().OnStartFiring();
			}
			if (gpToFlashGo.ContainsKey(gunID) && gpToFlashGo[gunID] && gpToFlashGo[gunID].GetCachedComponent<testMuzzleFlash>()) {
				gpToFlashGo[gunID].GetCachedComponent<testMuzzleFlash>().OnStartFiring();
			}
		}
		
		// Defaults the bars to full when no BattleAgent is bound.
		p1blood01.UISprite().fillAmount = 1;
		p1blood03.UISprite().fillAmount = 1;
		if (heroBattleAgent != null) {
			p1blood01.UISprite().fillAmount = heroBattleAgent.BaseData.Hp * 1.0f / heroBattleAgent.BaseData.HpLimit;		
			p1blood03.UISprite().fillAmount = heroBattleAgent.BaseData.Hp * 1.0f / heroBattleAgent.BaseData.HpLimit;
			// Below half HP the overlay pulses through TweenAlpha; otherwise the tween stops and
			// alpha is set to 0 so the overlay disappears.
			if(p1blood03.UISprite().fillAmount < 0.5f) {
				p1blood03.GetCachedComponent<TweenAlpha>().enabled = true;
			} else {
				p1blood03.GetCachedComponent<TweenAlpha>().enabled = false;
				p1blood03.UISprite().alpha = 0;
			}
			int hp = heroBattleAgent.BaseData.Hp <= 0 ? 0 : heroBattleAgent.BaseData.Hp;
			txthp.UILabel().text = hp + "/" + heroBattleAgent.BaseData.HpLimit;
		}
		
		if(isChangeTime) {
			// Remaining seconds shown as mm:ss. Example: 75 gives "01:15" in white; 9 gives
			// "00:09" in red with the scale tween running.
			int time = AIContext.Instance.MissionInfo.time - GameContextModel.Instance.og_time_used;
			if(time < 10) {
				remainingTime.GetCachedComponent<TweenScale>().enabled = true;
				remainingTime.UILabel().color = Color.red;
			} else {
				remainingTime.GetCachedComponent<TweenScale>().enabled = false;
				remainingTime.transform.localScale = Vector3.one;
				remainingTime.UILabel().color = Color.white;
			}
			int m = time / 60;
			int s = time % 60;
			string strM = m.ToString();
			if(m < 10)
				strM = "0" + strM;
			string strS = s.ToString();
			if(s < 10)
				strS = "0" + strS;
			remainingTime.UILabel().text = strM + ":" + strS;
		}

		txtbagcount.UILabel().text = bagCount.ToString();
		txtcollectcount.UILabel().text = collectionStr;
		txtcount01.UILabel().text = bulletStr;
		
		// Chooses objective text by mission type. Collect and Defense switch to the offense text
		// once their goal is met.
		if(AIContext.Instance.MissionInfo.type == "Offense") {
			txtobjective.UILabel().text = GameContextModel.txt_offense;
		} else if (AIContext.Instance.MissionInfo.type == "Collect") {
			txtobjective.UILabel().text = string.Format(GameContextModel.txt_collect, AIContext.Instance.MissionInfo.drop_count);
			// TrueForAll returns true on an empty list, so a TrashCount of 0 shows the offense
			// text at once.
			if(GameContextModel.Instance.trash_n_opened.Take(AIContext.Instance.TrashCount).ToList().TrueForAll(e => e)) {
				txtobjective.UILabel().text = GameContextModel.txt_offense;
			}
		} else if (AIContext.Instance.MissionInfo.type == "Defense") {
			txtobjective.UILabel().text = GameContextModel.txt_defense;
			if(GameContextModel.Instance.og_robot_end) {
				txtobjective.UILabel().text = GameContextModel.txt_offense;
			}
		} else if (AIContext.Instance.MissionInfo.type == "Boss") {
			txtobjective.UILabel().text = GameContextModel.txt_boss;
		}
		
		// While cooling, the cooling particles play and the gauge shows bullets i where i < (cold
		// - left) / cold * 10. Example: cold 2 s and left 0.5 give 7.5, so bullets 0 to 7 show
		// (eight of ten).
		if(isColdTime) {
			if(gpToCoolingGo.ContainsKey(gunID) && gpToCoolingGo[gunID] && !gpToCoolingGo[gunID].GetCachedComponent<ParticleSystem>().isPlaying) {
				gpToCoolingGo[gunID].GetCachedComponent<ParticleSystem>().Play();
			}
			bullets.Show();
			for(int i = 0; i < 10; i++) {
				if(i < (InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToWm[gunID]) - coldTimeleft) / InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToWm[gunID])  * 10)
					bulletlist[i].Show();
				else
					bulletlist[i].Hide();
			}
			
			reloadbullets.collider.enabled = false;
			// Darkens the button to brightness 0.1 through HSB while it is disabled; brightness 1
			// restores it.
			reloadbullets.UISprite().color = HSBColor.FromColor(reloadbullets.UISprite().color).B(0.1f).ToColor();
		} else {
			bullets.Hide();
			// currentGunBullets must contain gunID. A full magazine disables reload.
			if(currentGunBullets[gunID] == InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID])) {
				reloadbullets.collider.enabled = false;
				reloadbullets.UISprite().color = HSBColor.FromColor(reloadbullets.UISprite().color).B(0.1f).ToColor();
			} else {
				reloadbullets.collider.enabled = true;
				reloadbullets.UISprite().color = HSBColor.FromColor(reloadbullets.UISprite().color).B(1).ToColor();
			}
		}
		
		if(isCollection) {
			collect.Show();
		} else {
			collect.Hide();
		}
		
		// Shows the cooldown widgets and disables the support button. The label shows ColdTimeLeft
		// + 1, so 0 displays "1".
		if(isSupport01ColdTime) {
			if(!supporttimebg01.active)
				supporttimebg01.Show();
				
			if(!supportprogress01.active)
				supportprogress01.Show();
			
			if(!txtsupporttime01.active)
				txtsupporttime01.Show();
			
			supportprogress01.UISprite().fillAmount = support01Progress;
			txtsupporttime01.UILabel().text = (support01ColdTimeLeft+1).ToString();
			support01.collider.enabled = false;
			support01.UISprite().color = HSBColor.FromColor(support01.UISprite().color).B(0.1f).ToColor();
		} else {
			supportprogress01.Hide();
			txtsupporttime01.Hide();
			supporttimebg01.Hide();
			support01.collider.enabled = true;
			support01.UISprite().color = HSBColor.FromColor(support01.UISprite().color).B(1f).ToColor();
		}
		
		// Runs after the cooldown block so a used-up support overrides the re-enable done in its
		// else branch; it also dims the icon and hides the count background.
		if(support1Count == 0 && !isSupport01ColdTime) {
			supporttimebg01.Hide();
			supportprogress01.Hide();
			txtsupporttime01.Hide();
			support01.collider.enabled = false;
			support01.UISprite().color = HSBColor.FromColor(support01.UISprite().color).B(0.1f).ToColor();
			supporticon01.UISprite().color = HSBColor.FromColor(supporticon01.UISprite().color).B(0.1f).ToColor();
			supportcountbg01.Hide();
		}
		
		// Same logic as support 1, applied to the second support slot.
		if(isSupport02ColdTime) {
			if(!supporttimebg02.active)
				supporttimebg02.Show();
				
			if(!supportprogress02.active)
				supportprogress02.Show();
			
			if(!txtsupporttime02.active)
				txtsupporttime02.Show();
			
			supportprogress02.UISprite().fillAmount = support02Progress;
			txtsupporttime02.UILabel().text = (support02ColdTimeLeft+1).ToString();
			support02.collider.enabled = false;
			support02.UISprite().color = HSBColor.FromColor(support02.UISprite().color).B(0.1f).ToColor();
		} else {
			supportprogress02.Hide();
			txtsupporttime02.Hide();
			supporttimebg02.Hide();
			support02.collider.enabled = true;
			support02.UISprite().color = HSBColor.FromColor(support02.UISprite().color).B(1f).ToColor();
		}
		
		if(support2Count == 0 && !isSupport02ColdTime) {
			supporttimebg02.Hide();
			supportprogress02.Hide();
			txtsupporttime02.Hide();
			support02.collider.enabled = false;
			support02.UISprite().color = HSBColor.FromColor(support02.UISprite().color).B(0.1f).ToColor();
			supporticon02.UISprite().color = HSBColor.FromColor(supporticon02.UISprite().color).B(0.1f).ToColor();
			supportcountbg02.Hide();
		}
		
		// Shows the test-gun progress bar only while isTestGunTime is set.
		if(isTestGunTime) {
			if(!testprogressbg.active)
				testprogressbg.Show();
			testprogress.UISprite().fillAmount = testGunProgress;
		} else {
			testprogressbg.Hide();
		}
		
		// Animates the XP label toward og_xp only when the store flags a change.
		if(isUpdateOgXp) {
			txtxpcount.GetCachedComponent<UIRandomNumber>().Run(og_xp);
		}
		// Yields once, ending the coroutine after this refresh.
		yield return 0;
	}

	/// <summary>
	/// Returns the UI_shooting01 object set by Init; null until Init has run.
	/// </summary>
	public override GameObject GetRoot() {
		return root;
	}
}
