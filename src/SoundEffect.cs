/*
 * Wraps an AudioSource so a sound effect can be played, positioned, polled for completion and
 * destroyed; SoundSpeedUp adds the actor that owns the sound.
 */
using UnityEngine;

public class SoundEffect : MonoBehaviour
{
	private AudioSource mAudio;
	private Transform mCacheTrans;

	/// <summary>
	/// Components are cached here, so Play and SetPos rely on Awake having run.
	/// </summary>
	private void Awake()
	{
		mAudio = GetComponent<AudioSource>();
		mCacheTrans = transform;
	}

	public void Play()
	{
		mAudio.Play();
	}

	public bool IsEnd()
	{
		return !mAudio.isPlaying;
	}

	public void SetPos(Vector2 pos)
	{
		mCacheTrans.localPosition = pos;
	}

	public void DestroyGo()
	{
		Destroy(gameObject);
	}
}

public class SoundSpeedUp : SoundEffect
{
	public ActorSword mOwner;
}
