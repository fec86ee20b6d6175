using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sources are static and are set in Awake from children with fixed names. Renaming a child breaks
/// the lookup, and static use before Awake finds null.
/// </summary>
public class AudioManager : MonoBehaviour {

	public static AudioManager Instance;

	//背景音乐
	public static AudioSource BgAudio;
	//角色音乐
	public static AudioSource RoleAudio;
	//女仆音乐
    public static AudioSource MaidAudio;
	//公用音乐
	public static AudioSource CommonAudio;
	//点击音乐
	public static AudioSource TapAudio;
	//过关音乐
	public static AudioSource PassAudio;
    //泡水波动
    static AudioSource audioWaterWave;
    //印章
    static AudioSource audioStamp;
    //落地音效
    public static AudioSource AudioLand;
    //传送音效
    public static AudioSource AudioMove;

    //女仆语音音效
    public static AudioSource MaidSpeakAudio;
    


    //其他音乐
    public static AudioSource OtherAudio;

    public AudioClip[] ArrayAudioClip;
    public static Dictionary<string,AudioClip> DicAudioClip = new Dictionary<string,AudioClip>();
	
    public static bool IsAudioBgOpen = true;
	public static bool IsAudioEffectOpen = true;
	
	private string musicName = string.Empty;

	public static bool IsMusicOn = true;//是否开启声音
	private float audioEffectVolume = 1f;
	private float bgMusicVolume = 1f;
    public bool OpenSound = true;
    public float AudioEffectVolume
    {
        get
        {
            return audioEffectVolume;
        }
        set
        {
            audioEffectVolume = value;
            // Setting effect volume also updates MaidSpeakAudio right away; the other effect
            // sources pick it up when they next play.
            MaidSpeakAudio.volume = value;
        }

    }

    public float BgMusicVolume
    {
        get
        {
            return bgMusicVolume;
        }
        set
        {
            bgMusicVolume = value;
            BgAudio.volume = value;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
        
		BgAudio = gameObject.transform.FindChild("bg_music").GetComponent <AudioSource>();
		RoleAudio = gameObject.transform.FindChild("role_audio").GetComponent<AudioSource>();
		MaidAudio = gameObject.transform.FindChild("maid_audio").GetComponent<AudioSource>();
		CommonAudio = gameObject.transform.FindChild("common_audio").GetComponent <AudioSource>();
		PassAudio = gameObject.transform.FindChild("pass_audio").GetComponent <AudioSource>();
		TapAudio = gameObject.transform.FindChild("tap_audio").GetComponent <AudioSource>();
        MaidSpeakAudio= gameObject.transform.FindChild("maid_speak_audio").GetComponent <AudioSource>();
        OtherAudio = gameObject.transform.FindChild("other_audio").GetComponent<AudioSource>();

        // DicAudioClip is static and Dictionary.Add throws on a duplicate key, so clip names in
        // ArrayAudioClip must be unique. Null slots are skipped.
        foreach (AudioClip clip in ArrayAudioClip)
        {
            if (clip != null)
            {
                DicAudioClip.Add(clip.name, clip);
            }
        }
        Instance = this;

        // 预缓存20个
        for (int i = 0; i < 20; ++i)
        {
            // Twenty pooled sources are added up front on the tap object. getAudioSource adds ten
            // more whenever the pool runs dry.
            AudioSource audio = TapAudio.transform.gameObject.AddComponent<AudioSource>();
            PoolAudioSources.Add(audio);
        }
    }

    public void SetBgMusicVolume(float vol)
    {
        BgAudio.volume = vol;
        this.BgMusicVolume = vol;
    }

    public void SetAudioEffectVolume(float vol)
    {
        RoleAudio.volume = vol;
        MaidAudio.volume = vol;
        CommonAudio.volume = vol;
        PassAudio.volume = vol;
        this.AudioEffectVolume = vol;
        MaidSpeakAudio.volume = vol;
    }
	
    // 停止传送音效（移动时）
    public void StopMoveBGMusic()
    {
        if (!IsAudioBgOpen) return;

        AudioMove.Stop();
    }
   
	public void PlayBgMusic(string name){
        if (!IsAudioBgOpen) return;
		// The same clip already playing is left alone; a stopped one is restarted.
		if(BgAudio.clip != null && BgAudio.clip.name == name){
			if(BgAudio.isPlaying){
				return;
			}else{
				BgAudio.Play();
			}
	   	}

		if(DicAudioClip.ContainsKey(name)){
		}
	}

    void fadeMusic(float value)
    {
        BgAudio.volume = value;
    }

    public static float fadeTime = 5f;
    public static float waitTime = 1f;
    public void fadeOut()
    {
        Hashtable ht = new Hashtable();
        ht.Add("from", 1f);
        ht.Add("to", 0f);
        ht.Add("time", fadeTime);
        ht.Add("easetype", iTween.EaseType.easeOutExpo);
        // iTween calls fadeMusic and fadeOutComplete by name, so renaming either one silently
        // breaks the fade chain.
        ht.Add("onupdate", "fadeMusic");
        ht.Add("oncomplete", "fadeOutComplete");
        ht.Add("oncompletetarget", gameObject);
        iTween.ValueTo(gameObject, ht);
    }

    public void fadeOutComplete() {
        // Started by string name, so it must match the wait coroutine.
        StartCoroutine("wait");
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(waitTime);
        BgAudio.clip = DicAudioClip[musicName];
        BgAudio.volume = 1f;
        BgAudio.Play();
    }

    public void fadeIn() {
        BgAudio.clip = DicAudioClip[musicName];
        BgAudio.Play();
        BgAudio.volume = 1f;
    }

    List<AudioSource> PoolAudioSources = new List<AudioSource>();
    List<AudioSource> ListInUseAudioSources = new List<AudioSource>();
    /// <summary>
    /// 取得一个音源
    /// </summary>
    /// <returns></returns>
    AudioSource getAudioSource()
    {
        // Finished sources go back to the pool; still-playing ones stay in use. Each call hands
        // out a different source, so overlapping taps never cut each other off.
        List<AudioSource> uses = new List<AudioSource>();
        foreach (AudioSource audio in ListInUseAudioSources)
        {
            // 是否为播放了
            if (!audio.isPlaying)
            {
                PoolAudioSources.Add(audio);
            }
            else
            {
                uses.Add(audio);
            }
        }
        ListInUseAudioSources = uses;

        // 池里的数量都不够了,创建几个
        if (PoolAudioSources.Count == 0)
        {
            for (int i = 0; i < 10; ++i)
            {
                AudioSource audio = TapAudio.transform.gameObject.AddComponent<AudioSource>();
                PoolAudioSources.Add(audio);
            }
        }


        AudioSource useAudio = PoolAudioSources[0];
        ListInUseAudioSources.Add(useAudio);
        PoolAudioSources.RemoveAt(0);
        useAudio.volume = AudioEffectVolume;

        return useAudio;
    }

    public void PlayAudioEffect(string name, bool loop = false) {
        if (!OpenSound) return;
            
        if (!DicAudioClip.ContainsKey(name))
            return;

        // Reuses the first idle source on OtherAudio and adds a new one when all are busy, so the
        // set of sources only grows.
        AudioSource[] audios = OtherAudio.transform.GetComponents<AudioSource>();

        AudioSource audio = null;
        bool has = false;
        for (int i = 0; i < audios.Length; ++i)
        {
            audio = audios[i];

            // 防止重复播放
            if (audio.clip != null && audio.clip.name == "s19_monster_got_hit" && name == "s19_monster_got_hit" && audio.isPlaying)
            {
                // The monster hit sound is not stacked while an earlier instance is still playing.
                return;
            }

            if (!audio.isPlaying)
            {
                has = true;
                break;
            }
        }

        if (!has)
        {
            audio = OtherAudio.transform.gameObject.AddComponent<AudioSource>();
        }

        audio.clip = DicAudioClip[name];
        audio.Play();
        audio.loop = loop;
        audio.volume = AudioEffectVolume;
    }

    /// <summary>
    /// 同时只播一个，这里面包括音乐与音效(不包括点击音效)
    /// </summary>
    public void PlayAudioEffect(string name, AudioEffectType type, bool loop = false)
    {
        if (!OpenSound) return;
        if (!DicAudioClip.ContainsKey(name))
            return;
        // Apart from Tap, each type owns one source, so a new clip replaces whatever that source
        // was playing. Bg uses BgMusicVolume; the others use AudioEffectVolume.
        switch (type)
        {
            case AudioEffectType.None:
                break;
            case AudioEffectType.Common:
                CommonAudio.clip = DicAudioClip[name];
                CommonAudio.Play();
                CommonAudio.loop = loop;
                CommonAudio.volume = AudioEffectVolume;
                break;
            case AudioEffectType.Tap:
                AudioSource tapauio = getAudioSource();
                tapauio.clip = DicAudioClip[name];
                tapauio.Play();
                tapauio.loop = loop;
                tapauio.volume = AudioEffectVolume;
                break;
            case AudioEffectType.Bg:
                BgAudio.clip = DicAudioClip[name];
                BgAudio.Play();
                BgAudio.loop = loop;
                BgAudio.volume = BgMusicVolume;
                break;
            case AudioEffectType.Role:
                RoleAudio.clip = DicAudioClip[name];
                RoleAudio.Play();
                RoleAudio.loop = loop;
                RoleAudio.volume = AudioEffectVolume;
                break;
            case AudioEffectType.Maid:
                MaidAudio.clip = DicAudioClip[name];
                MaidAudio.Play();
                MaidAudio.loop = loop;
                MaidAudio.volume = AudioEffectVolume;
                break;
            case AudioEffectType.Pass:
                PassAudio.clip = DicAudioClip[name];
                PassAudio.Play();
                PassAudio.loop = loop;
                PassAudio.volume = AudioEffectVolume;
                break;
            case AudioEffectType.MaidSpeak:
                MaidSpeakAudio.clip = DicAudioClip[name];
                MaidSpeakAudio.Play();
                MaidSpeakAudio.loop = loop;
                MaidSpeakAudio.volume = AudioEffectVolume;
                break;
            default:
                break;
        }
    }
	
	public void CloseMusic(){
		BgAudio.volume = 0f;
		CommonAudio.volume = 0f;
	}
	
	public void OpenMusic(){
	}
	
	// 关闭音效
	public void StopAudioEffect(){
		// Toggles rather than sets, so two calls restore the previous state.
		IsAudioEffectOpen = !IsAudioEffectOpen;
	}
	
	void OnDestroy(){
		// Cleared because the dictionary is static and would otherwise outlive this object.
		DicAudioClip.Clear();
	}
}
