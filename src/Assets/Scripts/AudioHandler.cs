/*
 * Plays named sounds from a pool of AudioSource components per entry, picking clips in shuffled
 * order or at random, with random volume and pitch and an optional delay or fades. Awake builds a
 * key lookup, adds each entry's pooled sources to this object and sets the mixer volumes from
 * saved settings, then publishes the static Instance that LocalAudioSource uses to run fade
 * coroutines. Callers go through Play, Stop and IsPlaying by key. Music and sound-effect entries
 * are muted separately, and Pause and Unpause only touch categories that are not muted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;


    public class AudioHandler : MonoBehaviour {
        /// <summary>
        /// One configurable sound entry, editable in the Inspector because it is serializable. Init
        /// must run before any other method, since they all read the pool it creates.
        /// </summary>
        [System.Serializable]
        public class LocalAudioSource {
            /// <summary>
            /// Sequence plays every clip once in a shuffled order before reshuffling. Random picks
            /// any clip on each play, so the same clip can repeat.
            /// </summary>
            public enum EPlayType {
                Sequence,
                Random
            }


            [Tooltip("Make sure all audio sources in the same audio handler have unique keys. Use this when calling the Play method to play a sound.")]
            [Header("General Setup")]
            public string m_sKey;

            /// <summary>
            /// A size of 0 leaves an empty pool, so every Play on this entry logs that no valid
            /// source was found.
            /// </summary>
            [Tooltip("Set this at least to 1. The larger the pool the more sounds of this audio source can be played at the same time, without interrupting previous instances.")]
            [Range(0, 50)] public int m_iSourcePoolSize = 1;

            [Tooltip("When the Play method of audio source is called, a random audio clip out of this list is being played.")]
            [Header("Audio Source Setup")]
            public AudioClip[] m_tAudioClips;
            public AudioMixerGroup m_tMixerGroup;
            public EPlayType m_ePlayType;
            public bool m_bBypassEffects;
            public bool m_bBypassListenerEffects;
            public bool m_bBypassReverbZones;
            public bool m_bPlayOnAwake;
            public bool m_bLoop;
            /// <summary>
            /// Puts the entry in the music category for muting and pausing; otherwise it counts as
            /// a sound effect.
            /// </summary>
            public bool m_bMusic;

            /// <summary>
            /// Fade times are in seconds; values at or below Mathf.Epsilon mean no fade.
            /// </summary>
            public float m_fFadeInTime;
            public float m_fFadeOutTime;

            [Range(0, 256)] public int m_iPriority = 128;
            /// <summary>
            /// Each play picks volume and pitch uniformly between the min and max, overwriting any
            /// value SetVolume or SetPitch put on that source.
            /// </summary>
            [Range(0, 1)] public float m_fVolumeMin = 1;
            [Range(0, 1)] public float m_fVolumeMax = 1;
            [Range(-3, 3)] public float m_fPitchMin = 1;
            [Range(-3, 3)] public float m_fPitchMax = 1;
            [Range(-1, 1)] public float m_fStereoPan;
            [Range(0, 1)] public float m_fSpatialBlend;
            [Range(0, 1)] public float m_fReverbZoneMix = 1;

            /// <summary>
            /// One AudioSource per pool slot, all added to the handler's object by Init.
            /// </summary>
            AudioSource[] m_tSourcePool;
            /// <summary>
            /// Fade-out coroutine handle for each slot, kept so that a later play or stop on the
            /// slot can cancel it.
            /// </summary>
            Coroutine[] m_tFadeOuts;
            /// <summary>
            /// Next position in the shuffled clip array in Sequence mode.
            /// </summary>
            int m_iIndex;

            /// <summary>
            /// Creates the pool and copies the inspector settings onto each new source. Volume and
            /// pitch start at the maxima but are replaced on every play.
            /// </summary>
            public void Init(GameObject i_tParentObject) {
                m_tSourcePool = new AudioSource[m_iSourcePoolSize];
                m_tFadeOuts = new Coroutine[m_iSourcePoolSize];
                for (int i = 0; i < m_tSourcePool.Length; i++) {
                    m_tSourcePool[i] = i_tParentObject.AddComponent<AudioSource>();
                    m_tSourcePool[i].clip = m_tAudioClips[0];
                    m_tSourcePool[i].outputAudioMixerGroup = m_tMixerGroup;
                    m_tSourcePool[i].bypassEffects = m_bBypassEffects;
                    m_tSourcePool[i].bypassListenerEffects = m_bBypassListenerEffects;
                    m_tSourcePool[i].bypassReverbZones = m_bBypassReverbZones;
                    m_tSourcePool[i].playOnAwake = m_bPlayOnAwake;
                    m_tSourcePool[i].loop = m_bLoop;
                    m_tSourcePool[i].priority = m_iPriority;
                    m_tSourcePool[i].volume = m_fVolumeMax;
                    m_tSourcePool[i].pitch = m_fPitchMax;
                    m_tSourcePool[i].panStereo = m_fStereoPan;
                    m_tSourcePool[i].spatialBlend = m_fSpatialBlend;
                    m_tSourcePool[i].reverbZoneMix = m_fReverbZoneMix;

                }
                // Sequence mode shuffles once up front, so the first round is already in random
                // order.
                if (m_ePlayType == EPlayType.Sequence) {
                    ShuffleClips();
                }
                m_iIndex = 0;
            }

            /// <summary>
            /// Swaps each position with a randomly chosen one, possibly itself, which changes the
            /// serialized array in place.
            /// </summary>
            void ShuffleClips() {
                for (int i = 0; i < m_tAudioClips.Length; i++) {
                    int index = UnityEngine.Random.Range(0, m_tAudioClips.Length);
                    AudioClip tTempClip = m_tAudioClips[index];
                    m_tAudioClips[index] = m_tAudioClips[i];
                    m_tAudioClips[i] = tTempClip;
                }
            }

            /// <summary>
            /// Picks a pool slot and passes it to the clip picker for the play type; the delay is
            /// in seconds.
            /// </summary>
            public void Play(float i_fDelay) {
                //find first source that is not playing, or one with largest played time
                float fHighestPlayTime = float.MinValue;
                int iHighestPlayedIndex = -1;
                int iValidIndex = -1;

                // Takes the first idle slot, and while scanning busy ones remembers the slot
                // furthest into its clip. With three busy slots at times 0.2, 1.5 and 0.7, slot 1
                // is chosen.
                for (int i = 0; i < m_tSourcePool.Length; i++) {
                    if (m_tSourcePool[i].isPlaying == false) {
                        iValidIndex = i;
                        break;
                    } else {
                        float fPlayedTime = m_tSourcePool[i].time;
                        if (fPlayedTime > fHighestPlayTime) {
                            fHighestPlayTime = fPlayedTime;
                            iHighestPlayedIndex = i;
                        }
                    }
                }

                // When every slot is busy, the furthest-along sound is cut off and its slot
                // reused, with a warning naming the key.
                if (iValidIndex == -1 &&
                    iHighestPlayedIndex >= 0 &&
                    iHighestPlayedIndex < m_tSourcePool.Length) {
                    Debug.LogWarning(string.Format("Audio source pool full. New sound will try to overwrite one that is in progress. Consider increasing the source pool of {0}", m_sKey));
                    m_tSourcePool[iHighestPlayedIndex].Stop();
                    iValidIndex = iHighestPlayedIndex;
                }

                // Only reached with an empty pool, because a non-empty one always yields a slot
                // above.
                if (iValidIndex == -1) {
                    Debug.LogError(string.Format("A valid audio source was not found for {0}", m_sKey));
                    return;
                }

                if (m_ePlayType == EPlayType.Sequence) {
                    PlaySequencedSound(iValidIndex, i_fDelay);
                } else {
                    PlayRandomSound(iValidIndex, i_fDelay);
                }
            }

            /// <summary>
            /// Plays clips in the shuffled order and reshuffles once all have been used. With A, B,
            /// C shuffled to B, A, C, calls play B, A, C, and the fourth call reshuffles and starts
            /// again from index 0.
            /// </summary>
            void PlaySequencedSound(int i_iIndex, float i_fDelay) {
                if (m_iIndex >= m_tAudioClips.Length) {
                    ShuffleClips();
                    m_iIndex = 0;
                }
                m_tSourcePool[i_iIndex].clip = m_tAudioClips[m_iIndex];
                PlayClip(i_iIndex, i_fDelay);

                // Advanced even when PlayClip returns early for a missing clip, so that clip's
                // turn passes without sound.
                m_iIndex++;
            }

            /// <summary>
            /// The int overload of Random.Range excludes the upper bound, so any index from 0 to
            /// Length - 1 can be picked.
            /// </summary>
            void PlayRandomSound(int i_iIndex, float i_fDelay) {
                m_tSourcePool[i_iIndex].clip = m_tAudioClips[UnityEngine.Random.Range(0, m_tAudioClips.Length)];
                PlayClip(i_iIndex, i_fDelay);
            }

            void PlayClip(int i_iIndex, float i_fDelay) {
                if (m_tSourcePool[i_iIndex].clip == null) {
                    Debug.LogError(string.Format("Tried to play clip that is not set in audio source for {0}", m_sKey));
                    return;
                }
                // Cancels a pending fade-out on this slot. Left running, it would keep lowering
                // the volume and then stop the new clip.
                if (m_tFadeOuts[i_iIndex] != null) {
                    Instance.StopCoroutine(m_tFadeOuts[i_iIndex]);
                }
                // The randomized volume is also the target that the fade-in coroutine reads before
                // it drops the volume to zero.
                m_tSourcePool[i_iIndex].volume = UnityEngine.Random.Range(m_fVolumeMin, m_fVolumeMax);
                m_tSourcePool[i_iIndex].pitch = UnityEngine.Random.Range(m_fPitchMin, m_fPitchMax);
                // A delay takes precedence, so a delayed play starts at its full randomized volume
                // without fading in.
                if (i_fDelay > Mathf.Epsilon) {
                    m_tSourcePool[i_iIndex].PlayDelayed(i_fDelay);
                } else if(m_fFadeInTime > Mathf.Epsilon) {
                    Instance.StartFadeInCoroutine(m_tSourcePool[i_iIndex], m_fFadeInTime);
                } else {
                    m_tSourcePool[i_iIndex].Play();
                }
            }


            /// <summary>
            /// Stops every playing slot, either at once or through a fade-out coroutine run on
            /// Instance. Idle slots are left alone.
            /// </summary>
            public void Stop() {
                for (int i = 0; i < m_tSourcePool.Length; i++) {
                    if (m_tSourcePool[i].isPlaying) {
                        if(m_fFadeOutTime > Mathf.Epsilon)
                        {
                            // An earlier fade-out on the slot is cancelled first, so two fades
                            // never lower the same source.
                            if (m_tFadeOuts[i] != null) {
                                Instance.StopCoroutine(m_tFadeOuts[i]);
                            }
                            m_tFadeOuts[i] = Instance.StartFadeOutCoroutine(m_tSourcePool[i], m_fFadeOutTime);
                        }
                        else
                        {
                            m_tSourcePool[i].Stop();
                        }
                    }
                }
            }

            /// <summary>
            /// True if any pooled slot is playing.
            /// </summary>
            public bool IsPlaying() {
                for (int i = 0; i < m_tSourcePool.Length; i++) {
                    if (m_tSourcePool[i].isPlaying) {
                        return true;
                    }
                }
                return false;
            }

            public void Unmute() {
                for (int i = 0; i < m_tSourcePool.Length; i++) {
                    m_tSourcePool[i].mute = false;
                }
            }

            /// <summary>
            /// Muting silences the sources without stopping them, so clips keep advancing and
            /// looping while muted.
            /// </summary>
            public void Mute() {
                for (int i = 0; i < m_tSourcePool.Length; i++) {
                    m_tSourcePool[i].mute = true;
                }
            }

            /// <summary>
            /// The index addresses a pool slot and must be below the pool size. The value lasts
            /// only until that slot's next play rerandomizes it.
            /// </summary>
            public void SetVolume(int iIndex, float volume) {
                m_tSourcePool[iIndex].volume = volume;
            }

            public float GetVolume(int iIndex) {
                return m_tSourcePool[iIndex].volume;
            }

            public void SetPitch(int iIndex, float fPitch) {
                m_tSourcePool[iIndex].pitch = fPitch;
            }

            public float GetPitch(int iIndex) {
                return m_tSourcePool[iIndex].pitch;
            }
        }



        /// <summary>
        /// Single handler reached through Instance; each Awake replaces it with the object that ran
        /// it.
        /// </summary>
        static AudioHandler s_Instance;
        /// <summary>
        /// Maps each entry's key to its entry. Filled in Awake and used by the key-based calls.
        /// </summary>
        Dictionary<string, LocalAudioSource> m_tSourceDictionary;


        public static AudioHandler Instance {
            get {
                return s_Instance;
            }
            private set {
                s_Instance = value;
            }
        }

        /// <summary>
        /// Category mute flags, both false until SetMusicMuted or SetSfxMuted changes them. Play,
        /// Pause and Unpause consult them.
        /// </summary>
        bool m_bMuteMusic;
        bool m_bMuteSfx;

        public LocalAudioSource[] m_tAudioSources;
        /// <summary>
        /// Each mixer must expose a parameter named Volume for the volume setters to take effect.
        /// </summary>
        public AudioMixer MusicMixer;
        public AudioMixer SfxMixer;


        void Awake() {
            m_tSourceDictionary = new Dictionary<string, LocalAudioSource>();
            foreach (LocalAudioSource tLocalAudioSource in m_tAudioSources) {
                // Dictionary.Add throws on a duplicate key, which ends Awake before Instance is
                // set, so keys must be unique.
                m_tSourceDictionary.Add(tLocalAudioSource.m_sKey, tLocalAudioSource);
                tLocalAudioSource.Init(gameObject);
            }

            //set default volumes
            bool bMusicOn = SaveData.Instance.GetBool(ESaveDataKeyBool.Music);
            // Saved on/off flags become full volume (1 gives 0 dB) or silence (0 gives -144 dB).
            SetMusicVolume(bMusicOn ? 1.0f : 0.0f);
            bool bSfxOn = SaveData.Instance.GetBool(ESaveDataKeyBool.Sfx);
            SetSFXVolume(bSfxOn ? 1.0f : 0.0f);

            // Accessed with AudioHandler.Instance.Function();
            Instance = this;
        }

        /// <summary>
        /// Runs after this object's Awake, so the pools exist when play-on-awake entries start.
        /// They go through Play, so an entry in a muted category does not play.
        /// </summary>
        void Start() {
            foreach (LocalAudioSource tLocalAudioSource in m_tAudioSources) {
                if (tLocalAudioSource.m_bPlayOnAwake) {
                    PlayNoDelay(tLocalAudioSource.m_sKey);
                }
            }
        }

        /// <summary>
        /// Acts only when the flag changes, and mutes or unmutes only the music entries;
        /// sound-effect entries are untouched.
        /// </summary>
        public void SetMusicMuted(bool i_bValue) {
            if (m_bMuteMusic != i_bValue) {
                foreach (LocalAudioSource tLocalAudioSource in m_tAudioSources) {
                    if (tLocalAudioSource.m_bMusic) {
                        if (!i_bValue) {
                            tLocalAudioSource.Unmute();
                        } else {
                            tLocalAudioSource.Mute();
                        }
                    }
                }
                m_bMuteMusic = i_bValue;
            }
        }

        public void SetSfxMuted(bool i_bValue) {
            if (m_bMuteSfx != i_bValue) {
                foreach (LocalAudioSource tLocalAudioSource in m_tAudioSources) {
                    if (!tLocalAudioSource.m_bMusic) {
                        if (!i_bValue) {
                            tLocalAudioSource.Unmute();
                        } else {
                            tLocalAudioSource.Mute();
                        }
                    }
                }
                m_bMuteSfx = i_bValue;
            }
        }

        /// <summary>
        /// Expects "key" or "key,delay". "Jump,0.5" plays Jump after 0.5 s and "Jump" plays it at
        /// once. InvariantCulture keeps the dot as the decimal separator in any locale. The message
        /// must contain a key, because token 0 is always read.
        /// </summary>
        public void PlayMessage(string i_sMessage) {

            string[] tokens = i_sMessage.Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

            Play(tokens[0], tokens.Length > 1 ? float.Parse(tokens[1], System.Globalization.CultureInfo.InvariantCulture) : 0f);
        }

        public void PlayNoDelay(string i_sKey) {
            Play(i_sKey, 0f);
        }

        /// <summary>
        /// Returns the entry even when its category is muted and nothing plays, so callers can
        /// still query or stop it. An unknown key logs an error and returns null.
        /// </summary>
        public LocalAudioSource Play(string i_sKey, float i_fDelay = 0f) {
            if (m_tSourceDictionary.ContainsKey(i_sKey)) {
                LocalAudioSource tSource = m_tSourceDictionary[i_sKey];
                if ((tSource.m_bMusic && !m_bMuteMusic) || (!tSource.m_bMusic && !m_bMuteSfx)) {
                    tSource.Play(i_fDelay);
                }
                return tSource;
            } else {
                Debug.LogError(string.Format("Audio source with key {0} was not found", i_sKey));
            }
            return null;
        }

        public void Stop(string i_sKey) {
            if (m_tSourceDictionary.ContainsKey(i_sKey)) {
                LocalAudioSource tLocalAudioSource = m_tSourceDictionary[i_sKey];
                tLocalAudioSource.Stop();
            } else {
                Debug.LogError(string.Format("Audio source with key {0} was not found", i_sKey));
            }
        }

        /// <summary>
        /// An unknown key logs an error and reports false.
        /// </summary>
        public bool IsPlaying(string i_sKey) {
            if (m_tSourceDictionary.ContainsKey(i_sKey)) {
                LocalAudioSource tLocalAudioSource = m_tSourceDictionary[i_sKey];
                return tLocalAudioSource.IsPlaying();
            } else {
                Debug.LogError(string.Format("Audio source with key {0} was not found", i_sKey));
            }
            return false;
        }

        public void Unpause() {
            foreach (LocalAudioSource tLocalAudioSource in m_tAudioSources) {
                if ((tLocalAudioSource.m_bMusic && !m_bMuteMusic) || (!tLocalAudioSource.m_bMusic && !m_bMuteSfx)) {
                    tLocalAudioSource.Unmute();
                }
            }
        }

        /// <summary>
        /// Pausing mutes each entry in an unmuted category, so its sounds keep running silently.
        /// Muted categories are skipped, so Unpause does not unmute them either.
        /// </summary>
        public void Pause() {
            foreach (LocalAudioSource tLocalAudioSource in m_tAudioSources) {
                if ((tLocalAudioSource.m_bMusic && !m_bMuteMusic) || (!tLocalAudioSource.m_bMusic && !m_bMuteSfx)) {
                    tLocalAudioSource.Mute();
                }
            }
        }

        /// <summary>
        /// Stops all entries, using each entry's fade-out when it has one.
        /// </summary>
        public void Stop() {
            foreach (LocalAudioSource tLocalAudioSource in m_tAudioSources) {
                tLocalAudioSource.Stop();
            }
        }

        /// <summary>
        /// The fade runs on this handler, so it halts if the handler's object is disabled or
        /// destroyed.
        /// </summary>
        public void StartFadeInCoroutine(AudioSource audioSource, float fDuration)
        {
            StartCoroutine( audioSource.PlayWithFadeIn(fDuration) );
        }

        /// <summary>
        /// Returns the handle so that LocalAudioSource can cancel the fade later.
        /// </summary>
        public Coroutine StartFadeOutCoroutine(AudioSource audioSource, float fDuration)
        {
            return StartCoroutine( audioSource.StopWithFadeOut(fDuration) );
        }

        /// <summary>
        /// Converts linear gain to decibels as 20 * log10: 1 gives 0 dB, 0.5 about -6.02 dB and 0.1
        /// gives -20 dB. Zero maps to -144 dB, because log10(0) is negative infinity.
        /// </summary>
        float LinearToDecibel(float linear) {
            float dB;

            if (linear != 0)
                dB = 20.0f * Mathf.Log10(linear);
            else
                dB = -144.0f;

            return dB;
        }

        public void SetMusicVolume(float fNewValue) {
            MusicMixer.SetFloat("Volume", LinearToDecibel(fNewValue));
        }

        public void SetSFXVolume(float fNewValue) {
            SfxMixer.SetFloat("Volume", LinearToDecibel(fNewValue));
        }
    }

    /// <summary>
    /// Coroutine helpers run by AudioHandler; each advances one step per frame after yield return
    /// null.
    /// </summary>
    public static class AudioSourceExtension {
        /// <summary>
        /// Starts playback, then ramps the volume from 0 back up to the source's current volume at
        /// target/duration per second. For example, 0.8 over 2 s rises by 0.4 per second. A zero
        /// duration just plays.
        /// </summary>
        public static IEnumerator PlayWithFadeIn(this AudioSource audioSource, float duration) {
            audioSource.Play();

            if(duration != 0.0f) {
                float fTargetVolume = audioSource.volume;
                audioSource.volume = 0.0f;

                while(audioSource.volume < fTargetVolume) {
                    audioSource.volume += Time.deltaTime * (fTargetVolume / duration);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Lowers the volume at start/duration per second until it reaches 0, then stops. For
        /// example, 0.6 over 3 s falls by 0.2 per second. A zero duration stops at once.
        /// </summary>
        public static IEnumerator StopWithFadeOut(this AudioSource audioSource, float duration) {
            if(duration != 0.0f) {
                float fStartingVolume = audioSource.volume;

                while(audioSource.volume > 0.0f) {
                    audioSource.volume -= Time.deltaTime * (fStartingVolume / duration);
                    yield return null;
                }
            }

            audioSource.Stop();
        }
    }
