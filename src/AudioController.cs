/*
 * Keeps one audio manager alive across scene loads, with one source for music and one for sound
 * effects. Static methods reach it and create it on first use if none exists. Music and sound each
 * have a mute flag stored in PlayerPrefs as "1" or "0". Muting saves the source volume and sets it
 * to zero, and unmuting restores the saved value.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	public delegate void AudioController_ToggleHandler(bool toggleOn);
	/// <summary>
	/// ToggleSound raises this with the new sound state, and ToggleMusic never raises it.
	/// </summary>
	public static event AudioController_ToggleHandler OnToggleSound;

	

	

	public float soundVolume = 1.0f;	

	private static AudioController _AudioController;
	private static AudioSource _Audio_BGM;
	private static AudioSource _Audio_SFX;

	public AudioSource as_BGM;
	public AudioSource as_SFX;
	public AudioClip[] BGMs;
	public AudioClip[] SFXs;

	public bool isMusicOn = true;
	public bool isSoundOn = true;

	private float _beforeMuteMusicVolume;
	private float _beforeMuteSoundVolume;
	
	public void Awake()
	{
		

		// The count includes this instance, so any controller created after the first destroys its
		// own object and the first one stays in charge.
		Object[] controllers = FindObjectsOfType(typeof(AudioController));
		if (controllers.Length >1){
			Debug.LogWarning ("Multiplae Audio Controller found. Delete redundancy");
			DestroyImmediate(this.gameObject);
			return;
		}else{			
			DontDestroyOnLoad(gameObject);
		}
		_AudioController = this;
		
		// Missing sources are added to this object, so after Awake both static accessors have a
		// source to return.
		if (as_BGM == null){
			 as_BGM = this.gameObject.AddComponent<AudioSource>();
		}
		
		if (as_SFX == null){
			as_SFX= this.gameObject.AddComponent<AudioSource>();
		}
		
		_Audio_BGM = as_BGM;
		_Audio_SFX = as_SFX;

		// A stored value other than "1" means the player muted earlier, so the flag is toggled
		// from its inspector state and the preference is written again.
		if (PlayerPrefs.GetString("IsMusicOn","1")!="1"){
			ToggleMusic();
		}	

		if (PlayerPrefs.GetString("IsSoundOn","1")!="1"){
			ToggleSound();
		}
		
			
	}
	
	/// <summary>
	/// AddComponent runs Awake at once, and Awake sets the static sources, so the accessors below
	/// can return them straight after creating the controller.
	/// </summary>
	public static AudioController GetAudioController(){
		 if (_AudioController == null){
			
			GameObject go = new GameObject();
			_AudioController = go.AddComponent<AudioController>();

 		} 
		return _AudioController;	
	}
	
	
	public static AudioSource GetBGMAudioSource(){
		if (_AudioController == null){			
			GameObject go = new GameObject();
			_AudioController = go.AddComponent<AudioController>();
		} 
		return _Audio_BGM;
	}
	
	public static AudioSource GetSFXAudioSource(){
		if (_AudioController == null){			
			GameObject go = new GameObject();
			_AudioController = go.AddComponent<AudioController>();
		}
		return _Audio_SFX;
	}
	
	void Update(){
		// The volume is set to zero again every frame, so SetMusicVolume or SetSoundVolume calls
		// made while muted stay silent, and unmuting restores the volume saved before muting.
		if (!isMusicOn){
			GetBGMAudioSource().volume = 0f;
		}
		
		if (!isSoundOn){
			GetSFXAudioSource().volume = 0f;
		}
		
		
		
	}
	
	//MUSIC
	public static void PlayMusic(int index){
		// The index must lie within BGMs.
		if (GetAudioController().BGMs!=null){
			GetBGMAudioSource().clip = GetAudioController().BGMs[index];
			PlayMusic ();
		}
	}
	
	public static void PlayMusic(AudioClip ac){
		GetBGMAudioSource().clip = ac;
		PlayMusic ();
	}
	
	public static void PlayMusic(AudioSource aus,AudioClip ac){
		aus.clip = ac;
		PlayMusic (aus);
	}
	
	public static void PlayMusic(AudioSource aus){	
		aus.Play ();
	}
	
	public static void PlayMusic(){
		GetBGMAudioSource ().Play ();
	}
	
	public static void StopMusic(){
		GetBGMAudioSource ().Stop ();
	}
	
	public static void PauseMusic(){
		GetBGMAudioSource ().Pause ();
	}
	
	public static void ToggleMusic(){
		
		// Example: at volume 0.7, muting stores 0.7 and sets 0, and the next toggle sets 0.7 back.
		GetAudioController().isMusicOn = !GetAudioController().isMusicOn;
		if (!GetAudioController().isMusicOn){
			GetAudioController()._beforeMuteMusicVolume = GetBGMAudioSource().volume;
			GetBGMAudioSource().volume = 0f;
		} else {
			GetBGMAudioSource().volume = GetAudioController()._beforeMuteMusicVolume;
		}
		PlayerPrefs.SetString("IsMusicOn",GetAudioController().isMusicOn?"1":"0");		
	}
	
	public static void ToggleSound(){
		
		GetAudioController().isSoundOn = !GetAudioController().isSoundOn;		
		if (!GetAudioController().isSoundOn){						
			GetAudioController()._beforeMuteSoundVolume = GetSFXAudioSource().volume;
			GetSFXAudioSource().volume = 0f;
		} else {
			GetSFXAudioSource().volume = GetAudioController()._beforeMuteSoundVolume;
		}	
		PlayerPrefs.SetString("IsSoundOn",GetAudioController().isSoundOn?"1":"0");	
		
		
		
		if (OnToggleSound != null){
			OnToggleSound(GetAudioController().isSoundOn);
		}
		
		
		
	}
	
	public static void SetMusicVolume(float v){
		GetBGMAudioSource().volume = v;
	}
	
	public static void SetSoundVolume(float v){
		GetSFXAudioSource().volume = v;
	}
	
	
	//SFX
	
	public static void PlayOneShot(int index){
		// Playback is skipped while sound is off, whatever the effects source volume is.
		if (GetAudioController().SFXs!=null && GetAudioController().isSoundOn){
			GetSFXAudioSource().PlayOneShot(GetAudioController().SFXs[index],1f);
		}
	}
	
	public static void PlayOneShot(AudioClip ac){
		if (GetAudioController().isSoundOn){	
			GetSFXAudioSource().PlayOneShot(ac,1f);
		}
	}
	
	public static void PlayOneShot(AudioClip ac,float volume){
			
		if (GetAudioController().isSoundOn){	
			// The source applies its own volume, so the final level is volume times the effects
			// volume, for example 0.5 * 0.8 = 0.4.
			GetSFXAudioSource().PlayOneShot(ac,volume);
		}
	}
	
	/// <summary>
	/// Example: a source at 0.5 with the effects source at 0.8 plays at 0.4, so the effects volume
	/// works as a master level for other sources as well.
	/// </summary>
	public static void PlayOneShot(AudioSource audioSource){
		if (GetAudioController().isSoundOn){	
			audioSource.PlayOneShot(audioSource.clip,audioSource.volume*GetSFXAudioSource().volume);
		}
	}
	
	public static void PlayOneShot(AudioSource audioSource,float audioVolume){
		if (GetAudioController().isSoundOn){	
			audioSource.PlayOneShot(audioSource.clip,(audioVolume*GetSFXAudioSource().volume));
		}
	}
	
	public static void PlayOneShot(AudioSource audioSource,AudioClip ac){
		if (GetAudioController().isSoundOn){	
			audioSource.PlayOneShot(ac,audioSource.volume*GetSFXAudioSource().volume);
		}
	}
	
	public static void PlayOneShot(AudioSource audioSource,AudioClip ac,float audioVolume){
		if (GetAudioController().isSoundOn){	
			audioSource.PlayOneShot(ac,(audioVolume*GetSFXAudioSource().volume));
		}
	}
	
	public static void PlayClipAtPoint(AudioClip ac,Vector3 pos,float audioVolume){
		if (GetAudioController().isSoundOn){	
			// Unity plays the clip from a temporary object at pos, at the requested volume scaled
			// by the effects volume.
			AudioSource.PlayClipAtPoint(ac,pos,(audioVolume*GetSFXAudioSource().volume));
		}
	}
	
	public static void PlayClipAtPoint(AudioClip ac,Vector3 pos){
		if (GetAudioController().isSoundOn){	
			AudioSource.PlayClipAtPoint(ac,pos,GetSFXAudioSource().volume);
		}
	}
	
	
	
}
