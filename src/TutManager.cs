/*
 * Runs the in-game tutorial as a UFMiddleware. Execute receives each dispatched UFAction, reads
 * the tut_* progress flags on GameContextModel, sets up hint widgets and UI event hooks for the
 * current step, and then runs Next(payload) so the action carries on down the chain. The get*
 * methods spawn the hint widgets (message box, dim background, arrow, circle, finger, border box,
 * go-shop button) lazily under UIRoot/Other. Two long-running coroutines redraw the hints every
 * frame from shared fields: showArrowWithStory follows arrowTarget or arrowTargetpath, and
 * showFingerRotate follows fingerTarget. Execute cases and step coroutines only rewrite those
 * fields, and Action_BeforeLoading ends both loops. In the first shooting mission, doLeftMove,
 * doRightMove, doChangeGun, doUseSupport and doGoGate run as a chain, each later step started by
 * the previous step's first press.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class TutManager : UFMiddleware {
	/// <summary>
	/// The new modifier hides any inherited member named msgbox; every access in this class goes
	/// through getMsgBox, which respawns the box when the reference is missing or destroyed.
	/// </summary>
	private new GameObject msgbox;
	private GameObject bg;
	private GameObject arrow;
	private GameObject finger;
	private GameObject circle;
	private GameObject skip;
	private GameObject borderbox;

	/// <summary>
	/// Setting stopArrowLoop to true makes showArrowWithStory leave its while loop on its next
	/// frame. runningArrowLoop is true while that loop is alive, so Execute cases can skip starting
	/// a second one.
	/// </summary>
	private bool stopArrowLoop=false;
	private bool runningArrowLoop=false;
	/// <summary>
	/// When arrowTargetUsePath is true, the arrow loop looks up arrowTargetpath with
	/// GameObject.Find on every frame instead of using arrowTarget. The arrow can then follow an
	/// object that appears later, and it hides while no object matches the path.
	/// </summary>
	private bool arrowTargetUsePath=false;
	/// <summary>
	/// Chooses which camera converts the target's world position to screen space. Use Camera.main
	/// for scene objects such as map dummies, trash and robots, and the UI camera for NGUI widgets.
	/// </summary>
	private bool useMainCamera=false;
	/// <summary>
	/// In follow mode the arrow anchor is placed at the target plus arrowTargetOffset on every
	/// frame. Otherwise a TweenUIAnchor bobs the arrow between the target plus
	/// arrowTargetFromOffset and the target plus arrowTargetToOffset.
	/// </summary>
	private bool arrowIsFollow=false;
	private string arrowTargetpath=string.Empty;
	private GameObject arrowTarget;
	/// <summary>
	/// Offsets are fractions of the screen added to the target's normalized screen position. For
	/// example, (0, 0.05) lifts the arrow by 5% of the screen height.
	/// </summary>
	private Vector2 arrowTargetOffset=Vector2.zero;
	private Vector2 arrowTargetFromOffset=Vector2.zero;
	private Vector2 arrowTargetToOffset=Vector2.zero;
	/// <summary>
	/// stopFingerLoop and runningFingerLoop control showFingerRotate the same way the arrow flags
	/// control showArrowWithStory. A null fingerTarget hides the finger without stopping the loop.
	/// </summary>
	private bool stopFingerLoop=false;
	private bool runningFingerLoop=false;
	private GameObject fingerTarget;
	private Vector2 fingerOffset=Vector2.zero;
	private GameObject goshop;

	/// <summary>
	/// These guards live on the middleware instance, so they survive repeated entries into the
	/// shooting screen. The collect and protect coroutines are each started at most once while this
	/// instance exists.
	/// </summary>
	private bool isCollectDoing=false;
	private bool isProtectDoing=false;
	private bool isProtectDid=false;

	/// <summary>
	/// Each case changes only tutorial state and widgets, then waits on Next(payload). Most case
	/// bodies sit in try/catch, so a missing scene object is logged and does not block the action
	/// from reaching later middleware.
	/// </summary>
	public override IEnumerator Execute(UFAction payload)
    {
        switch (payload.Type)
        {
			// Skill screen: shows a copy of the first skill icon above the dim background. The
			// first tap on that copy replays the click on the real def01 and marks the skill
			// tutorial finished.
			case "Action_HandleViewInside_UI_skill01":
				try{
					arrowIsFollow=true;
					arrowTargetUsePath=false;
					useMainCamera=false;
					getMsgBox().Hide();
					getFinger().Hide();
					//如果还没做技能教程
					if(!GameContextModel.Instance.tut_skill_is_finish){
						getBg().Show();
						showMsg(GameContextModel.txt_tutorial_skill);
						GameObject def01=GameObject.Find("UIRoot/UI_skill01").FindChild("def01");
						GameObject icon01=GameObject.Find("UIRoot/UI_skill01").FindChild("def01").FindChild("icon01");
						// The copy is made white and parented into UIRoot/Other at depth 2. It
						// gets a BoxCollider sized to its sprite so it can receive the tap in
						// place of the original.
						GameObject icon01clone=GameObject.Instantiate(icon01) as GameObject;
						icon01clone.UISprite().color=Color.white;
						icon01clone.transform.parent=GameObject.Find("UIRoot/Other").transform;
						icon01clone.UISprite().depth=2;
						icon01clone.AddComponent<BoxCollider>();
						icon01clone.UISprite().ResizeCollider();
						arrowTargetOffset=new Vector3(0,0.05f);
						arrowTarget=def01;
						getArrow().transform.eulerAngles=new Vector3(0,0,0);
						// The handler hides every hint, destroys the copy, and then calls def01's
						// own onClick directly, so the real skill screen reacts as if def01 had
						// been tapped.
						UIEventListener.Get(icon01clone).onClick=delegate {
							getBg().Hide();
							getMsgBox().Hide();
							getArrow().Hide();
							getCircle().Hide();
							GameObject.DestroyImmediate(icon01clone);
							def01.GetCachedComponent<UIEventListener>().onClick(def01);
							GameContextModel.Instance.tut_skill_is_finish=true;
							arrowTarget=null;
						};
					}else{
						arrowTarget=null;
					}
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));	
				yield break;
			// Main menu: the first unfinished step wins, checked in this order: first mission map,
			// first shop visit, weapon swap (only when list_new_guns is non-empty), then starting
			// a mission. When all are done, the arrow is cleared.
			case "Action_HandleViewInside_UI_main01":
				try{
					stopArrowLoop=false;
					stopFingerLoop=false;
					arrowIsFollow=true;
					arrowTargetUsePath=false;
					useMainCamera=true;
					getMsgBox().Hide();
					getFinger().Hide();
					// The arrow loop may already be running from an earlier screen. The
					// runningArrowLoop check keeps a second loop from redrawing the same arrow.
					if(!runningArrowLoop){
						UFDispatcher.RunCoroutine(showArrowWithStory());
					}
					if(!GameContextModel.Instance.tut_main_is_finish){
						//第一关
						useMainCamera=true;
						FlurryLogger.Instance.Tutorial_start(FlurryType.Tut_Begin.ToString());
						arrowTargetOffset=new Vector3(0,0.2f);
						arrowTarget=GameObject.Find("CombinedMenu/Dummy_maptxt");
						getArrow().transform.eulerAngles=Vector3.zero;
						getBg().Show();
						// Enables the TutCamera child of the main camera for this step. The
						// Touch_Map handler below hides it again on tap.
						Camera.main.gameObject.FindChild("TutCamera").camera.enabled=true;
						// Tapping the map dispatches Action_BeforeLoading first, which stops both
						// hint loops, and then Action_Loading, which loads the Main scene and
						// shows UI_shooting01 afterwards.
						UIEventListener.Get(GameObject.Find("CombinedMenu/Touch_Map")).onClick=delegate {
							getArrow().Hide();
							Camera.main.gameObject.FindChild("TutCamera").Hide();
							UFAction action=new UFAction("Action_BeforeLoading");
							action.PriorityHigh().Dispatch();
							UFAction loadingAction=new UFAction("Action_Loading");
							loadingAction.AddProp("showAfterLoading","UI_shooting01").AddProp("sceneName","Main").AddProp("useTap",true).AddProp("isInGame",true).PriorityHigh().Dispatch();
						};
					}else if(!GameContextModel.Instance.tut_start_shop_is_finish){
						//第一次去商店
						FlurryLogger.Instance.Tutorial_start(FlurryType.Tut_Go_Shop.ToString());
						useMainCamera=false;
						getBg().Show();
						// As in the skill step, the shop button is copied into UIRoot/Other at
						// depth 2. The arrow is rotated 180 degrees and offset 0.145 of the screen
						// height below the real button, so it sits under the button.
						GameObject shopbtn=GameObject.Find("UIRoot/UI_main01").FindChild("shopbtn");
						GameObject shopbtnclone=GameObject.Instantiate(shopbtn) as GameObject;
						shopbtnclone.transform.parent=GameObject.Find("UIRoot/Other").transform;
						shopbtnclone.transform.localScale=Vector3.one;
						shopbtnclone.UISprite().depth=2;
						arrowTargetOffset=new Vector3(0,-0.145f);
						arrowTarget=shopbtn;
						getArrow().transform.eulerAngles=new Vector3(0,0,180);
						// Tapping the copy logs completion, removes the overlay and the copy,
						// forwards the tap to the real shop button's listener, and records the
						// shop step as finished.
						UIEventListener.Get(shopbtnclone).onClick=delegate {
							FlurryLogger.Instance.Tutorial_Complete(FlurryType.Tut_Go_Shop.ToString());
							getBg().Hide();
							getMsgBox().Hide();
							getArrow().Hide();
							getCircle().Hide();
							GameObject.DestroyImmediate(shopbtnclone);
							shopbtn.GetCachedComponent<UIEventListener>().onClick(shopbtn);
							GameContextModel.Instance.tut_start_shop_is_finish=true;
							arrowTarget=null;
						};
					}else if(!GameContextModel.Instance.tut_weapon_replace_is_finish && !string.IsNullOrEmpty(GameContextModel.Instance.list_new_guns)){
						//替换武器
						useMainCamera=true;
						// This step uses bobbing mode. Because the target is a world-space dummy,
						// the main camera projects it, and the arrow tilted -45 degrees moves
						// between offsets 0.05 and 0.1 on both axes.
						arrowIsFollow=false;
						arrowTarget=GameObject.Find("CombinedMenu/Dummy_guntxt");
						arrowTargetFromOffset=new Vector3(0.05f,0.05f);
						arrowTargetToOffset=new Vector3(0.1f,0.1f);
						getMsgBox().Hide();
						getFinger().Hide();
						getArrow().transform.eulerAngles=new Vector3(0,0,-45);
					}else if(!GameContextModel.Instance.tut_start_mission_is_finish){
						//启动任务
						arrowTargetOffset=new Vector3(0,0.1f);
						arrowTarget=GameObject.Find("CombinedMenu/Dummy_maptxt");
						getArrow().transform.eulerAngles=Vector3.zero;
					}else{
						arrowTarget=null;
					}
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			// Leaving through either exit screen clears the arrow target; the loop then hides the
			// arrow and circle on its next frame.
			case "Action_HandleViewInside_UI_exit1":
			case "Action_HandleViewInside_UI_exit2":
				arrowTarget=null;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Mission map: simply opening this screen records the start-mission step as done.
			// While no mission has been chosen yet, the arrow follows the C_2 node by path.
			case "Action_HandleViewInside_UI_mission01":
				try{
					arrowIsFollow=true;
					stopArrowLoop=false;
					stopFingerLoop=false;
					useMainCamera=false;
					getMsgBox().Hide();
					getFinger().Hide();
					if(!runningArrowLoop){
						UFDispatcher.RunCoroutine(showArrowWithStory());
					}
					getArrow().transform.eulerAngles=new Vector3(0,0,0);
					arrowTargetOffset=new Vector3(0,0.05f);

					GameContextModel.Instance.tut_start_mission_is_finish=true;
					//选择关卡
					if(!GameContextModel.Instance.tut_choose_mission_is_finish){
						// OnUpdate(true) on LoopMap runs before the path lookup. The arrow loop
						// only looks up the path on its next frame.
						LoopMap.Instance.OnUpdate(true);
						arrowTargetpath="UIRoot/UI_mission01/mapTouch/maps/map02/C_2";
						arrowTargetUsePath=true;
						showMsg(GameContextModel.txt_tutorial_choose_mission);
					}else{
						arrowTarget=null;
					}

				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Opening mission details counts as having chosen a mission. Until the start button
			// has been pressed once, the arrow points at start01 and the check-mission message is
			// shown.
			case "Action_ShowMissionDetailInfo":
				try{
					useMainCamera=false;
					arrowTargetUsePath=false;
					getMsgBox().Hide();
					getFinger().Hide();
					//选了关卡后，启动任务
					GameContextModel.Instance.tut_choose_mission_is_finish=true;
					if(!GameContextModel.Instance.tut_check_mission_is_finish){
						arrowTargetUsePath=true;
						showMsg(GameContextModel.txt_tutorial_check_mission);
						arrowTargetpath="UIRoot/UI_mission01/panel01/start01";
						// The handler is added with +=, so the button's existing behaviour still
						// runs. The handler only clears the hints and records the check step.
						UIEventListener.Get(MissionUIHolder.Instance.start_btn).onClick += delegate {
							getArrow().Hide();
							getCircle().Hide();
							getMsgBox().Hide();
							GameContextModel.Instance.tut_check_mission_is_finish=true;							
						};
					}
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Closing the details hides the message only in the state where a mission was chosen
			// but not yet started; in every other state nothing changes.
			case "Action_HideMissionDetailInfo":
				try{
					if(!GameContextModel.Instance.tut_choose_mission_is_finish){
					}else if(!GameContextModel.Instance.tut_check_mission_is_finish){
						getMsgBox().Hide();
					}
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Shop screen: sets up bobbing mode with the arrow tilted -45 degrees. Offsets (0.03,
			// 0.03) and (0.1, 0.1) give a diagonal swing toward the target.
			case "Action_HandleViewInside_UI_shop01":
				try{
					arrowIsFollow=false;
					useMainCamera=false;
					arrowTargetUsePath=false;
					stopArrowLoop=false;
					stopFingerLoop=false;					
					if(!runningArrowLoop){
						UFDispatcher.RunCoroutine(showArrowWithStory());
					}	
					arrowTargetFromOffset=new Vector2(0.03f,0.03f);
					arrowTargetToOffset=new Vector2(0.1f,0.1f);
					getMsgBox().Hide();
					getFinger().Hide();
					getArrow().transform.eulerAngles=new Vector3(0,0,-45);
					//开启宝箱教程
					if(!GameContextModel.Instance.tut_shop_is_finish && !string.IsNullOrEmpty(GameContextModel.Instance.crates_storage_count)){
						arrowTargetUsePath=false;
						arrowTarget=GameObject.Find("UIRoot/UI_shop01/panel01/content/crates/crate1/statebutton");
						GameContextModel.Instance.tut_shop_is_finish=true;
						FlurryLogger.Instance.Tutorial_start(FlurryType.Tut_Open_Chest.ToString());
						// Find may return null. In that case no tap hook is added, and the arrow
						// loop hides the arrow because arrowTarget is empty.
						if(arrowTarget){
							UIEventListener.Get(arrowTarget).onClick += delegate {
								FlurryLogger.Instance.Tutorial_Complete(FlurryType.Tut_Open_Chest.ToString());
							};
						}

					}
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Viewing a shop weapon or its info counts as finishing the shop tutorial and removes
			// the arrow.
			case "Action_ShowShopWeapon":
				try{
					arrowTargetUsePath=false;
					arrowTarget=null;
					GameContextModel.Instance.tut_shop_is_finish=true;
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			case "Action_HandleViewInside_UI_shopinfo01":
				arrowTargetUsePath=false;
				arrowTarget=null;
				GameContextModel.Instance.tut_shop_is_finish=true;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			case "Action_ShopTapToUnlock":
				try{
					arrowTargetUsePath=false;
					useMainCamera=false;
					arrowTarget=null;
					getMsgBox().Hide();
					getFinger().Hide();
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			// Weapon screen: clears any arrow, then shows a finger drag hint for swapping in a new
			// gun. Otherwise it points at the support list title, if that step is still open.
			case "Action_HandleViewInside_UI_weapon01":
				try{
					arrowTargetUsePath=false;
					useMainCamera=false;
					arrowTarget=null;
					arrowIsFollow=false;
					getFinger().Hide();
					getMsgBox().Hide();
					arrowTarget=null;
					getArrow().transform.eulerAngles=new Vector3(0,0,0);
					arrowTargetFromOffset=new Vector2(0,0.03f);
					arrowTargetToOffset=new Vector2(0,0.1f);
					getArrow().Hide();
					//替换武器
					if(!GameContextModel.Instance.tut_weapon_replace_is_finish && !string.IsNullOrEmpty(GameContextModel.Instance.list_new_guns)){
						// The hint runs from list entry 0 of weaponListView to the equipped slot
						// gunbox01.
						GameObject start=GameObject.Find("UIRoot/UI_weapon01/showman/gunbox01");
						GameObject end=GameObject.Find("UIRoot/UI_weapon01/gunlist/weaponListView/0");
						GameObject other=GameObject.Find("UIRoot/Other");
						// The finger is shown only when both ends exist and are active and the
						// screen is not in support mode. The weapon step is marked finished
						// whether or not the hint was shown.
						if(start && end && start.active && end.active && !UFStore<WeaponStore>.Instance.isSupport ){
							FlurryLogger.Instance.Tutorial_start(FlurryType.Tut_Weapon_Change_Gun.ToString());
							getFinger().Show();			
							// Both ends are converted into UIRoot/Other local space, where the
							// finger lives. The TweenPosition then slides from the list item to
							// the slot.
							getFinger().GetCachedComponent<TweenPosition>().to=other.transform.InverseTransformPoint(start.transform.position);
							getFinger().GetCachedComponent<TweenPosition>().from=other.transform.InverseTransformPoint(end.transform.position);
						}

						GameContextModel.Instance.tut_weapon_replace_is_finish=true;

					}else if(GameContextModel.Instance.tut_weapon_replace_is_finish && !GameContextModel.Instance.tut_support_replace_is_finish && StringHelper.GetSplitList(GameContextModel.Instance.list_own_supports_num,",").Contains("0")){
						// arrowIsFollow was set to false above, so the support hint bobs between
						// the title's position plus (0, 0.03) and plus (0, 0.1).
						arrowTargetUsePath=true;
						arrowTargetpath="UIRoot/UI_weapon01/gunlist/supportlisttitlebg";
					}
					_.Log("arrowTargetUsePath:",arrowTargetUsePath);
					_.Log("arrowTarget:",arrowTarget);
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			// Switching to the bottom weapon list replays the gun drag hint, finding the list item
			// through FindChild. It marks the weapon step finished right away.
			case "Action_WeaponShowBottomWeapon":
				try{
					arrowTargetUsePath=false;
					useMainCamera=false;
					arrowTarget=null;
					getFinger().Hide();
					getMsgBox().Hide();
					if(!GameContextModel.Instance.tut_weapon_replace_is_finish && !string.IsNullOrEmpty(GameContextModel.Instance.list_new_guns)){
						GameObject start=GameObject.Find("UIRoot/UI_weapon01/showman/gunbox01");
						GameObject end=GameObject.Find("UIRoot/UI_weapon01/gunlist").FindChild("weaponListView").FindChild("0");
						GameObject other=GameObject.Find("UIRoot/Other");
						getFinger().Show();
						getFinger().GetCachedComponent<TweenPosition>().to=other.transform.InverseTransformPoint(start.transform.position);
						getFinger().GetCachedComponent<TweenPosition>().from=other.transform.InverseTransformPoint(end.transform.position);
						GameContextModel.Instance.tut_weapon_replace_is_finish=true;
							
					}
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			// Support list shown or a support selected: shows a drag hint from supportListView
			// entry 2 to supportbox01 while the support step is open. Both the tap-to-support and
			// weapon steps are marked finished in every case.
			case "Action_SelectSuppport":
			case "Action_WeaponShowBottomSupport":
				try{
					arrowTargetUsePath=false;
					useMainCamera=false;
					arrowTarget=null;
					getFinger().Hide();
					getMsgBox().Hide();
					if(!GameContextModel.Instance.tut_support_replace_is_finish && StringHelper.GetSplitList(GameContextModel.Instance.list_own_supports_num,",").Contains("0")){
						GameObject start=GameObject.Find("UIRoot/UI_weapon01/showman/supportbox01");
						GameObject end=GameObject.Find("UIRoot/UI_weapon01/gunlist").FindChild("supportListView").FindChild("2");
						GameObject other=GameObject.Find("UIRoot/Other");
						getFinger().Show();
						getFinger().GetCachedComponent<TweenPosition>().to=other.transform.InverseTransformPoint(start.transform.position);
						getFinger().GetCachedComponent<TweenPosition>().from=other.transform.InverseTransformPoint(end.transform.position);
					}		
					GameContextModel.Instance.tut_tap_to_support_is_finish=true;
					GameContextModel.Instance.tut_weapon_replace_is_finish=true;
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			// Paging the list counts as finishing whichever tutorial matches the current list: the
			// support step in support mode, otherwise the weapon step.
			case "Action_WeaponChangePageLeft":
			case "Action_WeaponChangePageRight":
				try{
					arrowTargetUsePath=false;
					useMainCamera=false;
					arrowTarget=null;
					getFinger().Hide();
					getMsgBox().Hide();
					if(UFStore<WeaponStore>.Instance.isSupport){
						GameContextModel.Instance.tut_support_replace_is_finish=true;
					}else{
						GameContextModel.Instance.tut_weapon_replace_is_finish=true;
					}
					
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			// Cancelling a drag also closes the matching step, so an abandoned drag does not bring
			// the hint back.
			case "Action_CancelDragWeaponItem":
				try{
					arrowTargetUsePath=false;
					useMainCamera=false;
					arrowTarget=null;
					getFinger().Hide();
					getMsgBox().Hide();
					GameContextModel.Instance.tut_weapon_replace_is_finish=true;
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			case "Action_CancelDragSupportItem":
				try{
					arrowTargetUsePath=false;
					useMainCamera=false;
					arrowTarget=null;
					getFinger().Hide();
					getMsgBox().Hide();
					GameContextModel.Instance.tut_support_replace_is_finish=true;
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Shooting screen: this case has no try/catch, so a failed lookup here escapes
			// Execute. Which branch runs depends on AIContext's MissionID.
			case "Action_HandleViewInside_UI_shooting01":
				arrowTargetUsePath=false;
				useMainCamera=false;
				getBg().Hide();
				getMsgBox().Hide();
				getFinger().Hide();
				if(AIContext.Instance.MissionID=="MissionInfo_01"){
					GameObject changegun=GameObject.Find("UIRoot/UI_shooting01/changegun");
					GameObject stop01=GameObject.Find("UIRoot/UI_shooting01/panel01/stop01");
					GameObject skillbox=GameObject.Find("UIRoot/UI_shooting01/panel02/skillbox");
					GameObject movebg=GameObject.Find("UIRoot/UI_shooting01/panel02/movebg");
					GameObject movebg1=GameObject.Find("UIRoot/UI_shooting01/panel02/movebg1");
					// Before the main tutorial is done, the gun switch, skill box and both sticks
					// drop to near-zero alpha while their objects stay active, and the pause
					// button's collider is disabled. doLeftMove then reveals the controls one at a
					// time.
					if(!GameContextModel.Instance.tut_main_is_finish){
						changegun.UIWidget().alpha=0.00001f;
						skillbox.UIWidget().alpha=0.00001f;
						movebg1.UIWidget().alpha=0.00001f;
						movebg.UIWidget().alpha=0.00001f;
						stop01.collider.enabled=false;
						showMsg(GameContextModel.txt_tutorial_welcome);
						UFDispatcher.RunCoroutine(doLeftMove());
					}
				}else  if(AIContext.Instance.MissionID=="MissionInfo_02"){
					// Waits three frames, so the scene searches below run three frames after the
					// screen event.
					yield return null;
					yield return null;
					yield return null;
					//收集
					if(!isCollectDoing){
						isCollectDoing=true;
						showMsg(GameContextModel.txt_tutorial_collect);
						UFDispatcher.RunCoroutine(doCollect());
					}else{
						//拖完了，没有真正被消灭的时参数为Index=0
						TrashManager trash=GameObject.FindObjectsOfType(typeof(TrashManager)).Cast<TrashManager>().Where(e=>e.Index==0).FirstOrDefault();
						if(trash!=null && trash.enabled){
							stopArrowLoop=false;
							useMainCamera=true;
							arrowIsFollow=true;
							arrowTargetOffset=new Vector2(0,0.2f);							
							arrowTarget=trash.gameObject;
						}
					}

				}else  if(AIContext.Instance.MissionID=="MissionInfo_03"){
					yield return null;
					yield return null;
					yield return null;
					GameObject stop01=GameObject.Find("UIRoot/UI_shooting01/panel01/stop01");
					//保卫
					if(!isProtectDoing){
						isProtectDoing=true;
						showMsg(GameContextModel.txt_tutorial_protect);
						UFDispatcher.RunCoroutine(doProtect());	
						stop01.collider.enabled=false;					
					}else{
						RobotManager robot=GameObject.FindObjectsOfType(typeof(RobotManager)).Cast<RobotManager>().First();
						// isProtectDid becomes true when doProtect finishes, so after that the
						// robot is no longer re-targeted.
						if(!isProtectDid){
							stopArrowLoop=false;
							useMainCamera=true;
							arrowIsFollow=true;
							arrowTargetOffset=new Vector2(0,0.2f);							
							arrowTarget=robot.gameObject;
						}
					}

				}
				yield return UFDispatcher.RunCoroutine(Next(payload));	
				yield break;
			case "Action_HandleViewInside_UI_pause01":
				arrowTarget=null;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Sent right before a scene load. Raising both stop flags makes the arrow and finger
			// loops exit on their next frame, and their running flags then drop to false.
			case "Action_BeforeLoading":
				stopArrowLoop=true;
				stopFingerLoop=true;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Also clears fingerTarget, so a running finger loop hides the finger here as well.
			case "Action_HandleViewInside_UI_box01":
				arrowTarget=null;
				arrowIsFollow=false;
				arrowTargetUsePath=false;
				fingerTarget=null;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// Result screen: the first result after the main tutorial swaps the normal buttons for
			// the go-shop button. A later loss, while og_result is false, points the arrow at the
			// upgrade button once.
			case "Action_HandleViewInside_UI_failandsuccess01":
				try{
					Debug.Log("###GameContextModel.Instance.tut_fail_is_finish:"+GameContextModel.Instance.tut_fail_is_finish);
					Debug.Log("###GameContextModel.Instance.tut_main_is_finish:"+GameContextModel.Instance.tut_main_is_finish);
					arrowTarget=null;
					//野外的第一关，原来是第二关
					if(!GameContextModel.Instance.tut_main_is_finish){

						FlurryLogger.Instance.Tutorial_Complete(FlurryType.Tut_Complete.ToString());

						// The balance buttons drop to alpha 0.001. The go-shop button is anchored
						// to their container and reparented under the balance root, so it takes
						// their place on screen.
						BalanceUIHolder.Instance.buttons.UIWidget().alpha=0.001f;


						getGoShop().Show();
						getGoShop().GetCachedComponent<UIAnchor>().container=BalanceUIHolder.Instance.buttons;
						getGoShop().transform.parent=BalanceUIHolder.Instance.GetRoot().transform;
						// Tapping it stops the hint loops through Action_BeforeLoading, then loads
						// the Menu scene with UI_main01.
						UIEventListener.Get(getGoShop()).onClick=delegate {
							UFAction action=new UFAction("Action_BeforeLoading");
							action.PriorityHigh().Dispatch();
							UFAction loadingAction=new UFAction("Action_Loading");
							loadingAction.AddProp("showAfterLoading","UI_main01").AddProp("sceneName","Menu").AddProp("useTap",false).AddProp("isInGame",false).PriorityHigh().Dispatch();
						};

						// Marks the main tutorial finished and sets st_finish_tutorial to 1 while
						// setting up the button, before any tap.
						GameContextModel.Instance.tut_main_is_finish=true;
						GameContextModel.Instance.st_finish_tutorial=1;

					}else  if(!GameContextModel.Instance.tut_fail_is_finish && !GameContextModel.Instance.og_result){
						stopArrowLoop=false;
						if(!runningArrowLoop){
							UFDispatcher.RunCoroutine(showArrowWithStory());
						}
						arrowTargetUsePath=false;
						useMainCamera=false;
						arrowIsFollow=true;
						getFinger().Hide();
						getMsgBox().Hide();
						arrowTarget=GameObject.Find("UIRoot/UI_failandsuccess01").FindChild("upgrade");
						// The hook is added with += on the upgrade button, so the button's own
						// action still runs; the hook only removes the arrow and circle.
						UIEventListener.Get(arrowTarget).onClick+= delegate {
							getArrow().Hide();
							getCircle().Hide();
							arrowTarget=null;
						};
						Debug.Log("####arrowTarget:"+arrowTarget);
						arrowTargetOffset=new Vector3(0,0.05f);
						// Zeroing the bobbing offsets does not affect this step, because
						// arrowIsFollow is true and follow mode uses arrowTargetOffset only.
						arrowTargetFromOffset=Vector3.zero;
						arrowTargetToOffset=Vector3.zero;
						getArrow().transform.eulerAngles=new Vector3(0,0,0);
						GameContextModel.Instance.tut_fail_is_finish=true;
					}
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			case "Action_HandleViewInside_UI_cash01":
				try{
					arrowTarget=null;
					arrowTargetUsePath=false;
					// Checks the field directly instead of calling getFinger, so no finger is
					// spawned just to be hidden.
					if(finger){
						getFinger().Hide();
					}
					GameContextModel.Instance.tut_weapon_replace_is_finish=true;
				}catch(System.Exception e){
					Debug.Log (e);
				}
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			// The achievements, daily, limited-offer and settings screens each clear the arrow and
			// its path mode. The arrow loop keeps running, but hides the arrow.
			case "Action_HandleViewInside_UI_achiev01":
				arrowTarget=null;
				arrowTargetUsePath=false;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			case "Action_HandleViewInside_UI_daliy01":
				arrowTarget=null;
				arrowTargetUsePath=false;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;

			case "Action_HandleViewInside_UI_limitedtimeoffer01":
				arrowTarget=null;
				arrowTargetUsePath=false;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;
			case "Action_HandleViewInside_UI_setting01":
				arrowTarget=null;
				arrowTargetUsePath=false;
				yield return UFDispatcher.RunCoroutine(Next(payload));
				yield break;




		}
        // Action types without a case reach here and are forwarded unchanged.
        yield return UFDispatcher.RunCoroutine(Next(payload));
    }

	/// <summary>
	/// Each get* method spawns its prefab on first use and parents it under UIRoot/Other. The
	/// !field test uses Unity's object truth check, so a reference destroyed by a scene change
	/// counts as missing and is spawned again.
	/// </summary>
	private GameObject getGoShop(){
		if(!goshop){
			goshop=_Spawner.Spawn("UIPart/goshop");
			goshop.transform.parent=GameObject.Find("UIRoot/Other").transform;
		}
		return goshop;
	}
	private GameObject getMsgBox(){
		if(!msgbox){
			msgbox=_Spawner.Spawn("UIPart/tutmsgbox");
			msgbox.transform.parent=GameObject.Find("UIRoot/Other").transform;
		}
		return msgbox;
	}
	private GameObject getBorderbox(){
		if(!borderbox){
			borderbox=_Spawner.Spawn("UIPart/borderbox");
			borderbox.transform.parent=GameObject.Find("UIRoot/Other").transform;
		}
		return borderbox;
	}
	/// <summary>
	/// Writes the text into the box's txtmsg label before showing it, so the box never appears with
	/// the previous step's text.
	/// </summary>
	private void showMsg(string msg){
		getMsgBox().FindChild("txtmsg").UILabel().text=msg;
		getMsgBox().Show();
	}
	
	private GameObject getBg(){
		if(!bg){
			bg=_Spawner.Spawn("UIPart/bg");
			bg.transform.parent=GameObject.Find("UIRoot/Other").transform;
		}
		return bg;
	}
	private GameObject getSkip(){
		if(!skip){
			skip=_Spawner.Spawn("UIPart/skip");
			skip.transform.parent=GameObject.Find("UIRoot/Other").transform;
		}
		return skip;
	}
	
	private GameObject getArrow(){
		if(!arrow){
			arrow=_Spawner.Spawn("UIPart/arrow");
			arrow.transform.parent=GameObject.Find("UIRoot/Other").transform;
		}
		return arrow;
	}
	private GameObject getFinger(){
		if(!finger){
			finger=_Spawner.Spawn("UIPart/finger");
			finger.transform.parent=GameObject.Find("UIRoot/Other").transform;
		}
		return finger;
	}
	private GameObject getCircle(){
		if(!circle){
			circle=_Spawner.Spawn("UIPart/circle");
			circle.transform.parent=GameObject.Find("UIRoot/Other").transform;
		}
		return circle;
	}

	#region miscdo

	/// <summary>
	/// Collect step: after two seconds it hides the message, points a follow arrow at the trash
	/// with Index 0 using the main camera, and starts an arrow loop. It then polls every frame
	/// until that trash is disabled or destroyed, and finally clears the arrow and records the
	/// collect step.
	/// </summary>
	private IEnumerator doCollect(){

		yield return new SimpleWaitForSeconds(2f);
		TrashManager trash=null;
		try{
			getMsgBox().Hide();
			// If no trash has Index 0, First throws and the catch logs it. trash stays null, so
			// the wait loop below ends at once and the step is still recorded as finished.
			trash=GameObject.FindObjectsOfType(typeof(TrashManager)).Cast<TrashManager>().Where(e=>e.Index==0).First();
			stopArrowLoop=false;
			useMainCamera=true;
			arrowTarget=trash.gameObject;
			arrowIsFollow=true;
			arrowTargetOffset=new Vector2(0,0.2f);
			UFDispatcher.RunCoroutine(showArrowWithStory());
		}catch(System.Exception e){
			Debug.Log (e);
		}
		while(trash!=null && trash.enabled){
			yield return null;
		}
		arrowTarget=null;
		GameContextModel.Instance.tut_collect_is_finish=true;
	}
	/// <summary>
	/// Protect step: points the arrow at the first RobotManager found for five seconds. It then
	/// sets isProtectDid, hides the message, clears the arrow and turns the pause button's collider
	/// back on.
	/// </summary>
	private IEnumerator doProtect(){

		try{
			RobotManager robot=GameObject.FindObjectsOfType(typeof(RobotManager)).Cast<RobotManager>().First();
			stopArrowLoop=false;
			useMainCamera=true;
			arrowTarget=robot.gameObject;
			arrowIsFollow=true;
			arrowTargetOffset=new Vector2(0,0.2f);
			UFDispatcher.RunCoroutine(showArrowWithStory());
		}catch(System.Exception e){
			Debug.Log (e);
		}
		yield return new SimpleWaitForSeconds(5f);
		try{
			isProtectDid=true;
			getMsgBox().Hide();
			arrowTarget=null;
			GameObject stop01=GameObject.Find("UIRoot/UI_shooting01/panel01/stop01");
			if(stop01){
				stop01.collider.enabled=true;
			}
		}catch(System.Exception e){
			Debug.Log (e);
		}
	}
	#endregion
	#region 野外第一关(原第二关)
	/// <summary>
	/// 左移动提示
	/// </summary>
	/// <returns>The left move.</returns>
	private IEnumerator doLeftMove(){
		// Two seconds after the welcome message, this step reveals the left stick and starts both
		// hint loops. The finger then circles the stick while the left-stick message is shown.
		yield return new SimpleWaitForSeconds(2f);
		try{
			FlurryLogger.Instance.Tutorial_Complete(FlurryType.Tut_Begin.ToString());
			FlurryLogger.Instance.Tutorial_start(FlurryType.Tut_Move.ToString());
			GameObject movebg=GameObject.Find("UIRoot/UI_shooting01/panel02/movebg");
			movebg.UIWidget().alpha=1f;
			stopFingerLoop=false;
			UFDispatcher.RunCoroutine(showFingerRotate());
			stopArrowLoop=false;
			UFDispatcher.RunCoroutine(showArrowWithStory());
			showMsg(GameContextModel.txt_tutorial_left_stick);
			fingerTarget=movebg;
			// The finger is tilted -30 degrees and offset (0.02, 0.03) of the screen from the
			// stick's centre.
			getFinger().transform.eulerAngles=new Vector3(0,0,-30);
			fingerOffset=new Vector2(0.02f,0.03f);
			// doLeft is captured by the press handler below. The handler stays attached after the
			// first press, so this flag turns later presses into no-ops.
			bool doLeft=false;
			GameObject handle=fingerTarget.FindChild("move01");
			// The first press on move01 hides the message and the finger, sets Tut_IsLeft, and
			// starts doRightMove.
			UIEventListener.Get(handle).onPress += delegate(GameObject go, bool state) {
				if(!doLeft){
					getMsgBox().Hide();
					fingerTarget=null;
					UFDispatcher.RunCoroutine(doRightMove());	
					doLeft=true;
					GameContextModel.Instance.Tut_IsLeft=true;
				}
			};
		}catch(System.Exception e){
			Debug.Log (e);
		}

	}
	/// <summary>
	/// Runs once per frame until stopArrowLoop is set. Each frame it reads the shared target
	/// fields, so other code only needs to change those fields. Both cameras are captured once at
	/// start; later camera changes are not seen by this loop.
	/// </summary>
	private IEnumerator showArrowWithStory(){
		runningArrowLoop=true;
		Camera uicamera=GameObject.Find("Camera").camera;
		Camera mainCamera=Camera.main;
		Camera camera=null;
		while(!stopArrowLoop){
			if(useMainCamera){
				camera=mainCamera;
			}else{
				camera=uicamera;
			}
			// Path mode takes priority over arrowTarget. When the path matches nothing, the arrow
			// and circle hide for that frame.
			if(arrowTargetUsePath){
				GameObject go=GameObject.Find(arrowTargetpath);
				if(go){
					getArrow().Show();
					getCircle().Show();
					if(arrowIsFollow){
						//箭头跟随
						getArrow().GetCachedComponent<TweenUIAnchor>().enabled=false;
						Vector3 offset=getArrow().GetCachedComponent<TweenVector3>().current;
						Vector3 screenPos=camera.WorldToScreenPoint(go.transform.position);
						getArrow().GetCachedComponent<UIAnchor>().relativeOffset=new Vector2(screenPos.x/Screen.width, screenPos.y/Screen.height)+arrowTargetOffset;
						getArrow().GetCachedComponent<UIAnchor>().relativeOffset+=new Vector2(offset.x,offset.y);
						// The circle is placed on the target's world position directly, without
						// any screen-space offset.
						getCircle().transform.position=go.transform.position;
					}else{
						//只做来回运动，不再跟随				
						Vector3 offset=getArrow().GetCachedComponent<TweenVector3>().current;
						Vector3 screenPos=camera.WorldToScreenPoint(go.transform.position);						
						// Bobbing mode re-enables TweenUIAnchor and refreshes its ends on every
						// frame. A target at (0.5, 0.5) with offsets (0.03, 0.03) and (0.1, 0.1)
						// swings between (0.53, 0.53) and (0.6, 0.6).
						getArrow().GetCachedComponent<TweenUIAnchor>().enabled=true;						
						getArrow().GetCachedComponent<TweenUIAnchor>().from=new Vector2(screenPos.x/Screen.width, screenPos.y/Screen.height)+arrowTargetFromOffset;
						getArrow().GetCachedComponent<TweenUIAnchor>().to=new Vector2(screenPos.x/Screen.width, screenPos.y/Screen.height)+arrowTargetToOffset;
						getCircle().transform.position=go.transform.position;
					}
				}else{
					getArrow().Hide();
					getCircle().Hide();
				}
			}else if (arrowTarget){
				if(arrowIsFollow){					
					getArrow().Show();
					getCircle().Show();
					getArrow().GetCachedComponent<TweenUIAnchor>().enabled=false;
					Vector3 offset=getArrow().GetCachedComponent<TweenVector3>().current;
					Vector3 screenPos=camera.WorldToScreenPoint(arrowTarget.transform.position);
					getArrow().GetCachedComponent<UIAnchor>().relativeOffset=new Vector2(screenPos.x/Screen.width, screenPos.y/Screen.height)+arrowTargetOffset;
					getArrow().GetCachedComponent<UIAnchor>().relativeOffset+=new Vector2(offset.x,offset.y);
					getCircle().transform.position=arrowTarget.transform.position;
				}else{
					getArrow().Show();
					getCircle().Show();
					//只做来回运动，不再跟随				
					Vector3 offset=getArrow().GetCachedComponent<TweenVector3>().current;
					Vector3 screenPos=camera.WorldToScreenPoint(arrowTarget.transform.position);						
					getArrow().GetCachedComponent<TweenUIAnchor>().enabled=true;						
					getArrow().GetCachedComponent<TweenUIAnchor>().from=new Vector2(screenPos.x/Screen.width, screenPos.y/Screen.height)+arrowTargetFromOffset;
					getArrow().GetCachedComponent<TweenUIAnchor>().to=new Vector2(screenPos.x/Screen.width, screenPos.y/Screen.height)+arrowTargetToOffset;
					getCircle().transform.position=arrowTarget.transform.position;
				}
			}else{
				getArrow().Hide();
				getCircle().Hide();
			}
			yield return null;
		}
		runningArrowLoop=false;
	}

	/// <summary>
	/// Moves the finger with its UIAnchor and disables its position and scale tweens, so the drag
	/// hint from the weapon screen does not fight this loop.
	/// </summary>
	private IEnumerator showFingerRotate(){
		getFinger().GetCachedComponent<UIAnchor>().enabled=true;
		getFinger().GetCachedComponent<TweenPosition>().enabled=false;
		getFinger().GetCachedComponent<TweenScale>().enabled=false;
		float t=0;
		runningFingerLoop=true;
		while(!stopFingerLoop){
			if(fingerTarget){
				getFinger().Show();
				// t drops by 0.03 per frame, so one full circle takes about 209 frames (2π /
				// 0.03).
				t-=0.03f;
				Vector3 screenPos=UICamera.currentCamera.WorldToScreenPoint(fingerTarget.transform.position);
				Vector2 screenPos2=new Vector2(screenPos.x/Screen.width, screenPos.y/Screen.height)+fingerOffset;
				// The circle is added to the target's normalized position plus fingerOffset. The
				// cosine is scaled by height/width so both axes span 0.1 of the screen height: on
				// 1920x1080, x amplitude is 0.1 × 1080/1920 = 0.05625 of the width, which is 108
				// px, the same as the y amplitude.
				getFinger().GetCachedComponent<UIAnchor>().relativeOffset=screenPos2+ (new Vector2(Mathf.Cos(t)/Screen.width*Screen.height,Mathf.Sin(t)))*0.1f;
			}else{
				getFinger().Hide();
			}
			yield return null;
		}
		runningFingerLoop=false;
	}

	/// <summary>
	/// Right-stick step: two seconds after the left press it reveals the right stick and moves the
	/// finger there, mirrored by a 180-degree Y rotation and a negative x offset. The first press
	/// on move02 starts doChangeGun.
	/// </summary>
	private IEnumerator doRightMove(){
		yield return new SimpleWaitForSeconds(2f);
		try{
			FlurryLogger.Instance.Tutorial_Complete(FlurryType.Tut_Move.ToString());
			FlurryLogger.Instance.Tutorial_start(FlurryType.Tut_Shooting.ToString());
			showMsg(GameContextModel.txt_tutorial_right_stick);
			GameObject movebg1=GameObject.Find("UIRoot/UI_shooting01/panel02/movebg1");
			movebg1.UIWidget().alpha=1f;
			fingerTarget=movebg1;
			getFinger().transform.eulerAngles=new Vector3(0,180f,-30);
			fingerOffset=new Vector2(-0.02f,0.03f);
			bool doRight=false;
			GameObject handle=fingerTarget.FindChild("move02");
			UIEventListener.Get(handle).onPress += delegate(GameObject go, bool state) {
				if(!doRight){
					getMsgBox().Hide();
					fingerTarget=null;
					UFDispatcher.RunCoroutine(doChangeGun());
					doRight=true;
				}
			};
		}catch(System.Exception e){
			Debug.Log (e);
		}
	}
	/// <summary>
	/// Waits every frame until Tut_Group1Dead is set, then one more second. It then shows the gun
	/// switch, hides both sticks, and bobs the arrow over changebullets using the UI camera.
	/// </summary>
	private IEnumerator doChangeGun(){
		while(!GameContextModel.Instance.Tut_Group1Dead){
			yield return null;
		}
		yield return new SimpleWaitForSeconds(1f);
		try{
			FlurryLogger.Instance.Tutorial_Complete(FlurryType.Tut_Shooting.ToString());
			FlurryLogger.Instance.Tutorial_start(FlurryType.Tut_Change_Gun.ToString());
			bool doChangeWeapon=false;
			showMsg(GameContextModel.txt_tutorial_change_weapon);
			GameObject changegun=GameObject.Find("UIRoot/UI_shooting01/changegun");
			GameObject movebg=GameObject.Find("UIRoot/UI_shooting01/panel02/movebg");
			GameObject movebg1=GameObject.Find("UIRoot/UI_shooting01/panel02/movebg1");
			changegun.UIWidget().alpha=1f;
			movebg.UIWidget().alpha=0.00001f;
			movebg1.UIWidget().alpha=0.00001f;
			GameObject  changebullets=GameObject.Find("UIRoot/UI_shooting01/changegun/changebullets");
			arrowTarget=changebullets;
			arrowIsFollow=false;
			useMainCamera=false;
			arrowTargetUsePath=false;
			arrowTargetFromOffset=new Vector2(0,0.03f);
			arrowTargetToOffset=new Vector2(0,0.1f);
			getArrow().transform.eulerAngles=Vector3.zero;
			// The first press restores both sticks, swaps in the kill-all message, removes the
			// arrow, sets Tut_IsChangeGun and starts doUseSupport.
			UIEventListener.Get(changebullets).onPress += delegate(GameObject go, bool state) {
				if(!doChangeWeapon){
					showMsg(GameContextModel.txt_tutorial_kill_all);
					arrowTarget=null;
					doChangeWeapon=true;
					movebg.UIWidget().alpha=1f;
					movebg1.UIWidget().alpha=1f;
					FlurryLogger.Instance.Tutorial_Complete(FlurryType.Tut_Change_Gun.ToString());
					UFDispatcher.RunCoroutine(doUseSupport());
					GameContextModel.Instance.Tut_IsChangeGun=true;
				}
			};
		}catch(System.Exception e){
			Debug.Log (e);
		}
	}

	/// <summary>
	/// Waits until Tut_Group2Dead is set, then lowers the hero's Hp by 100. After one second it
	/// outlines the health bar with the border box and leaves only skill01 visible, with the arrow
	/// on its button.
	/// </summary>
	private IEnumerator doUseSupport(){
		while(!GameContextModel.Instance.Tut_Group2Dead){
			yield return null;
		}
		//假装他加血
		AIContext.Instance.Hero.GetCachedComponent<BattleAgent>().BaseData.Hp-=100;
		yield return new SimpleWaitForSeconds(1f);
		try{
			FlurryLogger.Instance.Tutorial_start(FlurryType.Tut_Recovery.ToString());
			GameObject changegun=GameObject.Find("UIRoot/UI_shooting01/changegun");
			GameObject stop01=GameObject.Find("UIRoot/UI_shooting01/panel01/stop01");
			GameObject skillbox=GameObject.Find("UIRoot/UI_shooting01/panel02/skillbox");
			GameObject movebg=GameObject.Find("UIRoot/UI_shooting01/panel02/movebg");
			GameObject movebg1=GameObject.Find("UIRoot/UI_shooting01/panel02/movebg1");
			GameObject skill01=GameObject.Find("UIRoot/UI_shooting01/panel02/skillbox/skill01");
			GameObject skill02=GameObject.Find("UIRoot/UI_shooting01/panel02/skillbox/skill02");
			GameObject p1blood01=GameObject.Find("UIRoot/UI_shooting01/panel01/p1blood01");
			Vector3 screenPos=UICamera.currentCamera.WorldToScreenPoint(p1blood01.transform.position);
			// The border box anchor takes the health bar's screen position divided by screen size,
			// so it sits over p1blood01 at any resolution.
			getBorderbox().GetCachedComponent<UIAnchor>().relativeOffset=new Vector2(screenPos.x/Screen.width, screenPos.y/Screen.height);
			getBorderbox().Show();
			changegun.UIWidget().alpha=0.00001f;
			movebg.UIWidget().alpha=0.00001f;
			movebg1.UIWidget().alpha=0.00001f;
			skillbox.UIWidget().alpha=1f;
			skill01.UIWidget().alpha=1f;
			skill02.UIWidget().alpha=0.00001f;
			arrowTarget=skill01.FindChild("skillbt01");
			bool doSupport=false;
			showMsg(GameContextModel.txt_tutorial_use_heal);
			// The first press on skillbt01 removes the border box and the arrow, restores every
			// hidden control, sets Tut_IsSupport, logs completion and starts doGoGate.
			UIEventListener.Get(arrowTarget).onPress += delegate(GameObject go, bool state) {
				if(!doSupport){
					getBorderbox().Hide();
					arrowTarget=null;
					doSupport=true;
					changegun.UIWidget().alpha=1f;
					skillbox.UIWidget().alpha=1f;
					movebg1.UIWidget().alpha=1f;
					movebg.UIWidget().alpha=1f;
					skill02.UIWidget().alpha=1f;
					GameContextModel.Instance.Tut_IsSupport=true;
					FlurryLogger.Instance.Tutorial_Complete(FlurryType.Tut_Recovery.ToString());
					UFDispatcher.RunCoroutine(doGoGate());
				}
			};
		
		}catch(System.Exception e){
			Debug.Log (e);
		}
	}
	//去传送门
	private IEnumerator doGoGate(){
		// Shows the gate message for three seconds and then hides the box; this is the last step
		// of the chain.
		showMsg(GameContextModel.txt_tutorial_next_gate);
		yield return new SimpleWaitForSeconds(3f);
		getMsgBox().Hide();
	}


	#endregion
}
