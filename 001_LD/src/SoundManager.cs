using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SoundManager : Singleton<SoundManager>
{
    ////[public 변수.]////
	public bool						bMuteInstantSound = false;
	private PlayableSound			kOneShotPlayer = null;
    public float					fVolume = 1.0f;			// 관리되는 BGM 사운드의 볼륨값.
    public float					fBGMFadeTime = 0.5f;	// BGM 사운드의 페이드 효과 타임. (0.1 ~ 0.5초 권장)
    public BGMFadeControl			kBGMFadeControl = new BGMFadeControl();

    public Dictionary<GameObject, PlayableSound>	
									dicRegisteredSounds = new Dictionary<GameObject, PlayableSound>();


    ////[Public Methods]////
    public SoundManager()
    {

    }

    public override void Initialize()
    {
		// Mute flags come from the option manager, so GameManager must already be set up before
		// Start runs; the option stores "on", hence the negation.
		SetMuteBGMSound(!Singleton<GameManager>.instance.OptionManager.bBGMStatus);
		SetMuteInstantSound(!Singleton<GameManager>.instance.OptionManager.bEFXSoundStatus);

        // Creating the one-shot player last means mute state is set before any one-shot source can
        // be handed out.
        this.CreateOneShotPlayer();
    }

    public void SetMuteBGMSound(bool bMute)
    {
        kBGMFadeControl.SetMuteStatus(bMute);
    }

	public void SetMuteInstantSound(bool bMute)
	{
		bMuteInstantSound = bMute;

        // The values are copied first so the loop does not walk the live dictionary while
        // StopSound runs.
        foreach (PlayableSound kPlayableSound in this.dicRegisteredSounds.Values.ToList().ToArray())
        {
            if (kPlayableSound == null)
                continue;

            foreach (PlayableSound.SoundSource kSource in kPlayableSound.ltSoundSources.ToArray())
            {
                if (kSource == null)
                    continue;

                // Only effect sounds are stopped; BGM muting is left to the fade control, which
                // drops volume to zero instead of stopping.
                if (!kSource.bBGM && bMute)
                {
                    // 음소거를 다시 풀기 위해서는 'PlaySound'를 재호출 시켜줘야 한다..
                    kPlayableSound.StopSound(kSource.strSoundKey, false);
                }
            }
        }
	}

    public void StopBGMSound()
    {
        if (kBGMFadeControl != null)
            kBGMFadeControl.StopBGMSound();
    }

    /// <summary>
    /// 사운드 재생을 위해 PlayableSound를 등록한다..
    /// </summary>
    public bool RegisterSound(GameObject kObject, PlayableSound kPlayableSound)
    {
        // One PlayableSound per GameObject; a second registration is refused rather than replacing
        // the first.
        if (dicRegisteredSounds.ContainsKey(kObject))
        {
            Debug.LogWarning("SoundManager::RegisterSound - kObject Key was conflicted.. kObject: " + kObject);
            return false;
        }

        dicRegisteredSounds.Add(kObject, kPlayableSound);
        return true;
    }

    /// <summary>
    /// 등록한 'GameObject(Key)' -> 'PlayableSound(Value)'를 조사하여 특정 GameObject의 사운드를 재생.
    /// </summary>
    public bool PlaySound(GameObject kObject, string strSoundKey)
    {
        PlayableSound kPlayableSound = null;
        if (dicRegisteredSounds.TryGetValue(kObject, out kPlayableSound))
            return kPlayableSound.PlaySound(strSoundKey);

        return false;
    }

    /// <summary>
    /// 이미 등록해둔 사운드 파일로 PlayableSound 구문을 순차검색하여 해당 키값으로 등록된 사운드를 전부 재생시킨다.
    ///  
    /// (최초 탐색된 PlayableSound만으로 작동시키고 싶거나, 1회성으로만 작동시키고 싶을 땐 FindSoundsByKey -> PlaySound을 사용.)
    /// </summary>
    public bool PlaySoundsByKey(string strSoundKey)
    {
        List<PlayableSound> ltPlayableSounds = new List<PlayableSound>(FindSoundsByKey(strSoundKey));
        foreach (PlayableSound kSound in ltPlayableSounds.ToArray())
            kSound.PlaySound(strSoundKey);

        return ltPlayableSounds.Count > 0 ? true : false;
    }

    /// <summary>
    /// 등록한 'GameObject(Key)' -> 'PlayableSound(Value)'를 조사하여 특정 GameObject의 사운드를 중지.
    /// </summary>
    public bool StopSound(GameObject kObject, string strSoundKey)
    {
        PlayableSound kPlayableSound = null;
        if (dicRegisteredSounds.TryGetValue(kObject, out kPlayableSound))
            return kPlayableSound.StopSound(strSoundKey);

        return false;
    }

    /// <summary>
    /// 이미 등록해둔 사운드 파일로 PlayableSound 구문을 순차검색하여 해당 키값으로 등록된 사운드를 전부 중지시킨다.
    /// 
    /// (최초 탐색된 PlayableSound만으로 정지시키고 싶거나, 1회성으로만 정지키길 원할 땐 FindSoundsByKey -> StopSound을 사용.)
    /// </summary>
    public bool StopSoundsByKey(string strSoundKey)
    {
        List<PlayableSound> ltPlayableSounds = new List<PlayableSound>(FindSoundsByKey(strSoundKey));
        foreach (PlayableSound kSound in ltPlayableSounds.ToArray())
            kSound.StopSound(strSoundKey);

        return ltPlayableSounds.Count > 0 ? true : false;
    }

    /// <summary>
    /// 등록된 'PlayableSound'에 담겨있는 사운드들을 모두 중지한다.
    /// </summary>
    public void StopAllSounds()
    {
        foreach (PlayableSound kPlayableSound in this.dicRegisteredSounds.Values)
            kPlayableSound.StopAllSounds();
    }

    /// <summary>
    /// 이미 등록해둔 사운드 키로 PlayableSound 목록을 조사하여 해당 키를 가진 PlayableSound들을 배열로 리턴함.
    /// 
    /// ex) 탐색된 PlayableSound에서 해당 키값으로 동작되는 사운드만 특정 구간으로 제어하고 싶거나, 일부만 조절하고 싶을 경우 사용하면 된다.
    ///     해당 함수에서 Array로 담겨진 PlayableSound 목록에서 알맞은 사운드를 골라 재생하도록..
    /// </summary>
    public PlayableSound[] FindSoundsByKey(string strSoundKey)
    {
        List<PlayableSound> ltMatching = new List<PlayableSound>();
        foreach (PlayableSound kSound in this.dicRegisteredSounds.Values)
        {
            if (kSound.ContainSoundKey(strSoundKey))
                ltMatching.Add(kSound);
        }

        return ltMatching.ToArray();
    }

    /// <summary>
    /// Called when a PlayableSound starts a source: BGM is handed to the fade control with a fixed
    /// 0.75 second fade, and effects started while muted play at zero volume.
    /// </summary>
    public void OnNotify_PlaySound(PlayableSound kPlayableSound, PlayableSound.SoundSource kSoundSource, AudioSource kAudioSource)
    {
		if (kSoundSource.bBGM)
		{
			// The fade time passed here is fixed at 0.75, so fBGMFadeTime is not used on this
			// path.
			kBGMFadeControl.AddBGMSound(kAudioSource, 0.75f);
		}
		else if (bMuteInstantSound)
		{
			kAudioSource.volume = 0.0f;
		}
    }

    public void OnNotify_StopSound(PlayableSound kPlayableSound, PlayableSound.SoundSource kSoundSource, AudioSource kAudioSource)
    {
        if (kSoundSource.bBGM)
            kBGMFadeControl.StopBGMSound();
    }

    public void CreateOneShotPlayer()
    {
        if (kOneShotPlayer == null)
        {
            // The player object is parented under this manager so it shares the manager's
            // lifetime.
            GameObject kPlayerObj = new GameObject("OneShotSoundPlayer", typeof(PlayableSound));
            if (kPlayerObj != null)
            {
                kPlayerObj.transform.parent = this.transform;
                this.kOneShotPlayer = kPlayerObj.GetComponent<PlayableSound>();
            }
        }
    }

    /// <summary>
    /// Returns null until CreateOneShotPlayer has run, so callers must check the slot.
    /// </summary>
    public AudioSource GetOneShotPlaySlot()
    {
        if (this.kOneShotPlayer == null)
            return null;

        return kOneShotPlayer.FindPlayableSourceFromPool();
    }

	////[Unity Methods]////
    void Start()
    {
        this.Initialize();
    }

    void Update()
    {
        if (kBGMFadeControl != null)
            kBGMFadeControl.Update();
    }


    /// <summary>
    /// Tracks at most one fading-in and one fading-out BGM source and steps their volumes each
    /// frame from Update.
    /// </summary>
    public class BGMFadeControl
    {
        public AudioSource kFadeInSource = null;
        public AudioSource kFadeOutSource = null;
        public float fFadeTime = 1.0f;
        public FadeOption enFadeOption = FadeOption.FadeOpt_None;
        public float fFadeAccumFactor = 0.0f;
        public bool bMuteBGMSound = false;

        /// <summary>
        /// 새로운 배경음악을 페이드 처리함. 
        /// 만약, 기존 동작되고 있던 배경음악이 있을 경우 현재 배경음악을 자동으로 페이드 OUT 처리
        /// </summary>
        public void AddBGMSound(AudioSource kFadeSource, float _fFadeTime = 0.75f)
        {
            // Restarting the same clip stops the current source first, so it is treated as a fresh
            // fade-in instead of a crossfade with itself.
            if (kFadeInSource != null && kFadeSource != null && kFadeInSource != kFadeSource && kFadeInSource.clip == kFadeSource.clip)
            {
                kFadeInSource.Stop();
                kFadeInSource = null;
            }

            if (kFadeInSource == null || kFadeInSource == kFadeSource)
            {
                if (kFadeOutSource != null)
                    kFadeOutSource.Stop();
                kFadeOutSource = null;

                kFadeInSource = kFadeSource;
                enFadeOption = FadeOption.FadeOpt_In;
            }
            else
            {
                // The old BGM becomes the fade-out source; any earlier fade-out source is stopped
                // and dropped.
                if (kFadeOutSource != null)
                    kFadeOutSource.Stop();
                kFadeOutSource = kFadeInSource;
                kFadeInSource = kFadeSource;

                enFadeOption = FadeOption.FadeOpt_Crossfade;
            }

            if (bMuteBGMSound && kFadeSource != null)
                kFadeSource.volume = 0.0f;

            fFadeTime = _fFadeTime;
            fFadeAccumFactor = 0.0f;
        }

        /// <summary>
        /// 페이드 효과(AudioSource/fVolume 참조)를 이용하여 현재 재생중인 BGM을 정지시키려 할 때..
        /// </summary>
        public void StopBGMSound()
        {
            // With no current BGM this does nothing, leaving any fade already running untouched.
            if (kFadeInSource != null)
            {
                kFadeOutSource = kFadeInSource;
                kFadeInSource = null;
                enFadeOption = FadeOption.FadeOpt_Out;
                fFadeAccumFactor = 0.0f;
            }
        }

        public void SetMuteStatus(bool bMute)
        {
            this.bMuteBGMSound = bMute;
            
            // Muting sets volume directly; Update then stops writing volumes while muted, so
            // unmuting restores full volume at once instead of resuming the fade.
            if (this.kFadeInSource != null)
                this.kFadeInSource.volume = bMute ? 0.0f : Singleton<SoundManager>.instance.fVolume;
            
            if (this.kFadeOutSource != null)
                this.kFadeOutSource.volume = bMute ? 0.0f : Singleton<SoundManager>.instance.fVolume;
        }

        public void Update()
        {
			if (enFadeOption != FadeOption.FadeOpt_None)
			{
				// The fade time is floored at 0.1 seconds; with fFadeTime 0.75 and a 60 fps frame
				// the factor rises by about 0.022 per frame, reaching 1 after about 45 frames.
				fFadeAccumFactor = Mathf.Clamp01(fFadeAccumFactor + ((1.0f / Mathf.Max(0.1f, fFadeTime)) * Time.deltaTime));

				if (bMuteBGMSound == false)
				{
	                if (kFadeInSource != null)
	                    kFadeInSource.volume = Mathf.Clamp(fFadeAccumFactor, 0.0f, Singleton<SoundManager>.instance.fVolume);

	                if (kFadeOutSource != null)
	                    kFadeOutSource.volume = Mathf.Clamp(1.0f - fFadeAccumFactor, 0.0f, Singleton<SoundManager>.instance.fVolume);
	            }

                // The finishing step runs even when muted, so a muted fade-out is still stopped on
                // time.
                if (fFadeAccumFactor >= 1.0f)
                {
                    enFadeOption = FadeOption.FadeOpt_None;

                    if (kFadeOutSource != null)			// 페이드 효과를 통해 정지시켜야 하는 BGM 정지..
                    {
                        kFadeOutSource.Stop();
                        kFadeOutSource = null;
                    }
                }
            }
        }

        public enum FadeOption { FadeOpt_In, FadeOpt_Out, FadeOpt_Crossfade, FadeOpt_None };
    }
}
