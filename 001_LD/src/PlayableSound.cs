/*
 * Keeps a keyed list of sound entries and plays each one in one of two ways: ambient entries
 * borrow an idle AudioSource from a pool of components added to this GameObject, and solid entries
 * play through their own AudioSource on a separate "AudioAnchor" GameObject. The anchor is placed
 * either at a transform plus a rotated offset or at a world point. Awake runs Initialize, which
 * builds anchors for solid entries already in the list and creates the reserve pool slots. Start
 * then registers with the SoundManager singleton and plays the play-on-awake entries. The Add
 * methods replace any entry with the same key, the Play and Stop methods look entries up by key,
 * and every play is reported to SoundManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayableSound : MonoBehaviour
{
    /// <summary>
    /// Pool of AudioSource components on this GameObject, shared by all ambient entries; a source
    /// is free whenever it is not playing, and the pool grows when none is free.
    /// </summary>
    [HideInInspector] public List<AudioSource> ltAmbientSources = new List<AudioSource>();
    /// <summary>
    /// Lookups take the first entry whose strSoundKey matches, and the Add methods remove that
    /// first match before adding, so each Add leaves one entry for its key.
    /// </summary>
    [HideInInspector] public List<SoundSource> ltSoundSources = new List<SoundSource>();
    /// <summary>
    /// Number of idle pool sources Initialize creates up front; zero or a negative value creates
    /// none, and more are still created on demand.
    /// </summary>
    public int iReserveAmbientSlots = 2;

    /// <summary>
    /// initialize clips
    /// </summary>
    public virtual void Initialize()
    {
        // Only Type_Solid entries need work here; ambient entries hold no AudioSource of their own
        // until they borrow one from the pool at play time.
        foreach (SoundSource kSoundSource in ltSoundSources.ToArray())
        {
            if (kSoundSource == null) continue;

            if (kSoundSource.enSoundType == SoundSource.SoundType.Type_Solid)
            {
                if (kSoundSource.bPlayOnGround)
                {
                    // With bPlayOnGround, vSolidLocation is a world point; otherwise it is an
                    // offset from kSolidTrans, and a null kSolidTrans makes the attach return
                    // false without creating an anchor, so playing that entry later returns false.
                    kSoundSource.Attach3DSoundToScene(kSoundSource.vSolidLocation);
                }
                else
                {
                    kSoundSource.Attach3DSoundTo(kSoundSource.kSolidTrans, kSoundSource.vSolidLocation);
                }
            }
        }

        // create reserve ambient slots
        for (int iAmbientSource = 0; iAmbientSource < iReserveAmbientSlots; iAmbientSource++)
        {
            CreateAudioSource();
        }
    }

    /// <summary>
    /// a ambient sound
    /// </summary>
    public virtual bool AddAmbientSound(AudioClip kAudioClip, string strSoundKey, bool bBGM, bool bLoop, bool bPlayOnAwake, float fVolume = -1f)
    {
        // A null clip is rejected before any existing entry with the key is touched, so the old
        // entry survives a failed call.
        if (kAudioClip == null) return false;

        // remove same index
        int iSameIndex = ltSoundSources.FindIndex(x => x.strSoundKey == strSoundKey);
        if (iSameIndex >= 0)
        {
            if (ltSoundSources[iSameIndex] != null && ltSoundSources[iSameIndex].kAudioSource3D != null)
            {
                Destroy(ltSoundSources[iSameIndex].kAudioSource3D.gameObject);
            }
            ltSoundSources.RemoveAt(iSameIndex);
        }

        // add sound
        ltSoundSources.Add(new SoundSource(this, strSoundKey, kAudioClip, bBGM, bLoop, bPlayOnAwake, fVolume));
        return true;
    }

    /// <summary>
    /// a 3D solid sound
    /// </summary>
    public virtual bool Add3DSound(AudioClip kAudioClip, string strSoundKey, Transform kTransform, Vector3 vOffset, bool bLoop, bool bPlayOnAwake, float fVolume = -1f)
    {
        if (kAudioClip == null) return false;

        // remove same index
        int iSameIndex = ltSoundSources.FindIndex(x => x.strSoundKey == strSoundKey);
        if (iSameIndex >= 0)
        {
            if (ltSoundSources[iSameIndex] != null && ltSoundSources[iSameIndex].kAudioSource3D != null)
            {
                Destroy(ltSoundSources[iSameIndex].kAudioSource3D.gameObject);
            }
            ltSoundSources.RemoveAt(iSameIndex);
        }

        // add sound
        SoundSource kSoundSource = new SoundSource(this, strSoundKey, kAudioClip, false, bLoop, bPlayOnAwake, fVolume);
        // The old entry with this key is already gone at this point, so a null kTransform drops
        // the previous entry and adds nothing.
        if (kSoundSource == null || kSoundSource.Attach3DSoundTo(kTransform, vOffset) == false) return false;

        ltSoundSources.Add(kSoundSource);
        return true;
    }

    public virtual bool Add3DSound(AudioClip kAudioClip, string strSoundKey, Vector3 vLocation, bool bLoop, bool bPlayOnAwake, float fVolume = -1f)
    {
        if (kAudioClip == null) return false;

        // remove same index
        int iSameIndex = ltSoundSources.FindIndex(x => x.strSoundKey == strSoundKey);
        if (iSameIndex >= 0)
        {
            if (ltSoundSources[iSameIndex] != null && ltSoundSources[iSameIndex].kAudioSource3D != null)
            {
                Destroy(ltSoundSources[iSameIndex].kAudioSource3D.gameObject);
            }
            ltSoundSources.RemoveAt(iSameIndex);
        }

        // add sound
        SoundSource kSoundSource = new SoundSource(this, strSoundKey, kAudioClip, false, bLoop, bPlayOnAwake, fVolume);
        // The anchor is not parented, so it stays at vLocation however this GameObject moves.
        if (kSoundSource == null || kSoundSource.Attach3DSoundToScene(vLocation) == false) return false;

        ltSoundSources.Add(kSoundSource);
        return true;
    }

    /// <summary>
    /// play the avaliable sound
    /// </summary>
    public virtual bool PlaySound(string strSoundKey)
    {
        SoundSource kSoundSource = ltSoundSources.Find(x => x.strSoundKey == strSoundKey);
        if (kSoundSource == null) return false;

        // Uses the stored loop flag and stored volume.
        return kSoundSource.PlaySound();
    }

    public virtual bool PlaySound(string strSoundKey, float fVolume)
    {
        SoundSource kSoundSource = ltSoundSources.Find(x => x.strSoundKey == strSoundKey);
        if (kSoundSource == null) return false;

        // The caller's volume is applied as given, so a negative value is passed straight to the
        // AudioSource instead of resolving to the manager volume.
        return kSoundSource.PlaySound(kSoundSource.bLoop, fVolume);
    }

    public virtual bool PlaySound(string strSoundKey, bool bLoop)
    {
        SoundSource kSoundSource = ltSoundSources.Find(x => x.strSoundKey == strSoundKey);
        if (kSoundSource == null) return false;

        // A negative stored fVolume resolves to the SoundManager's global volume.
        return kSoundSource.PlaySound(bLoop, kSoundSource.fVolume < 0f ? Singleton<SoundManager>.instance.fVolume : kSoundSource.fVolume);
    }

    public virtual bool PlaySound(string strSoundKey, bool bLoop, float fVolume)
    {
        SoundSource kSoundSource = ltSoundSources.Find(x => x.strSoundKey == strSoundKey);
        if (kSoundSource == null) return false;

        return kSoundSource.PlaySound(bLoop, fVolume);
    }

    /// <summary>
    /// stop the sound
    /// </summary>
    public virtual bool StopSound(string strSoundKey, bool bImmediate = false)
    {
        // An unknown key does nothing.
        SoundSource kSoundSource = ltSoundSources.Find(x => x.strSoundKey == strSoundKey);
        if (kSoundSource != null)
        {
            // A solid entry stops its anchor source at once, whatever the BGM flag or bImmediate.
            if (kSoundSource.enSoundType == SoundSource.SoundType.Type_Solid)
            {
                if (kSoundSource.kAudioSource3D != null)
                {
                    kSoundSource.kAudioSource3D.Stop();
                }
            }
            else if (kSoundSource.enSoundType == SoundSource.SoundType.Type_Ambient)
            {
                // Ambient entries do not record which pool source they used, so every playing pool
                // source with the same clip is matched; this includes sources started by another
                // key that shares the clip.
                List<AudioSource> ltPlayableSources = ltAmbientSources.FindAll(x => x.clip == kSoundSource.kAudioClip && x.isPlaying == true);
                if (ltPlayableSources != null)
                {
                    foreach (AudioSource kAudioSource in ltPlayableSources.ToArray())
                    {
                        // check whether it is a BGM
                        if (kSoundSource.bBGM == true && bImmediate == false)
                        {
                            OnNotify_StopSound(kSoundSource, kAudioSource);
                        }
                        else
                        {
                            kAudioSource.Stop();
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// stop all sounds
    /// </summary>
    public virtual void StopAllSounds(bool bImmediate = false)
    {
        // Each entry is stopped through its key, so the same BGM and bImmediate rules apply to
        // every entry.
        foreach (SoundSource kSoundSource in ltSoundSources.ToArray())
        {
            if (kSoundSource == null) continue;
            StopSound(kSoundSource.strSoundKey, bImmediate);
        }
    }

    /// <summary>
    /// whether it contian the sound of key
    /// </summary>
    public virtual bool ContainSoundKey(string strSoundKey)
    {
        return ltSoundSources.Find(x => x.strSoundKey == strSoundKey) != null ? true : false;
    }

    /// <summary>
    /// find a playable audio source from pool
    /// </summary>
    public virtual AudioSource FindPlayableSourceFromPool()
    {
        // Reuses the first pool source that is not playing; its clip and settings are overwritten
        // by InitAudioAttributes on the next play.
        AudioSource kAudioSource = ltAmbientSources.Find(x => x.isPlaying == false);
        if (kAudioSource == null)
        {
            // No free source means the pool grows by one, and the pool has no upper limit.
            kAudioSource = CreateAudioSource();
        }
        return kAudioSource;
    }

    /// <summary>
    /// create a audio source
    /// </summary>
    public virtual AudioSource CreateAudioSource()
    {
        // Pool sources are components on this GameObject, so all ambient sounds play from its
        // position.
        AudioSource kAudioSource = this.gameObject.AddComponent<AudioSource>();

        kAudioSource.loop = false;
        kAudioSource.playOnAwake = false;
        kAudioSource.volume = 1f;
        // These defaults only hold until the first play, which rewrites clip, loop, volume,
        // playOnAwake and hideFlags.
        kAudioSource.Stop();

        ltAmbientSources.Add(kAudioSource);
        return kAudioSource;
    }

    /// <summary>
    /// notify a sound was played
    /// </summary>
    public virtual void OnNotify_PlaySound(SoundSource kSoundSource, AudioSource kAudioSource)
    {
        SoundManager kSoundManager = Singleton<SoundManager>.instance;
        // With no SoundManager instance, the notification is skipped and the play itself still
        // stands.
        if (kSoundManager != null)
        {
            kSoundManager.OnNotify_PlaySound(this, kSoundSource, kAudioSource);
        }
    }

    /// <summary>
    /// notify a sound was stopped
    /// </summary>
    public virtual void OnNotify_StopSound(SoundSource kSoundSource, AudioSource kAudioSource)
    {
        SoundManager kSoundManager = Singleton<SoundManager>.instance;
        if (kSoundManager != null)
        {
            kSoundManager.OnNotify_StopSound(this, kSoundSource, kAudioSource);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void Awake()
    {
        // Running this in Awake gives solid entries their anchors and the pool its reserve slots
        // before Start plays anything.
        Initialize();
    }

    /// <summary>
    /// 启动
    /// </summary>
    public virtual void Start()
    {
        SoundManager kSoundManager = Singleton<SoundManager>.instance;
        if (kSoundManager != null)
        {
            kSoundManager.RegisterSound(this.gameObject, this);
        }

        // Entries are played in list order, and each ambient one takes its own pool source.
        List<SoundSource> ltSources = ltSoundSources.FindAll(x => x.bPlayOnAwake);
        foreach (SoundSource kSoundSource in ltSources.ToArray())
        {
            if (kSoundSource == null) continue;
            if (kSoundSource.bPlayOnAwake == false) continue;

            kSoundSource.PlaySound();

            // The BGM starts playing first, and then the fade control's mute status is applied
            // when the manager asks for muted BGM.
            if (kSoundSource.bBGM == true && kSoundManager != null && kSoundManager.kBGMFadeControl.bMuteBGMSound == true)
            {
                kSoundManager.kBGMFadeControl.SetMuteStatus(true);
            }
        }
    }

    /// <summary>
    /// class inner sound source
    /// </summary>
    [System.Serializable]
    public class SoundSource
    {
        /// <summary>
        /// Ambient plays through the owner's pool; Solid plays through the entry's own anchor
        /// source.
        /// </summary>
        public enum SoundType
        {
            Type_Ambient = 0,
            Type_Solid = 1,
        }

        [HideInInspector] public bool bFoldoutInEditor;
        public bool bBGM;
        public bool bLoop;
        public bool bPlayOnAwake;
        /// <summary>
        /// Read only by Initialize, to choose between a world point and a transform-relative
        /// anchor.
        /// </summary>
        public bool bPlayOnGround;
        public Transform kSolidTrans;
        public string strSoundKey;
        public SoundType enSoundType;

        [HideInInspector] public PlayableSound kPlayableOwner;
        public AudioClip kAudioClip;
        /// <summary>
        /// Set by the Attach methods; it stays null for ambient entries.
        /// </summary>
        [HideInInspector] public AudioSource kAudioSource3D;
        /// <summary>
        /// With bPlayOnGround false, this is an offset in kSolidTrans's rotated frame rather than a
        /// position.
        /// </summary>
        public Vector3 vSolidLocation = Vector3.zero;
        /// <summary>
        /// The constructor always assigns fVolume, so this initializer only matters for instances
        /// not built through it.
        /// </summary>
        public float fVolume = 1f;

        public SoundSource(PlayableSound _kPlayableOwner, string _strSoundKey, AudioClip _kAudioClip, bool _bBGM, bool _bLoop, bool _bPlayOnAwake, float _fVolume = -1f)
        {
            this.bBGM = _bBGM;
            this.bLoop = _bLoop;
            // The -1 default is kept as is here; only the PlaySound calls without a volume resolve it, so
            // InitAudioAttributes can write a negative volume into an AudioSource until a play
            // overrides it.
            this.fVolume = _fVolume;
            this.kAudioClip = _kAudioClip;
            this.strSoundKey = _strSoundKey;
            this.bPlayOnAwake = _bPlayOnAwake;
            this.kPlayableOwner = _kPlayableOwner;
            // Every entry starts ambient; only the Attach methods switch it to Type_Solid.
            this.enSoundType = SoundType.Type_Ambient;
        }

        /// <summary>
        /// attach a 3D sound to a transform
        /// </summary>
        public virtual bool Attach3DSoundTo(Transform kTransform, Vector3 vOffset)
        {
            if (kTransform == null) return false;

            enSoundType = SoundType.Type_Solid;

            GameObject kGameObject = new GameObject("AudioAnchor");
            // Parenting comes before positioning, so the anchor follows kTransform afterwards.
            kGameObject.transform.parent = kTransform;
            // The anchor is parented and placed in world space at the parent's position plus the
            // rotated offset; e.g. a parent at (10,0,0) with offset (0,1,0) and no rotation gives a
            // world position of (10,1,0).
            kGameObject.transform.position = kTransform.position + kTransform.rotation * vOffset;
            // An identity local rotation keeps the anchor aligned with its parent.
            kGameObject.transform.localRotation = Quaternion.identity;
            kAudioSource3D = kGameObject.AddComponent(typeof(AudioSource)) as AudioSource;

            // The anchor and the Type_Solid flag are already set when this runs, so a null clip
            // returns false but leaves both in place.
            return InitAudioAttributes(kAudioSource3D);
        }

        /// <summary>
        /// attach a 3D sound to a point on ground
        /// </summary>
        public virtual bool Attach3DSoundToScene(Vector3 kLocation)
        {
            enSoundType = SoundType.Type_Solid;

            GameObject kGameObject = new GameObject("AudioAnchor");
            kGameObject.transform.position = kLocation;
            kGameObject.transform.rotation = Quaternion.identity;
            kAudioSource3D = kGameObject.AddComponent(typeof(AudioSource)) as AudioSource;

            return InitAudioAttributes(kAudioSource3D);
        }

        /// <summary>
        /// initialize the attributes of the sound
        /// </summary>
        public virtual bool InitAudioAttributes(AudioSource kAudioSource)
        {
            if (kAudioClip == null) return false;

            kAudioSource.clip = kAudioClip;
            kAudioSource.loop = bLoop;
            kAudioSource.volume = fVolume;
            kAudioSource.playOnAwake = bPlayOnAwake;
            // Hides the AudioSource component from the hierarchy and inspector and keeps it out of
            // saved scenes; pool sources pick this up on their first play.
            kAudioSource.hideFlags = HideFlags.HideAndDontSave;
            return true;
        }

        public virtual bool PlaySound()
        {
            // For example, a stored volume of -1 with a manager volume of 0.5 plays at 0.5, while
            // a stored 0.8 plays at 0.8.
            return PlaySound(bLoop, fVolume < 0f ? Singleton<SoundManager>.instance.fVolume : fVolume);
        }

        /// <summary>
        /// play the sound
        /// </summary>
        public virtual bool PlaySound(bool _bLoop, float _fVolume)
        {
            if (kAudioClip == null) return false;

            // check whether it is a 3D sound
            if (enSoundType == SoundType.Type_Ambient)
            {
                AudioSource kAudioSource = kPlayableOwner.FindPlayableSourceFromPool();
                // The entry's attributes are written first, and then loop and volume are
                // overridden by the arguments, so the stored settings apply only to clip and
                // playOnAwake.
                if (kAudioSource == null || InitAudioAttributes(kAudioSource) == false) return false;

                kAudioSource.loop = _bLoop;
                kAudioSource.volume = _fVolume;
                kAudioSource.Play();

                // The notification passes the exact pool source used, so SoundManager can later be
                // given that same source on a BGM stop.
                kPlayableOwner.OnNotify_PlaySound(this, kAudioSource);
            }
            else
            {
                // A solid entry whose attach failed has no source and cannot play.
                if (kAudioSource3D == null) return false;

                kAudioSource3D.loop = _bLoop;
                kAudioSource3D.volume = _fVolume;
                kAudioSource3D.Play();

                kPlayableOwner.OnNotify_PlaySound(this, kAudioSource3D);
            }

            return true;
        }
    }
}
