/*
 * Plays music and sound effects through a fixed pool of AudioSource components on this object and
 * tracks which ones are busy in ASUsed. Awake fills every public AudioClip field from
 * Resources/Sound using the field's own name and marks all sources free. The play methods claim
 * the first free source, or reuse the one already holding a looping clip. Update returns finished
 * non-looping sources to the pool. When Unload is set, loading is skipped and the play, stop and
 * update paths return early.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

public class SoundManager : MonoBehaviour {
	
	
	static SoundManager instance;
	
	public bool Unload;
	
	public AudioSource[] AS;
	
	Dictionary<AudioSource, bool> ASUsed = new Dictionary<AudioSource, bool>();
	
	public AudioClip fx_assualt;
	public AudioClip fx_axe;
	public AudioClip fx_button;
	public AudioClip fx_dead;
	public AudioClip fx_dooropen;
	public AudioClip fx_explode2;
	public AudioClip fx_firegun;
	public AudioClip fx_gatlinshot;
	
	public AudioClip fx_heal;
	
	public AudioClip fx_hitmetal;
	public AudioClip fx_levelup;
	public AudioClip fx_handgun;
	public AudioClip fx_lose;
	public AudioClip fx_machinegun1;
	public AudioClip fx_menu_popin;
	public AudioClip fx_menu_popout;
	public AudioClip fx_number;
	public AudioClip fx_openbox;
	public AudioClip fx_poison;
	public AudioClip fx_reload_2;
	public AudioClip fx_shotgun;
	public AudioClip fx_win;
	public AudioClip fx_xp;
	public AudioClip fx_zombie1;
	public AudioClip fx_zombie2;
	public AudioClip fx_zombie3;
	public AudioClip fx_zombie4;
	public AudioClip fx_zombie5;
	public AudioClip fx_zombie6;
	public AudioClip fx_zombie7;
	public AudioClip fx_zombie8;
	public AudioClip fx_zombiedie;
	
	public AudioClip m_ingame;
	public AudioClip m_startmenu;

	public AudioClip fx_cratedrop;
	public AudioClip fx_opentrash;
	public AudioClip fx_patrol;
	public AudioClip fx_reward;
	public AudioClip fx_effect;
	public AudioClip fx_moneyout;

	public AudioClip fx_sniper;

	public List<AudioClip> zombieList = new List<AudioClip>();
	
	void Awake(){
		if(!Unload){
			// Reflection assigns each public AudioClip field, including m_ingame and m_startmenu,
			// from Resources/Sound/<field name>. A missing asset leaves that field null.
			GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(e=>e.FieldType == typeof(AudioClip)).ToList().ForEach((e)=>{
				e.SetValue(this,Resources.Load("Sound/" + e.Name, typeof(AudioClip)));
			});
			AS = GetComponents<AudioSource>();
			for(int i=0;i<AS.Length;i++){
				ASUsed[AS[i]] = false;
			}
			// The list is cleared first so that it holds exactly the eight zombie clips, even if
			// entries were set in the inspector.
			zombieList.Clear();
			zombieList.Add(fx_zombie1);
			zombieList.Add(fx_zombie2);
			zombieList.Add(fx_zombie3);
			zombieList.Add(fx_zombie4);
			zombieList.Add(fx_zombie5);
			zombieList.Add(fx_zombie6);
			zombieList.Add(fx_zombie7);
			zombieList.Add(fx_zombie8);
		}
		// This is set even when Unload is true, so callers still reach Instance and its methods
		// simply return.
		instance = this;
	}
	
	public static SoundManager Instance{
		get{
			return instance;
		}
	}
	
	/// <summary>
	/// Only sources that hold a clip are stopped and released. A source whose clip is null is left
	/// untouched.
	/// </summary>
	public void StopAll(){
		if(Unload){return;}
		for(int i=0;i<AS.Length;i++){
			if(AS[i].clip) {
				AS[i].Stop();
				AS[i].clip = null;
				ASUsed[AS[i]] = false;
			}
		}
	}
	
	/// <summary>
	/// Music plays only when music_option is on. The loop takes the first source that either
	/// already holds this clip, which it resumes if stopped, or is free. For example, if source 0
	/// is free and source 1 already holds m_ingame, source 0 is claimed, so the clip can end up on
	/// two sources.
	/// </summary>
	public void PlayInGame(){
		AudioClip target = m_ingame;
		if(GameContextModel.Instance.music_option){
			if(Unload){return;}
			for(int i=0;i<AS.Length;i++){
				if(ASUsed[AS[i]] && AS[i].clip == target){
					if(AS[i].isPlaying) break;
					AS[i].Play();
					break;
				}else if(!ASUsed[AS[i]]){
					ASUsed[AS[i]] = true;
					AS[i].loop = true;
					AS[i].clip = target;
					AS[i].Play();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Uses the same search as PlayInGame. It does not stop the in-game music, so both tracks keep
	/// playing until StopLoop or StopAll releases one.
	/// </summary>
	public void PlayStartMenu(){
		AudioClip target = m_startmenu;
		if(GameContextModel.Instance.music_option){
			if(Unload){return;}
			for(int i=0;i<AS.Length;i++){
				if(ASUsed[AS[i]] && AS[i].clip == target){
					if(AS[i].isPlaying) break;
					AS[i].Play();
					break;
				}else if(!ASUsed[AS[i]]){
					ASUsed[AS[i]] = true;
					AS[i].loop = true;
					AS[i].clip = target;
					AS[i].Play();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Gated by sound_option rather than music_option, and uses the same first-match search as the
	/// music methods.
	/// </summary>
	public void PlayLoop(AudioClip clip){
		if(Unload){return;}
		if(!GameContextModel.Instance.sound_option){return;}
		for(int i=0;i<AS.Length;i++){
			if(ASUsed[AS[i]] && AS[i].clip == clip){
				if(AS[i].isPlaying) break;
				AS[i].Play();
				break;
			}else if(!ASUsed[AS[i]]){
				ASUsed[AS[i]] = true;
				AS[i].loop = true;
				AS[i].clip = clip;
				AS[i].Play();
				break;
			}
		}
	}
		
	/// <summary>
	/// Releases only the first source holding this clip, so a clip on two sources needs two calls.
	/// </summary>
	public void StopLoop(AudioClip clip){
		if(Unload){return;}
		for(int i=0;i<AS.Length;i++){
			if(AS[i].clip == clip) {
				AS[i].Stop();
				AS[i].clip = null;
				ASUsed[AS[i]] = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// Pausing keeps the source marked busy, so PlayLoop resumes it. A paused non-looping source is
	/// freed by the next Update because it is no longer playing.
	/// </summary>
	public void PauseLoop(AudioClip clip){
		if(Unload){return;}
		for(int i=0;i<AS.Length;i++){
			if(AS[i].clip == clip) {
				AS[i].Pause();
				break;
			}
		}
	}

	/// <summary>
	/// clipName must match a public field name exactly, for example "fx_button".
	/// </summary>
	public void PlayOneShot(string clipName){
		if(Unload){return;}
		if(!GameContextModel.Instance.sound_option){return;}
		FieldInfo info = GetType().GetField(clipName ,BindingFlags.Public | BindingFlags.Instance);
		AudioClip clip = info.GetValue(this) as AudioClip;
		PlayOneShot(clip);
	}

	/// <summary>
	/// Only a free source is taken. If every source is busy, the sound is not played.
	/// </summary>
	public void PlayOneShot(AudioClip clip){
		if(Unload){return;}
		if(!GameContextModel.Instance.sound_option){return;}
		for(int i=0;i<AS.Length;i++){
			if(!ASUsed[AS[i]]){
				ASUsed[AS[i]] = true;
				AS[i].loop = false;
				AS[i].clip = clip;
				AS[i].Play();
				break;
			}
		}
	}

	public void PlayRandomZombieList(){
		if(Unload){return;}
		if(!GameContextModel.Instance.sound_option){return;}
		// The int overload of Random.Range excludes its maximum, so the index runs from 0 to
		// Count-1.
		PlayOneShot(zombieList[UnityEngine.Random.Range(0,zombieList.Count)]);
	}
	
	void Update() {
		if(Unload){return;}
		for(int i=0;i<AS.Length;i++){
			// A non-looping source that has stopped playing goes back to the pool. Looping sources
			// are freed only by StopLoop or StopAll.
			if(ASUsed.ContainsKey(AS[i]) && ASUsed[AS[i]] && !AS[i].loop && !AS[i].isPlaying){
				ASUsed[AS[i]] = false;
				AS[i].loop = false;
				AS[i].clip = null;
			}
		}
	}
	
	
	
}
