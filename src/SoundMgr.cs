/*
 * Plays background music and sound effects through two AudioSources on objects that survive scene
 * loads, and adds the AudioListener. Init must be called before any other member, since all of
 * them use the sources it creates. Volumes set through the properties are clamped to 0–0.94, while
 * the starting volumes come from LocalPrefab unclamped. IsCloseEffect mutes both players by
 * disabling them, and the play methods skip Play while it is set.
 */
using UnityEngine;

public class SoundMgr: Singleton<SoundMgr>
{
    /// <summary>
    /// 音乐播放器
    /// </summary>
    private AudioSource mMusicSource;
    /// <summary>
    /// 音效播放器
    /// </summary>
    public AudioSource mAudioSource;
    /// <summary>
    /// 音量（0~1）
    /// </summary>
    public float AudioVolume
    {
        get
        {
            return mAudioSource.volume;
        }
        set
        {
            // Clamp to [MIN_VALUE, MAX_VALUE]: 1.2 becomes 0.94 and -0.1 becomes 0.
            float a = Mathf.Min(MAX_VALUE, value);
            a = Mathf.Max(a, MIN_VALUE);
            mAudioSource.volume = a;
        }
    }

    
    public float MusicVolumn
    {
        get
        {
            return mMusicSource.volume;
        }
        set
        {
            float a = Mathf.Min(MAX_VALUE, value);
            a = Mathf.Max(a, MIN_VALUE);
            mMusicSource.volume = a;
        }
    }
    public bool IsCloseEffect
    {
        get { return mIsCloseEffect; }
        set
        {
            // Disabling a source stops it; on re-enable only music is restarted, so an effect cut
            // off by muting stays silent.
            mMusicSource.enabled = !value;
            mAudioSource.enabled = !value;

            if (value)
            {

            }
            else
            {
                mMusicSource.Play();
            }

            mIsCloseEffect = value;
        }
    }
    /// <summary>
    /// 关闭音效
    /// </summary>
    private bool mIsCloseEffect = false;

    private float MIN_VALUE = 0;
    private float MAX_VALUE = 0.94f;

    public void Init()
    {
        //添加声音播放器
        GameObject goMusic = new GameObject("go_music");
        // Survives scene loads so music carries on across stages.
        GameObject.DontDestroyOnLoad(goMusic);
        mMusicSource = goMusic.AddComponent<AudioSource>();

        //添加音乐播放器
        GameObject goAudio = new GameObject("go_audio");
        GameObject.DontDestroyOnLoad(goAudio);
        mAudioSource = goAudio.AddComponent<AudioSource>();
        // The listener sits on the effects object so it also persists.
        goAudio.AddComponent<AudioListener>();

        //播放器属性设置
        mMusicSource.playOnAwake = false;
        mAudioSource.playOnAwake = false;

        mAudioSource.volume = LocalPrefab.GetFloat("audio_volumn", 0.7f);
        mMusicSource.volume = LocalPrefab.GetFloat("music_volumn", 0.5f);

    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="audioClip">音效文件名</param>
    /// <param name="isLoop">音频循环标识</param>
    /// <param name="needReset">是否需要重新播放</param>
    public void PlayAudio(string audioClip, bool isLoop = false, bool needReset = true)
    {
        AudioClip clip = ResourceMgr.LoadAudio(audioClip);
        PlayAudio(clip, isLoop, needReset);
    }

    public void PlayAudio(AudioClip clip, bool isLoop, bool needReset)
    {
        if (clip == null)
        {
            return;
        }

        AudioClip oldClip = mAudioSource.clip;
        // Same clip already playing: it is restarted only when needReset is set, otherwise it
        // continues; clips are matched by name.
        if (oldClip != null && mAudioSource.isPlaying && oldClip.name == clip.name)
        {
            if (needReset && mIsCloseEffect == false)
            {
                mAudioSource.Play();
            }
        }
        else
        {
            mAudioSource.clip = clip;
            if (mIsCloseEffect == false)
            {
                mAudioSource.Play();
            }
        }
        // Set after Play and on every path, so isLoop also changes a clip that kept playing.
        mAudioSource.loop = isLoop;
    }

    /// <summary>
    /// 停止音效播放
    /// </summary>
    public void StopAudio()
    {
        mAudioSource.Stop();
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="audioClip"></param>
    public void PlayMusic(string audioClip)
    {
        AudioClip clip = ResourceMgr.LoadAudio(audioClip);
        // A failed load keeps the previous clip, which is then played from the start again.
        if (clip != null)
        {
            mMusicSource.clip = clip;
        }
        if (mIsCloseEffect == false)
        {
            mMusicSource.Play();
        }
        mMusicSource.loop = true;
    }

    /// <summary>
    /// 停止背景音乐
    /// </summary>
    public void StopMusic()
    {
        mMusicSource.Stop();
    }

}
