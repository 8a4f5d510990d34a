/*
 * Serializable per-enemy data row: combat stats such as hp, attack, attack timing and rage, exp
 * and money values, two skill ids, and strings naming its model, action and AI.
 */
using System;

[Serializable]
	public class EnemyInfoModel
	{
	    public String ID;              
	    public String name;            
	    public int level;              
	    public int hp;                 
	    public String type;            
	    public float speed_range;      
	    public int atk;                
	    public float atk_speed;        
	    public float atk_duration;     
	    public float rage;             
	    public int exp;                
	    public int money;              
	    public String Skill_ID1;       
	    public String Skill_ID2;       
	    public String model_path;      
	    public String action;          
	    public String AI;  
	}
