/*
 * Routes screen actions through a stack of visible layers. Execute first copies each action's
 * props into the bound fields. It then rebuilds uiStack: a window replaces the whole stack, and a
 * dialog goes on top of it. showTop hides every registered screen that is not on the stack and
 * shows the rest at rising panel depths. The action then goes on to the next middleware as
 * Action_HandleViewInside_ plus the screen name. Last, EmitChange copies the bound fields into
 * props and runs each listener in turn. A separate history stack drives the back action, and the
 * loading action swaps scenes while listeners redraw progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class UIRouter : UFMiddleware
{
    private static UIRouter instance;

    /// <summary>
    /// Listeners are keyed by a GUID token string. callbacksArray stays null until the first
    /// listener is added, and until then emitChange does nothing at all.
    /// </summary>
    private Dictionary<string, Func<Dictionary<string, object>, IEnumerator>> callbacks = new Dictionary<string, Func<Dictionary<string, object>, IEnumerator>>();
    private KeyValuePair<string, Func<Dictionary<string, object>, IEnumerator>>[] callbacksArray;

    /// <summary>
    /// One dictionary is reused for every emit: it receives the bound field values and is the
    /// object handed to each listener.
    /// </summary>
    private Dictionary<string, object> props = new Dictionary<string, object>();

    [Binding]
    private string showAfterLoading;

    [Binding]
    private bool isShowTips;

    [Binding]
    private bool isShowCurrentProgress;

    [Binding]
    private bool isShowTapToStart;

    [Binding]
    private string tips;

    [Binding]
    private string currentProgress;

    /// <summary>
    /// Scene that Action_Loading loads after the Over scene.
    /// </summary>
    [Binding]
    private string sceneName;

    /// <summary>
    /// Name of the screen the current action targets. LoadingUIHolder reads it to ignore taps while
    /// the shooting screen is shown.
    /// </summary>
    [Binding]
    public string currentShow;

    [Binding]
    private bool isInGame;

    /// <summary>
    /// When true, Action_Loading ends on the loading screen with the tap prompt instead of opening
    /// showAfterLoading.
    /// </summary>
    [Binding]
    private bool useTap;

    [Binding]
    private bool isIntoGame;

    [Binding]
    private bool isRecordHistroy = false;

    [Binding]
    private bool isNotTimeScaleZore = false;

    [Binding]
    private UIType currentUIType;

    /// <summary>
    /// Visible layers, with the frontmost on top. Window actions reset it to a single entry, and
    /// dialogs stack above that entry.
    /// </summary>
    [Binding]
    private Stack<string> uiStack = new Stack<string>();
    /// <summary>
    /// Back history of screen name and type, kept apart from uiStack. recordHistroy trims it rather
    /// than pushing a duplicate name.
    /// </summary>
    private Stack<Tuple<string, UIType>> uiHistory = new Stack<Tuple<string, UIType>>();

    private Dictionary<string, UFUIHolder> holders = new Dictionary<string, UFUIHolder>();

    /// <summary>
    /// Scene names each screen belongs to. ReInit uses this to pick the screens for the loaded
    /// scene.
    /// </summary>
    private Dictionary<string, List<string>> scenes = new Dictionary<string, List<string>>();

    public UIRouter()
    {
    }

    public static UIRouter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UIRouter();
            }
            return instance;
        }
    }

    /// <summary>
    /// Adding the same delegate again returns its existing token instead of adding a second entry.
    /// Delegate equality means the same method and target.
    /// </summary>
    public string AddChangeListener(Func<Dictionary<string, object>, IEnumerator> callback)
    {
        if (callbacks.ContainsValue(callback))
        {
            return callbacksArray.Where(e => e.Value == callback).First().Key;
        }
        else
        {
            var token = System.Guid.NewGuid().ToString();
            callbacks[token] = callback;
            // The snapshot is rebuilt on every change, so emitChange walks an array rather than
            // the dictionary.
            callbacksArray = callbacks.ToArray();
            return token;
        }
    }

    public void RemoveChangeListener(string token)
    {
        if (callbacks.ContainsKey(token))
        {
            callbacks.Remove(token);
            callbacksArray = callbacks.ToArray();
        }
    }

    /// <summary>
    /// Runs the emit on UFDispatcher. Execute yields on the returned handle, so its next step waits
    /// until every listener has finished.
    /// </summary>
    public SimpleCoroutine EmitChange()
    {
        return UFDispatcher.RunCoroutine(emitChange());
    }

    private IEnumerator emitChange()
    {
        if (callbacksArray != null)
        {
            // Copies the bound fields into props before any listener runs, so all listeners see
            // the same state.
            BindingUtils.Bind(this, props);
            for (int i = 0; i < callbacksArray.Length; i++)
            {
                var cb = callbacksArray[i].Value;
                // Each listener's coroutine completes before the next one starts.
                yield return UFDispatcher.RunCoroutine(cb(props));
            }
        }
    }
    /// <summary>
    /// A later call with the same name replaces the holder. A call with no scene names passes an
    /// empty array, not null, so the screen gets an empty scene list and ReInit skips it.
    /// </summary>
    public void Router(string name, UFUIHolder holder, params string[] sceneNames)
    {
        holders[name] = holder;
        if (sceneNames != null)
        {
            scenes[name] = sceneNames.ToList();
        }
    }

    /// <summary>
    /// Stack.ToList lists entries top first, so index 1 is the entry just below the current one.
    /// With zero or one entry there is no previous screen, and null is returned.
    /// </summary>
    public string GetPrevShow()
    {
        var count = uiHistory.Count;
        if (count <= 1)
        {
            return null;
        }
        return uiHistory.ToList()[1].Item1;
    }

    private UFUIHolder GetUIHolder(string name)
    {
        if (holders.ContainsKey(name))
        {
            return holders[name];
        }
        return null;
    }

    /// <summary>
    /// Shows a screen only if it is registered, its root exists and the root is inactive, so
    /// showTop does not re-show screens that are already visible.
    /// </summary>
    public void ShowByName(string name)
    {
        if (holders.ContainsKey(name) && holders[name].GetRoot() && !holders[name].GetRoot().active)
        {
            holders[name].Show();
        }
    }

    /// <summary>
    /// Fades the top layer in. Alpha rises by 0.08 per frame and reaches 0.96 after 12 frames. The
    /// 13th step passes 1.0, so alpha is set to exactly 1 and the loop ends. The top name is
    /// re-read each frame.
    /// </summary>
    IEnumerator animTop()
    {
        if (uiStack.Count > 0)
        {
            var t = 0.0f;
            while (true)
            {
                t += 0.08f;
                if (t > 1.0f)
                {
                    if (GetUIHolder(uiStack.Peek()) != null)
                    {
                        GetUIHolder(uiStack.Peek()).GetRoot().UIPanel().alpha = 1.0f;
                    }
                    break;
                }
                if (GetUIHolder(uiStack.Peek()) != null)
                {
                    GetUIHolder(uiStack.Peek()).GetRoot().UIPanel().alpha = t;
                }
                yield return null;
            }
        }
    }

    private void showTop()
    {   
        Debug.Log("2Unity####uiStack.Count():" + uiStack.Count());
        if (uiStack.Count() == 0)
        {
            return;
        }
        // A Stack enumerates top first, so after Reverse index 0 is the bottom window and the last
        // index is the frontmost dialog.
        var layers = uiStack.Reverse().ToList();
        // Hides every registered screen that has a root but is not on the stack.
        holders.Where(e => e.Value.GetRoot() != null && !layers.Contains(e.Key)).ToList().ForEach(e => {
            e.Value.Hide();
        });

        Debug.Log("showTop ------------ begin");
        for (var i = uiStack.Count - 1; i >= 0; i--)
        {
            if (GetUIHolder(layers[i]) != null) {
                _.Log(i, "@", GetUIHolder(layers[i]).GetRoot().name);
            }
            ShowByName(layers[i]);
            if (GetUIHolder(layers[i]) != null) {
                // Depth grows with stack position: the bottom gets 0 and each layer above gets 500
                // more. With main plus one dialog, main gets 0 and the dialog 500, so the dialog
                // draws in front.
                GetUIHolder(layers[i]).GetRoot().UIPanel().depth = i * 500;
            }
        }
        Debug.Log("showTop ------------ end");
    }

    /// <summary>
    /// Calls ReInit only on screens registered for the scene that is loaded now. Action_Loading
    /// calls this after the target scene finishes loading.
    /// </summary>
    public void ReInit()
    {
        holders.ToList().ForEach(e => {
            if(scenes.ContainsKey(e.Key) && scenes[e.Key].Contains(Application.loadedLevelName))
            {
                e.Value.ReInit();
            }
        });
    }

    /// <summary>
    /// Runs only while isRecordHistroy is true. Revisiting a name already in the history pops the
    /// entries above it instead of pushing. For example, with history main, mission, shop, showing
    /// mission again pops shop and leaves mission on top. A new name is pushed with currentUIType,
    /// so callers set the type first.
    /// </summary>
    public void recordHistroy()
    {
        if (isRecordHistroy)
        {
            var entry = new Tuple<string, UIType>(currentShow, currentUIType);
            if (uiHistory.Select(e => e.Item1).Contains(entry.Item1) && uiHistory.Count() > 0)
            {
                while (uiHistory.Peek().Item1 != entry.Item1)
                {
                    uiHistory.Pop();
                }
            }
            else
            {
                uiHistory.Push(entry);
            }
            var i = 0;
            _.Log("recordHistroy ------------ begin");
            uiHistory.ToList().ForEach(e => {
                _.Log(i, "@", e.Item1);
                i++;
            });
            _.Log("recordHistroy ------------ end");
        }
    }

    /// <summary>
    /// Props are bound into the fields first, so currentShow, sceneName, useTap and the rest come
    /// from the action.
    /// </summary>
    public override IEnumerator Execute(UFAction action)
    {
        isNotTimeScaleZore = false;
        BindingUtils.Bind(action.Props, this);
        switch (action.Type)
        {
            // Drops the current history entry and returns to the one below it. If the history is
            // then empty, it falls back to the main window. With no layer or no history (a loading
            // action clears it), the action is dropped.
            case "Action_HistroyBack":
                {
                    if (uiStack.Count() == 0 || uiHistory.Count == 0)
                    {
                        yield break;
                    }
                    uiHistory.Pop();
                    if (uiHistory.Count == 0)
                    {
                        uiHistory.Push(new Tuple<string, UIType>("UI_main01", UIType.Win));
                    }
                    currentShow = uiHistory.Peek().Item1;
                    currentUIType = uiHistory.Peek().Item2;
                    // A window restores normal time and becomes the only layer.
                    if (currentUIType == UIType.Win)
                    {
                        Time.timeScale = 1.0f;
                        uiStack.Clear();
                        uiStack.Push(currentShow);
                        showTop();
                        yield return UFDispatcher.RunCoroutine(Next(new UFAction("Action_HandleViewInside_" + currentShow).AddProp(action.Props)));
                        yield return this.EmitChange();
                    }
                    else if (currentUIType == UIType.Dialog)
                    {
                        if(isNotTimeScaleZore)
                        {
                            Time.timeScale = 1.0f;
                        }
                        else
                        {
                            Time.timeScale = 0.0f;
                        }
                        // A dialog keeps the layers beneath it and pops those above it. A time
                        // scale of 0 pauses play underneath. If a later window replaced its layers,
                        // they are laid again from the history: the window below it and its dialogs.
                        if (!uiStack.Contains(currentShow))
                        {
                            uiStack.Clear();
                            uiHistory.Take(uiHistory.TakeWhile(e => e.Item2 == UIType.Dialog).Count() + 1).Reverse().ToList().ForEach(e => uiStack.Push(e.Item1));
                        }
                        while (uiStack.Count() > 0 && uiStack.Peek() != currentShow)
                        {
                            uiStack.Pop();
                        }
                        showTop();
                        yield return UFDispatcher.RunCoroutine(Next(new UFAction("Action_HandleViewInside_" + currentShow).AddProp(action.Props)));
                        yield return this.EmitChange();
                    }
                    break;
                    
                }
            case "Action_ShowWindow":
                {
                    // A window resets the stack to itself and unpauses time.
                    currentUIType = UIType.Win;
                    this.recordHistroy();
                    Time.timeScale = 1.0f;
                    uiStack.Clear();
                    uiStack.Push(currentShow);
                    showTop();
                    // Tells later middleware that the screen is shown, passing on the original
                    // props, then redraws the listeners.
                    yield return UFDispatcher.RunCoroutine(Next(new UFAction("Action_HandleViewInside_" + currentShow).AddProp(action.Props)));
                    yield return this.EmitChange();
                    break;
                }
            case "Action_ShowDialog":
                {
                    // A dialog needs a window already on the stack; with none, the action is
                    // dropped. A dialog that is already on top is not pushed twice.
                    Debug.Log("Unity####uiStack.Count():" + uiStack.Count());
                    if (uiStack.Count() == 0)
                    {
                        yield break;
                    }
                    currentUIType = UIType.Dialog;
                    this.recordHistroy();
                    if(isNotTimeScaleZore)
                    {
                        Time.timeScale = 1.0f;
                    }
                    else
                    {
                        Time.timeScale = 0.0f;
                    }
                    if(uiStack.Peek() != currentShow)
                    {
                        uiStack.Push(currentShow);
                    }
                    showTop();
                    yield return UFDispatcher.RunCoroutine(Next(new UFAction("Action_HandleViewInside_" + currentShow).AddProp(action.Props)));
                    yield return this.EmitChange();
                    break;
                }
            case "Action_ShowWindowWithAnim":
                {
                    // Same as Action_ShowWindow, but the panel fades in after the inner action.
                    currentUIType = UIType.Win;
                    this.recordHistroy();
                    Time.timeScale = 1.0f;
                    uiStack.Clear();
                    uiStack.Push(currentShow);
                    showTop();
                    yield return UFDispatcher.RunCoroutine(Next(new UFAction("Action_HandleViewInside_" + currentShow).AddProp(action.Props)));
                    yield return UFDispatcher.RunCoroutine(animTop());
                    yield return this.EmitChange();
                    break;
                }
            case "Action_ShowDialogWithAnim":
                {
                    if (uiStack.Count() == 0)
                    {
                        yield break;
                    }
                    currentUIType = UIType.Dialog;
                    this.recordHistroy();
                    if (isNotTimeScaleZore)
                    {
                        Time.timeScale = 1.0f;
                    }
                    else
                    {
                        Time.timeScale = 0.0f;
                    }
                    if (uiStack.Peek() != currentShow)
                    {
                        uiStack.Push(currentShow);
                    }
                    showTop();
                    yield return UFDispatcher.RunCoroutine(Next(new UFAction("Action_HandleViewInside_" + currentShow).AddProp(action.Props)));
                    yield return UFDispatcher.RunCoroutine(animTop());
                    yield return this.EmitChange();
                    break;
                }
            case "Action_Loading":
                {
                    // Shows the loading screen, passes through the Over scene, then loads
                    // sceneName.
                    if (AIContext.Instance != null)
                    {
                        AIContext.Instance.StopALlRun();
                    }
                    AndroidJavaManager.CloseFeatureView();
                    // IsLoading makes the loading screen ignore taps until the whole sequence
                    // ends.
                    GameContextModel.Instance.IsLoading = true;
                    // The history is cleared, so the back action after loading cannot return to
                    // screens from the old scene.
                    uiHistory.Clear();
                    currentUIType = UIType.Win;
                    currentShow = "UI_loading01";
                    Time.timeScale = 1.0f;
                    uiStack.Clear();
                    uiStack.Push(currentShow);
                    showTop();
                    currentProgress = "0%";
                    tips = "fuck";
                    isShowTips = true;
                    isShowCurrentProgress = true;
                    isShowTapToStart = false;
                    // The first emit draws the loading screen with its progress before any scene
                    // load starts.
                    yield return this.EmitChange();
                    isShowTips = true;
                    isShowCurrentProgress = true;
                    isShowTapToStart = false;
                    // Progress is reported only for the Over scene; for example, a progress of
                    // 0.45 shows as 45%.
                    var ao = Application.LoadLevelAsync("Over");
                    while (!ao.isDone)
                    {
                        currentProgress = (ao.progress * 100).ToString("0") + "%";
                        yield return this.EmitChange();
                        yield return null;
                    }
                    Resources.UnloadUnusedAssets();
                    // The target scene loads without progress updates.
                    ao = Application.LoadLevelAsync(sceneName);
                    while (!ao.isDone)
                    {
                        yield return null;
                    }
                    ReInit();
                    // With tap, the loading screen stays and switches to the tap prompt. The tap
                    // handler in LoadingUIHolder then opens showAfterLoading.
                    if (useTap)
                    {
                        showTop();
                        isShowTips = false;
                        isShowCurrentProgress = false;
                        isShowTapToStart = true;
                        new UFAction("Action_BeforeStartScene").PriorityHigh().NotFilter().Dispatch();
                        yield return this.EmitChange();
                        // The tap handler ignores taps while this is false.
                        ShootingStore.IsStartScene = false;
                    }
                    else
                    {
                        // Without tap, the target screen opens at once and is recorded in the
                        // history, with isIntoGame passed on as isInGame.
                        uiStack.Clear();
                        uiStack.Push(showAfterLoading);
                        currentShow = showAfterLoading;
                        this.recordHistroy();
                        showTop();
                        yield return UFDispatcher.RunCoroutine(Next(new UFAction("Action_HandleViewInside_" + showAfterLoading).AddProp("isInGame", isIntoGame)));
                        yield return this.EmitChange();
                    }
                    GameContextModel.Instance.IsLoading = false;
                    break;
                }
            default:
                {
                    // Actions not handled here go unchanged to the next middleware.
                    yield return UFDispatcher.RunCoroutine(Next(action));
                    break;
                }
        }
    }
}
