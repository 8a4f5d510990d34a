/*
 * Keeps NGUI screens in a url-keyed registry and switches between them from a coroutine that
 * checks every frame. Start gives each view its scene object, fires OnPostAwake callbacks, hides
 * every screen and starts MainLoop. Go only records a target. MainLoop later closes the open
 * screens for a Window, or lays a Dialog over them, then fades the screen in and fires OnIntent,
 * OnPostClose and OnPostOpen callbacks along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIDispatcher : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so Instance and RunCoroutine see null until a dispatcher has woken.
	/// </summary>
	private static UIDispatcher instance;
	public static UIDispatcher Instance {
		get {
			return instance;
		}
	}

	private GameObject uiRoot;

	UIIntent currentUIIntent;
	UIIntent goUIIntent;

	//uistack
	Dictionary<string, UIView> urlToUIView = new Dictionary<string, UIView>();
	Stack<string> uiStack = new Stack<string>();

	public static string UIMissionUrl = "UI_mission01";
	public static string UIMainUrl = "UI_main01";
	public static string UISkillUrl = "UI_skill01";
	public static string UIWeaponUrl = "UI_weapon01";

	List<UICallback> uiCallback = new List<UICallback> ();


	/// <summary>
	/// Throws KeyNotFoundException for a url that Start has not registered.
	/// </summary>
	public UIView GetUIView(string url){
		return urlToUIView [url];
	}

	void Awake()
	{
		uiRoot = GameObject.Find("UIRoot");

		instance = this;
	}

	/// <summary>
	/// gameObject is set before OnAwake because the views' OnAwake looks up their child buttons
	/// through it; a repeated url replaces the earlier view.
	/// </summary>
	void add(GameObject go, string url, UIView view){
		view.gameObject = go; 
		view.OnAwake ();
		urlToUIView [url] = view;
	}

	void Start () {
		add (uiRoot.FindChild(UIMissionUrl), UIMissionUrl, new UIViewMission());
		add (uiRoot.FindChild(UIMainUrl), UIMainUrl, new UIViewMain());
		add (uiRoot.FindChild(UISkillUrl), UISkillUrl, new UIViewSkill());
		add (uiRoot.FindChild(UIWeaponUrl), UIWeaponUrl, new UIViewWeapon());


		// Only callbacks registered before Start runs get their OnPostAwake call.
		urlToUIView.ToList ().ForEach (e => {
			uiCallback.Where(x => x.Url == e.Key && x.CallbackType == UICallbackType.OnPostAwake).ToList().ForEach(x => {
				if(x != null) x.Callback(x.Url);
			});
		});

		urlToUIView.Values.ToList ().ForEach (e => {
			e.gameObject.Hide (); 
		});

		StartCoroutine (MainLoop ());
	}

	IEnumerator MainLoop(){
		while(true){
			// && binds tighter than ||, so a switch happens when a pending intent names a
			// different url than the current one, or when there is no current intent yet.
			// goUIIntent is never cleared, and this url comparison keeps it from firing again
			// every frame; a Go to the url already current is ignored, even with another view
			// type.
			if(goUIIntent != null && currentUIIntent != null && currentUIIntent.url != goUIIntent.url || goUIIntent != null && currentUIIntent == null ){
				// Intents set while a fade is still yielding overwrite one another, and only the
				// last one is handled.
				currentUIIntent = goUIIntent;

				uiCallback.Where(x => x.Url == currentUIIntent.url && x.CallbackType == UICallbackType.OnIntent).ToList().ForEach(x => {
					if(x != null) x.Callback(currentUIIntent.url);
				});



				// A Window replaces everything open; a view type other than Window or Dialog only
				// updates the current intent and fires OnIntent.
				if(currentUIIntent.uiViewType ==  UIViewType.Window){

					// Stack enumeration runs top-first, so the last opened dialog closes first.
					uiStack.ToList ().ForEach(e => {
						urlToUIView[e].OnClose();
						urlToUIView[e].gameObject.Hide();

						uiCallback.Where(x => x.Url == e && x.CallbackType == UICallbackType.OnPostClose).ToList().ForEach(x => {
							if(x != null) x.Callback(x.Url);
						});
					});

					//clear
					uiStack.Clear();

					//show it 
					currentUIIntent.url.Log();
					urlToUIView[currentUIIntent.url].gameObject.Show();

					// OnOpen and the push wait until the fade has finished.
					yield return StartCoroutine(alphaAnim(urlToUIView[currentUIIntent.url].gameObject.UIPanel()));

					urlToUIView[currentUIIntent.url].OnOpen();
					uiStack.Push(currentUIIntent.url);

					uiCallback.Where(e => e.Url == currentUIIntent.url && e.CallbackType == UICallbackType.OnPostOpen).ToList().ForEach(e => {
						if( e != null) e.Callback(e.Url);
					});

				}
				else if(currentUIIntent.uiViewType == UIViewType.Dialog){
					urlToUIView[currentUIIntent.url].gameObject.Show();
					yield return StartCoroutine(alphaAnim(urlToUIView[currentUIIntent.url].gameObject.UIPanel()));
					urlToUIView[currentUIIntent.url].OnOpen();
					uiStack.Push(currentUIIntent.url);

					uiCallback.Where(e => e.Url == currentUIIntent.url && e.CallbackType == UICallbackType.OnPostOpen).ToList().ForEach(e => {
						if( e!= null ) e.Callback(e.Url);
					});
				}
			}
			yield return null;
		}
	}

	public void Go(UIIntent intent){
		goUIIntent = intent;
	}

	public void RegisterUICallback(UICallback callback){
		uiCallback.Add (callback);
	}

	IEnumerator alphaAnim(UIPanel panel){
		// Box colliders are off during the fade, so the screen's buttons take no clicks until it
		// is fully visible.
		panel.GetComponentsInChildren<BoxCollider> ().ToList ().ForEach (e => {
			e.enabled = false;
		});
		panel.alpha = 0.0f;
		// Alpha rises by 0.02 per frame, about 50 frames from 0.02 to 1.0; the assignment after
		// the loop sets exactly 1 because the float steps need not land on it.
		for(var t = 0.02f; t <= 1.0f; t += 0.02f){
			panel.alpha = t;
			yield return null;
		}
		panel.alpha = 1.0f;
		panel.GetComponentsInChildren<BoxCollider> ().ToList ().ForEach (e => {
			e.enabled = true;
		});
	}

	/// <summary>
	/// Lets code outside a MonoBehaviour, such as the view classes, run coroutines on the
	/// dispatcher.
	/// </summary>
	public static void RunCoroutine(IEnumerator ie){
		instance.StartCoroutine (ie);
	}
}

[Serializable]
public class UIIntent {
	public string url;
	public UIViewType uiViewType;

	public static UIIntent Create(string url, UIViewType viewType = UIViewType.Window){
		var intent = new UIIntent ();
		intent.url = url;
		intent.uiViewType = viewType;
		return intent;
	}

	/// <summary>
	/// Only records the intent; the switch happens on a later frame in MainLoop.
	/// </summary>
	public void Go(){
		UIDispatcher.Instance.Go (this);
	}
}

public abstract class UIView {
	public GameObject gameObject ;

	public abstract void OnAwake();

	public abstract void OnOpen();

	public abstract void OnClose();
}

public class UICallback {
	public string Url;
	public Action<string> Callback;
	public UICallbackType CallbackType;

	public UICallback(string url, Action<string> callback, UICallbackType type){
		Url = url;
		Callback = callback;
		CallbackType = type;
	}
}

public class DefaultUIView : UIView{
	public override void OnAwake ()
	{
	}

	public override void OnOpen ()
	{
	}

	public override void OnClose ()
	{
	}
}

//==========================
// UIMain
//========================
public class UIViewMain : UIView{
	public override void OnAwake ()
	{
	}

	public override void OnOpen ()
	{
	}

	public override void OnClose ()
	{
	}
}

//==========================
// UIMissionUrl
//========================
public class UIViewMission : UIView{
	public override void OnAwake ()
	{
		// back01 returns to the main screen as a Window, which closes this one.
		var back = gameObject.FindChild ("back01");
		UIEventListener.Get (back).onClick = (go) => {
			UIIntent.Create(UIDispatcher.UIMainUrl, UIViewType.Window).Go();
		};


		var start = gameObject.FindChild("start01");
		var mission_name = gameObject.FindChild("txtday01");
		// Stores the txtday01 label text as the mission id and starts loading the Main scene
		// asynchronously. It then hides this screen directly, without OnClose and without removing
		// it from uiStack.
		UIEventListener.Get (start).onClick  = (go) => {
			TestDataManager.Instance.MissionID = mission_name.UILabel().text;
			TestDataManager.Instance.IsAuto = false;
			UnityEngine.Application.LoadLevelAsync ("Main");

			gameObject.Hide();
		};


	}

	public override void OnOpen ()
	{
	}

	public override void OnClose ()
	{
	}
}


//==========================
// UISkillUrl
//========================
public class UIViewSkill : UIView{
	public override void OnAwake ()
	{
		var back = gameObject.FindChild ("back01");
		UIEventListener.Get (back).onClick = (go) => {
			UIIntent.Create(UIDispatcher.UIMainUrl, UIViewType.Window).Go();
		};
	}

	public override void OnOpen ()
	{
	}

	public override void OnClose ()
	{
	}
}

//==========================
// UIWeaponUrl
//========================
public class UIViewWeapon : UIView{
	public override void OnAwake ()
	{
		var back = gameObject.FindChild ("back01");
		UIEventListener.Get (back).onClick = (go) => {
			UIIntent.Create(UIDispatcher.UIMainUrl, UIViewType.Window).Go();
		};
	}

	public override void OnOpen ()
	{
	}

	public override void OnClose ()
	{
	}
}
