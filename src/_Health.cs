/*
 * Shows a health bar and floating HP numbers for a BattleAgent. Start subscribes to the agent's
 * data stream. OnHealthChange compares each Hp with the previous one, shows the bar for a second
 * and marks death at zero. Update fills the bar and a trailing white bar, and LateUpdate anchors
 * the bar to HeadAncher.
 */
using UnityEngine;


public class _Health : MonoBehaviour
{

	public BattleAgent BA;
	
	public bool invincible;
	public bool dead;

	public GameObject Hp;
	public GameObject WhiteHp;
	public GameObject HUDText;
    public GameObject HeadAncher;

	private int prevHp;
	private System.IDisposable healthChanges;

	private float hpShowTime;
	/// <summary>
	/// 是否持续显示Hp
	/// </summary>
	public bool isContinueShow = false;
	public bool isShowPlus;
	public void Start()
	{
		this.enabled = true;
		dead = false;

		if(Hp && !isContinueShow)
		{
			Hp.Hide();
		}

        if(BA)
        {
            prevHp = BA.BaseData.Hp;
            // The subscription is disposed in OnDestroy.
            healthChanges = BA.BattleAgentBaseDataSubject.Subscribe(e => {OnHealthChange(e); });
        }

	}

	void OnDestroy()
	{
		if (healthChanges != null)
			healthChanges.Dispose();
	}

	public void OnHealthChange(BattleAgentBaseData bd)
	{
		if (invincible)
        {
            return;
        }
        if (dead)
        {
            return;
        }
        if (!this.gameObject)
        {
            return;
        }
		// The delta is new minus previous Hp, so 80 after 100 gives -20.
		float deltaHp = bd.Hp - prevHp;

	    if (Hp)
	        Hp.Show();
		
	    // With isShowPlus, only heals are shown, in green. Otherwise any nonzero change is shown,
	    // red for a critical hit and white otherwise.
	    if (isShowPlus)
	    {
	        if (HUDText && deltaHp > 0)
	        {
	            HUDText.GetCachedComponent<HUDText>().Add(deltaHp, Color.green, 0f, true);
	        }
	    }
	    else
	    {
	        if (HUDText && deltaHp != 0)
	        {
	            HUDText.GetCachedComponent<HUDText>()
	                .Add(deltaHp, isShowPlus ? Color.green : (bd.isCri ? Color.red : Color.white), 0f);
	        }
	    }


		hpShowTime = 1f;


		if (bd.Hp <= 0)
		{
			dead = true;
			// Disabling the component stops Update and LateUpdate, so the bar is no longer
			// refilled or moved.
			this.enabled = false;

			if (Hp)
			{
				Hp.Hide();
			}
		}

		prevHp = bd.Hp;
	}

	void Update()
	{
		if (Hp && BA)
		{
			float proportion = (BA.BaseData.Hp * 1.0f / BA.BaseData.HpLimit);
			Hp.GetCachedComponent<UISprite>().fillAmount = proportion;
		}

		if (WhiteHp && BA)
		{
			// Each frame the white bar closes 10 × deltaTime of its gap, so it trails the real bar
			// after a hit.
			WhiteHp.GetCachedComponent<UISprite>().fillAmount = Mathf.Lerp(WhiteHp.GetCachedComponent<UISprite>().fillAmount, BA.BaseData.Hp * 1.0f / BA.BaseData.HpLimit, Time.deltaTime * 10f); 
		}

		if (hpShowTime <= 0f)
		{
			if (!isContinueShow)
			{
				if (Hp)
				{
					Hp.Hide();
				}
			}
		}

		if (isContinueShow)
		{
			if (Hp)
			{
				Hp.Show();
			}
		}

		hpShowTime -= Time.deltaTime;
	    if (hpShowTime < 0)
	    {
	        hpShowTime = 0;
	    }
	}

	void LateUpdate()
	{
		Vector3 pos = Camera.main.WorldToScreenPoint(HeadAncher.transform.position);
		pos = new Vector2(pos.x / Screen.width, pos.y / Screen.height);
		if(Hp)
		{
			Hp.GetCachedComponent<UIAnchor>().relativeOffset = pos;
		}
	}
}
