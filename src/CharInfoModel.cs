/*
 * Serializable per-character data that HeroManager reads to load the hero model, animation clips,
 * bone names and movement tuning.
 */
using System;
using UnityEngine;

[Serializable]
	public class CharInfoModel
	{
	    public String ID;                       
	    public String name;                     
	    public int level;                       
	    public int hp;                          
	    /// <summary>
	    /// Comma-separated floats, parsed and scaled by HeroManager; HeroAnimation uses index 0 for
	    /// forward and index 1 for backward walking speed.
	    /// </summary>
	    public String speed;                    
	    /// <summary>
	    /// Comma-separated floats that need at least four values, because HeroAnimation.Awake
	    /// indexes this array once per move clip.
	    /// </summary>
	    public String speed_rate;               
	    public int atk;                         
	    public String model_path;               
	    public String texture;                  
	    public String idle_anim;                
	    public String dead_anim;                
                                                
		public String handgun_anim;
		public String submachinegun_anim;
		public String gatlinggears_anim;

	    public String shooting_anim;            
	    public String roll_forward_anim;        
	    public String roll_backward_anim;       
	                                            
	    public String run_forward_anim;	        
	    public String run_backward_anim;	    
	    public String run_left_anim;	        
	    public String run_right_anim;         
	                                            
	    /// <summary>
	    /// Each vector becomes a MoveAnimation velocity, and its flattened heading and length are
	    /// matched against the hero's actual motion.
	    /// </summary>
	    public Vector3 run_forward_v;	        
	    public Vector3 run_backward_v ;	    
	    public Vector3 run_left_v ;	        
	    public Vector3 run_right_v;           
	                                            
	    public float max_idle_speed;            
	    public float min_walk_speed;            
	                                            
	    public String root_bone;                
	    public String upper_body_bone;          
	                         
	}
