/*
 * Keeps one persistent audio object for the whole game. The first instance survives scene loads
 * and builds a looping music source plus one AudioSource per sound effect; any later copy destroys
 * itself. Callers choose music with PlayBGM and effects with ControllSE by string name, and both
 * go silent while isMute is set. MuteOn and MuteOff switch that flag and stop or restart the
 * music. VolumeOff and VolumeOn scale all audio through the global listener regardless of the
 * flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Instance comes from SingletonMonoBehaviour; Awake compares itself against it so that only the
/// first object keeps its sources.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    /// <summary>
    /// The music source holds no clip until PlayBGM assigns one, and it loops whatever clip it
    /// holds.
    /// </summary>
    private AudioSource BGMSrc;
    /// <summary>
    /// PlayBGM maps the names "Title", "Normal" and "Fever" to these three clips.
    /// </summary>
    public AudioClip BGMTitle;
    public AudioClip BGMNormal;
    public AudioClip BGMFever;

    /// <summary>
    /// Each effect pairs a private source with a public clip. Initialize copies the clip into the
    /// source once, so reassigning a clip field afterwards does not change what the source plays.
    /// </summary>
    private AudioSource Tap01Src;
    public AudioClip Tap01;
    private AudioSource Tap02Src;
    public AudioClip Tap02;
    private AudioSource DragSrc;
    public AudioClip Drag;

    private AudioSource Launch01Src;
    public AudioClip Launch01;
    private AudioSource Launch02Src;
    public AudioClip Launch02;
    private AudioSource HitTarget01Src;
    public AudioClip HitTarget01;
    private AudioSource HitTarget02Src;
    public AudioClip HitTarget02;

    private AudioSource Success01Src;
    public AudioClip Success01;
    private AudioSource Success02Src;
    public AudioClip Success02;
    private AudioSource Success03Src;
    public AudioClip Success03;
    private AudioSource MissSrc;
    public AudioClip Miss;
    private AudioSource NearMissSrc;
    public AudioClip NearMiss;
    private AudioSource StampSrc;
    public AudioClip Stamp;
    private AudioSource FanfareSrc;
    public AudioClip Fanfare;

    private AudioSource DoorSrc;
    public AudioClip Door;
    private AudioSource RollCountSrc;
    public AudioClip RollCount;
    private AudioSource DrumSrc;
    public AudioClip Drum;
    private AudioSource ChimeSrc;
    public AudioClip Chime;
    private AudioSource CountDownSrc;
    public AudioClip CountDown;
    private AudioSource WindSrc;
    public AudioClip Wind;
    private AudioSource CollisionSrc;
    public AudioClip Collision;

    private  AudioSource SumoHitSrc;
    public AudioClip SumoHit;
    private AudioSource SilkAppearSrc;
    public AudioClip SilkAppear;
    private AudioSource SilkHitSrc;
    public AudioClip SilkHit;
    private AudioSource GucciAppearSrc;
    public AudioClip GucciAppear;
    private AudioSource GucciHitSrc;
    public AudioClip GucciHit;
    private AudioSource HikakinAppearSrc;
    public AudioClip HikakinAppear;
    private AudioSource HikakinHit01Src;
    public AudioClip HikakinHit01;
    private AudioSource HikakinHit02Src;
    public AudioClip HikakinHit02;

    /// <summary>
    /// PlayBGM and ControllSE check this flag. Setting it directly skips the music stop and restart
    /// that MuteOn and MuteOff perform.
    /// </summary>
    public bool isMute;

    void Awake()
    {
        // A second manager, such as one placed in a scene loaded later, returns before Initialize
        // and destroys its component and object, so the first instance's sources stay the only
        // ones.
        if (this != Instance)
        {
            Destroy(this);
            Destroy(this.gameObject);
            return;
        }

        // Keeps the sources and their settings alive across scene loads.
        DontDestroyOnLoad(this.gameObject);

        Initialize();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each call adds a new AudioSource component for every sound and points the fields at the new
    /// ones, so it runs once, from Awake. Most sources use 0.5 volume; the Drag source and one hit
    /// source use 1, and another hit source uses 0.8.
    /// </summary>
    public void Initialize() {

        float VOLUME = 0.5f;

        this.BGMSrc = gameObject.AddComponent<AudioSource>();
        this.BGMSrc.loop = true;
        this.BGMSrc.volume = VOLUME;

        this.Tap01Src = gameObject.AddComponent<AudioSource>();
        this.Tap01Src.clip = this.Tap01;
        this.Tap01Src.volume = VOLUME;

        this.Tap02Src = gameObject.AddComponent<AudioSource>();
        this.Tap02Src.clip = this.Tap02;
        this.Tap02Src.volume = VOLUME;

        this.DragSrc = gameObject.AddComponent<AudioSource>();
        this.DragSrc.clip = this.Drag;
        this.DragSrc.volume = 1f;

        this.Launch01Src = gameObject.AddComponent<AudioSource>();
        this.Launch01Src.clip = this.Launch01;
        this.Launch01Src.volume = VOLUME;

        this.Launch02Src = gameObject.AddComponent<AudioSource>();
        this.Launch02Src.clip = this.Launch02;
        this.Launch02Src.volume = VOLUME;

        this.HitTarget01Src = gameObject.AddComponent<AudioSource>();
        this.HitTarget01Src.clip = this.HitTarget01;
        this.HitTarget01Src.volume = VOLUME;

        this.HitTarget02Src = gameObject.AddComponent<AudioSource>();
        this.HitTarget02Src.clip = this.HitTarget02;
        this.HitTarget02Src.volume = VOLUME;

        this.Success01Src = gameObject.AddComponent<AudioSource>();
        this.Success01Src.clip = this.Success01;
        this.Success01Src.volume = VOLUME;

        this.Success02Src = gameObject.AddComponent<AudioSource>();
        this.Success02Src.clip = this.Success02;
        this.Success02Src.volume = VOLUME;

        this.Success03Src = gameObject.AddComponent<AudioSource>();
        this.Success03Src.clip = this.Success03;
        this.Success03Src.volume = VOLUME;

        this.MissSrc = gameObject.AddComponent<AudioSource>();
        this.MissSrc.clip = this.Miss;
        this.MissSrc.volume = VOLUME;

        this.NearMissSrc = gameObject.AddComponent<AudioSource>();
        this.NearMissSrc.clip = this.NearMiss;
        this.NearMissSrc.volume = VOLUME;

        this.StampSrc = gameObject.AddComponent<AudioSource>();
        this.StampSrc.clip = this.Stamp;
        this.StampSrc.volume = VOLUME;

        this.FanfareSrc = gameObject.AddComponent<AudioSource>();
        this.FanfareSrc.clip = this.Fanfare;
        this.FanfareSrc.volume = VOLUME;

        this.DoorSrc = gameObject.AddComponent<AudioSource>();
        this.DoorSrc.clip = this.Door;
        this.DoorSrc.volume = VOLUME;

        this.RollCountSrc = gameObject.AddComponent<AudioSource>();
        this.RollCountSrc.clip = this.RollCount;
        // This is the only looping effect, so it keeps sounding until ControllSE("RollCount",
        // "Stop") is called.
        this.RollCountSrc.loop = true;
        this.RollCountSrc.volume = VOLUME;

        this.DrumSrc = gameObject.AddComponent<AudioSource>();
        this.DrumSrc.clip = this.Drum;
        this.DrumSrc.volume = VOLUME;

        this.ChimeSrc = gameObject.AddComponent<AudioSource>();
        this.ChimeSrc.clip = this.Chime;
        this.ChimeSrc.volume = VOLUME;

        this.CountDownSrc = gameObject.AddComponent<AudioSource>();
        this.CountDownSrc.clip = this.CountDown;
        this.CountDownSrc.volume = VOLUME;

        this.WindSrc = gameObject.AddComponent<AudioSource>();
        this.WindSrc.clip = this.Wind;
        this.WindSrc.volume = VOLUME;

        this.CollisionSrc = gameObject.AddComponent<AudioSource>();
        this.CollisionSrc.clip = this.Collision;
        this.CollisionSrc.volume = VOLUME;

        this.SumoHitSrc = gameObject.AddComponent<AudioSource>();
        this.SumoHitSrc.clip = this.SumoHit;
        this.SumoHitSrc.volume = VOLUME;

        this.SilkAppearSrc = gameObject.AddComponent<AudioSource>();
        this.SilkAppearSrc.clip = this.SilkAppear;
        this.SilkAppearSrc.volume = VOLUME;

        this.SilkHitSrc = gameObject.AddComponent<AudioSource>();
        this.SilkHitSrc.clip = this.SilkHit;
        this.SilkHitSrc.volume = 1f;

        this.GucciAppearSrc = gameObject.AddComponent<AudioSource>();
        this.GucciAppearSrc.clip = this.GucciAppear;
        this.GucciAppearSrc.volume = VOLUME;

        this.GucciHitSrc = gameObject.AddComponent<AudioSource>();
        this.GucciHitSrc.clip = this.GucciHit;
        this.GucciHitSrc.volume = 0.8f;

        this.HikakinAppearSrc = gameObject.AddComponent<AudioSource>();
        this.HikakinAppearSrc.clip = this.HikakinAppear;
        this.HikakinAppearSrc.volume = VOLUME;

        this.HikakinHit01Src = gameObject.AddComponent<AudioSource>();
        this.HikakinHit01Src.clip = this.HikakinHit01;
        this.HikakinHit01Src.volume = VOLUME;

        this.HikakinHit02Src = gameObject.AddComponent<AudioSource>();
        this.HikakinHit02Src.clip = this.HikakinHit02;
        this.HikakinHit02Src.volume = VOLUME;
    }

    /// <summary>
    /// Reports false while the music is paused or stopped, and also before any music has started.
    /// </summary>
    public bool IsPlayingBGM() {
        return this.BGMSrc.isPlaying;
    }

    /// <summary>
    /// Stops rather than pauses, so the next play starts the clip from the beginning. Effects
    /// already playing are left to finish.
    /// </summary>
    public void MuteOn() {
        this.isMute = true;
        this.BGMSrc.Stop();
    }

    public void MuteOff()
    {
        this.isMute = false;
        // Restarts whichever clip PlayBGM last assigned; a PlayBGM call made while muted did not
        // change that clip.
        this.BGMSrc.Play();

        // In the game scene, while PauseManager reports a pause, the music is paused at once so
        // that UnPauseBGM can resume it when play continues.
        if (SceneManager.GetActiveScene().name == "game_scene" && SingletonMonoBehaviour<PauseManager>.Instance.isPause) {
            this.PauseBGM();
        }
    }

    /// <summary>
    /// Silences every source through the global AudioListener without touching isMute. Sounds keep
    /// playing inaudibly and are heard again after VolumeOn.
    /// </summary>
    public void VolumeOff() {
        AudioListener.volume = 0f;
    }

    public void VolumeOn(){
        AudioListener.volume = 1f;
    }

    /// <summary>
    /// Pause keeps the playback position, unlike the Stop in MuteOn.
    /// </summary>
    public void PauseBGM() {
        this.BGMSrc.Pause();
    }

    public void UnPauseBGM()
    {
        this.BGMSrc.UnPause();
    }

    public void PlayBGM(string type)
    {
        // While muted, the whole request is dropped, including the clip change.
        if (this.isMute)
        {
            return;
        }

        // Unknown type strings do nothing. A known type restarts its clip even if that clip is
        // already playing.
        switch (type)
        {
            case "Title":
                BGMSrc.clip = this.BGMTitle;
                BGMSrc.Play();
                break;
            case "Normal":
                BGMSrc.clip = this.BGMNormal;
                BGMSrc.Play();
                break;
            case "Fever":
                BGMSrc.clip = this.BGMFever;
                BGMSrc.Play();
                break;
            default:
                break;
        }
    }

    public void ControllSE(string soundType, string playType)
    {
        // Only "Play" is blocked while muted, so a looping RollCount started before muting still
        // stops when asked.
        if (this.isMute && playType == "Play")
        {
            return;
        }

        // Maps the name to its own source; an unknown name gives null and the call does nothing.
        // Each sound has a single source, so playing a sound that is still sounding restarts it
        // instead of layering a second copy.
        AudioSource source = soundType == "Tap01" ? this.Tap01Src :
            soundType == "Tap02" ? this.Tap02Src :
            soundType == "Drag" ? this.DragSrc :
            soundType == "Launch01" ? this.Launch01Src :
            soundType == "Launch02" ? this.Launch02Src :
            soundType == "HitTarget01" ? this.HitTarget01Src :
            soundType == "HitTarget02" ? this.HitTarget02Src :
            soundType == "Success01" ? this.Success01Src :
            soundType == "Success02" ? this.Success02Src :
            soundType == "Success03" ? this.Success03Src :
            soundType == "Miss" ? this.MissSrc:
            soundType == "NearMiss" ? this.NearMissSrc :
            soundType == "Stamp" ? this.StampSrc :
            soundType == "Fanfare" ? this.FanfareSrc :
            soundType == "Door" ? this.DoorSrc :
            soundType == "RollCount" ? this.RollCountSrc :
            soundType == "Drum" ? this.DrumSrc :
            soundType == "Chime" ? this.ChimeSrc :
            soundType == "CountDown" ? this.CountDownSrc :
            soundType == "Wind" ? this.WindSrc:
            soundType == "Collision" ? this.CollisionSrc :
            soundType == "SumoHit" ? this.SumoHitSrc :
            soundType == "SilkAppear" ? this.SilkAppearSrc :
            soundType == "SilkHit" ? this.SilkHitSrc :
            soundType == "GucciAppear" ? this.GucciAppearSrc :
            soundType == "GucciHit" ? this.GucciHitSrc :
            soundType == "HikakinAppear" ? this.HikakinAppearSrc :
            soundType == "HikakinHit01" ? this.HikakinHit01Src :
            soundType == "HikakinHit02" ? this.HikakinHit02Src :
            null;

        if (source == null) return;

        // Any playType other than "Play" or "Stop" is ignored.
        switch (playType)
        {
            case "Play":
                source.Play();
                break;
            case "Stop":
                source.Stop();
                break;
            default:
                break;
        }
    }
}
