/*
 * Drives the pitch and volume of two looping sounds, a drift sound and a car engine, from a speed
 * value that other code passes in through SetBaseSpeed. Start finds the AudioHandler, starts both
 * clips, keeps the drift clip's starting volume and mutes both, so callers must unmute them to
 * hear anything. Every frame Update maps the current speed onto a pitch for each clip, while the
 * press and no-press methods switch the drift clip between full and half volume.
 */
using UnityEngine;

public class CarDriftSound : MonoBehaviour
{
    AudioHandler AudioStuff;
    AudioHandler.LocalAudioSource driftAudio;
    AudioHandler.LocalAudioSource engineAudio;

    float m_fStartPitchDrift = 1.0f;
    float m_fPitchDrift = 1.0f;
    public float MinPitchDrift = 0.8f;
    public float MaxPitchDrift = 1.2f;
    public float MinRotateSpeedDrift = 60;
    public float MaxRotateSpeedDrift = 130;

    float m_fStartPitchEngine = 1.0f;
    float m_fPitchEngine = 1.0f;
    public float MinPitchEngine = 0.8f;
    public float MaxPitchEngine = 1.2f;
    public float MinRotateSpeedEngine = 60;
    public float MaxRotateSpeedEngine = 130;
    
    float fVolumeDrift;

    float m_fBaseSpeed = 30;
    
    public enum DriftState
    {
        Drifting = 0,
        NoDrifting
    }

    DriftState driftState = DriftState.NoDrifting;

    void Start()
    {
        AudioStuff = (AudioHandler)FindObjectOfType(typeof(AudioHandler));
        driftAudio = AudioStuff.Play("TG_sfx_drift", 0.0f);
        m_fStartPitchDrift = driftAudio.GetPitch(0);
        m_fPitchDrift = m_fStartPitchDrift;
        // This is the full drift level; the no-press state plays at half of it.
        fVolumeDrift = driftAudio.GetVolume(0);
        driftAudio.Mute();
        engineAudio = AudioStuff.Play("TG_Car_Engine", 0.0f);
        m_fStartPitchEngine = engineAudio.GetPitch(0);
        m_fPitchEngine = m_fStartPitchEngine;
        engineAudio.Mute();
    }

    public void SetDriftNoPressState()
    {
        // The state check makes repeated calls cheap: the volume is only written when the state
        // actually changes.
        if (driftState != DriftState.NoDrifting)
        {
            driftAudio.SetVolume(0, fVolumeDrift * 0.5f);
            driftState = DriftState.NoDrifting;
        }
    }

    public void SetDriftPressState()
    {
        if (driftState != DriftState.Drifting)
        {
            driftAudio.SetVolume(0, fVolumeDrift);
            driftState = DriftState.Drifting;
        }
    }

    void Update()
    {
        // The speed becomes a 0..1 rate; with the defaults, speed 30 gives (30-60)/70, clamped to
        // 0, so pitch 0.8, and speed 95 gives 35/70 = 0.5, so pitch 1.0.
        float rateDrift = Mathf.Clamp((m_fBaseSpeed - MinRotateSpeedDrift) / (MaxRotateSpeedDrift - MinRotateSpeedDrift), 0, 1);
        m_fPitchDrift = Mathf.Lerp(MinPitchDrift, MaxPitchDrift, rateDrift);//pitch/rotate speed
        driftAudio.SetPitch(0, m_fPitchDrift);

        float rateEngine = Mathf.Clamp((m_fBaseSpeed - MinRotateSpeedEngine) / (MaxRotateSpeedEngine - MinRotateSpeedEngine), 0, 1);
        m_fPitchEngine = Mathf.Lerp(MinPitchEngine, MaxPitchEngine, rateEngine);//pitch/rotate speed
        engineAudio.SetPitch(0, m_fPitchEngine);
    }

    public void MuteDrifting()
    {
        driftAudio.Mute();
    }
    public void UnMuteDrifting()
    {
        driftAudio.Unmute();
    }

    public void MuteEngine()
    {
        engineAudio.Mute();
    }
    public void UnMuteEngine()
    {
        engineAudio.Unmute();
    }

    public void SetBaseSpeed(float fBaseSpeed)
    {
        m_fBaseSpeed = fBaseSpeed;
    }
}
