/*
 * Flashes a character's mesh toward TargetColor after an OnAttacked message. Update blends the
 * shader's _CoverColor from the start color to the target over TimeLimit seconds, blends it back
 * over another TimeLimit, then clears IsShow.
 */
using UnityEngine;


public class ChangeColor : MonoBehaviour
{
	public float TimeLimit = 1.0f;
	SkinnedMeshRenderer smr;
	Color initColor;
	public Color TargetColor;

	public bool IsShow;


	float toTargetTimeLeft;
	float backTimeLeft;
	public void Start()    //初始化
	{
		if(gameObject) //找到人物模型并赋值给 skinnedMeshRender
		{
			smr = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			if(smr && smr.material)    //得到初始颜色
			{
				// The cover color is forced to black before it is read, so initColor starts as
				// black unless SetInitColor replaces it.
				smr.material.SetColor("_CoverColor", Color.black);
				initColor = smr.material.GetColor("_CoverColor");
				toTargetTimeLeft = TimeLimit;
				backTimeLeft = TimeLimit;
			}		
		}		
	}


	private void OnAttacked()
	{
		IsShow = true;
	}


	void Update()
	{
		if(IsShow)
		{


			if(toTargetTimeLeft > 0)      //先慢慢变为目标颜色
			{
				toTargetTimeLeft -= Time.deltaTime;

		
				if(smr && smr.material)
				{
					// The blend factor is 1 - left/limit: with TimeLimit 1 and 0.25 s left, the
					// color is 75% of the way to TargetColor.
					smr.material.SetColor("_CoverColor", Color.Lerp(initColor, TargetColor, 1 - toTargetTimeLeft/TimeLimit));
				}
			}
			else                 //再慢慢变回初始颜色
			{
				backTimeLeft -= Time.deltaTime;
						
			
				if(smr && smr.material)
				{
					smr.material.SetColor("_CoverColor", Color.Lerp(initColor, TargetColor, backTimeLeft/TimeLimit));
				}

				if(backTimeLeft < 0)
				{
					IsShow = false;
				}
			}
		}
		else
		{
			// The timers reset only while idle, so a hit during a running flash does not restart
			// it.
			toTargetTimeLeft = backTimeLeft = TimeLimit;
		}
	}


	public void SetInitColor(Color c)
	{
		initColor = c;
	}
	

	public void SetMainColor(Color c)
	{
		if(smr && smr.material)
		{
			smr.material.SetColor("_Color", c);
		}
	}

}
