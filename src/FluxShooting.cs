/*
 * Sets up the shooting scene when its component starts. It registers six window names with their
 * holders and menu values on the shared router and registers six stores. It then installs
 * dispatcher middleware on the router and dispatches three high-priority actions in order: one to
 * prepare the scene, one to start it, and one to show the shooting window.
 */
using UnityEngine;
using System.Collections;

public class FluxShooting : MonoBehaviour {
	IEnumerator Start () {
		var router = UIRouter.Instance;
		
		router.Router ("UI_shooting01"	, UFUIHolder<ShootingUIHolder>.Instance,FluxMenu.Main,FluxMenu.Main_Low);
		router.Router ("UI_pause01"		, UFUIHolder<PauseUIHolder>.Instance	 ,FluxMenu.Main,FluxMenu.Main_Low);
		router.Router ("UI_failandsuccess01"	, UFUIHolder<BalanceUIHolder>.Instance	 ,FluxMenu.Main,FluxMenu.Main_Low);
		router.Router ("UI_levelup01"		, UFUIHolder<LevelUpUIHolder>.Instance,FluxMenu.Main,FluxMenu.Main_Low);
		router.Router ("UI_enjoy01"	, UFUIHolder<RateUIHolder>.Instance,FluxMenu.Main,FluxMenu.Main_Low);
		// The loading window is the only one here registered with Menu values as well as Main
		// ones.
		router.Router ("UI_loading01"		, UFUIHolder<LoadingUIHolder>.Instance,FluxMenu.Menu,FluxMenu.Menu_Low,FluxMenu.Main,FluxMenu.Main_Low);

		UFStore<ShootingStore>.Instance.Registered();
		UFStore<PauseStore>.Instance.Registered();
		UFStore<BalanceStore>.Instance.Registered();
		UFStore<LevelUpStore>.Instance.Registered();
		UFStore<RateStore>.Instance.Registered();
		UFStore<BloodsStore>.Instance.Registered ();

		// A tutorial run adds a TutManager as extra middleware; other runs install the router
		// alone.
		if (AIContext.Instance.runLevel == RunLevel.Tutorial) {
			UFDispatcher.ApplyMiddleware (router,new TutManager());
		} else {
			UFDispatcher.ApplyMiddleware (router);
		}

		// before begin scene:
		new UFAction("Action_BeforeStartScene")
			.PriorityHigh()
			.Dispatch();
		// do star scene job first
		new UFAction("Action_StartScene")
			.PriorityHigh()
			.Dispatch();
		
		new UFAction("Action_ShowWindow")
			.AddProp("currentShow", "UI_shooting01")
			.PriorityHigh()
			.Dispatch();
		yield return null;
	}


	}
