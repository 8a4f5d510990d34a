/*
 * Makes this chest searchable: while the hero stands within one unit, a screen-space progress bar
 * fills. Leaving, hero death or a drop in the hero's reported Hp resets it. At full progress the
 * chest marks itself opened by Index, notifies AIContext, plays a sound, swings its lid and
 * disables itself. When DPT is not None, it also spawns the model of GenItemInfo as a UI drop
 * aimed at a tagged point.
 */
using UnityEngine;
using System.Collections;
using UniRx;

public class TrashManager : MonoBehaviour
{
    public ItemInfoModel ItemInfo;
    public SpawnInfoModel SpwanInfo;
    public ItemInfoModel GenItemInfo;
    public int Index;
    public DropPointType DPT = DropPointType.None;

    public GameObject ProgressPrefab;
    
    public GameObject Head;

    public GameObject ProgressGo;
    public GameObject ProgressBgGo;
    public GameObject Magnifier;

    public float Progress;

    bool attacked = false;
    private float prevHp;

    void Start()
    {
        Magnifier = Head.FindChild("Magnifier");
        ProgressBgGo = _Spawner.Spawn(ProgressPrefab, Vector3.zero, Quaternion.identity);
        ProgressBgGo.transform.parent = GameObject.Find("UIRoot/MonsterUI").transform;
        ProgressGo = ProgressBgGo.FindChild("Progress");

        AIContext.Instance.Hero.GetCachedComponent<BattleAgent>().BattleAgentBaseDataSubject.Subscribe(e =>
		{
			// prevHp starts at zero, so the first report never resets progress; after that, any
			// lower Hp restarts the search.
			if(prevHp != 0 && prevHp > e.Hp)
            {
                Progress = 0;
            }
            prevHp = e.Hp;
		});
    }

    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        if (AIContext.Instance.HeroDead)
        {
            Progress = 0;
        }

        // 玩家靠近宝箱
        if ((transform.position - AIContext.Instance.Hero.transform.position).magnitude < 1f)
        {
            // Each frame adds a quarter of its elapsed seconds, so filling from 0 to 1 takes four
            // seconds of standing near.
            Progress += Time.deltaTime / 4;
            Magnifier.Hide(); ProgressBgGo.Show();
        }
        else
        {
            Magnifier.Show(); ProgressBgGo.Hide();
            Progress = 0;
        }

        if (Progress >= 1)
        {
            //Open
            Magnifier.Hide(); ProgressBgGo.Hide();
            OnSignal();
            GameContextModel.Instance.trash_n_opened[Index] = true;
            AIContext.Instance.TrashOpened(gameObject);
            StartCoroutine(anim(gameObject.FindChild("lid")));
            // Disabling the component stops Update, so this block runs only once; the lid
            // coroutine keeps going, because disabling a behaviour does not stop its coroutines.
            enabled = false;
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_opentrash);
        }

        if (ProgressGo)
            ProgressGo.UISprite().fillAmount = Progress;
        // Dividing pixels by the screen size gives the 0 to 1 offset that UIAnchor uses: a head at
        // 960,540 on a 1920×1080 screen gives 0.5,0.5.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(Head.transform.position);

        if(ProgressBgGo)
            ProgressBgGo.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);
    }
    void OnSignal()
    {
        if (DPT == DropPointType.None)
        {
            return;
        }
        var dropItem = Spawn(this.GenItemInfo);
        dropItem.transform.parent = GameObject.Find("UIRoot/MonsterUI").transform;
        var drop = dropItem.AddComponent<DropItem>();
        // Targets the object tagged with the name of DPT, or the BoxPoint-tagged object when none
        // is found.
        drop.end = GameObject.FindGameObjectWithTag(DPT.ToString());
        if (!drop.end)
        {
            drop.end = GameObject.FindGameObjectWithTag(DropPointType.BoxPoint.ToString());
        }
        drop.dropPointType = DPT;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        dropItem.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);
    }

    IEnumerator anim(GameObject lid)
    {
        float i = 0.0f;
        Vector3 fromAngles = lid.transform.eulerAngles;
        Vector3 toAngles = lid.transform.eulerAngles;
        // Only x moves, toward 20 degrees, at 0.01 per frame, so the swing lasts about 100 frames
        // at any frame rate.
        toAngles.x = 20;
        while (i <= 1.0f)
        {
            i += 0.01f;
            lid.transform.eulerAngles = Vector3.Lerp(fromAngles, toAngles, i);
            yield return null;
        }
    }
    GameObject Spawn(ItemInfoModel itemInfo)
    {
        return _Spawner.Spawn(itemInfo.model, Vector3.zero, Quaternion.identity);
    }
}
