/*
 * Stores the game's audio clips as inspector-set fields and plays them. Panel open and close
 * sounds go as one-shots through the shared mySource. Other clips go through
 * CreatePlayAudioObject, whose public overloads fill in volume 1, non-looping and a default name
 * before reaching the private four-argument version. That version takes an idle AudioSource from a
 * pool of child objects that grows on demand. Every playback path first checks CanPlaySound, so
 * nothing plays while the user's sound setting is off.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;

public class BaseManager : Welrinor.WelrinorSingletonSafe<BaseManager>
{
	[System.Serializable]
	public class SFXRescueBirds

	{

		public AudioClip release;

		public AudioClip landed;

		public AudioClip flyAwayReached;	// used when getting a lost bird

		public AudioClip speech;

		public AudioClip[] flying;

		public AudioClip attack;

	}

	[System.Serializable]
	public struct CharEnemy

	{

		public AudioClip entry;

		public AudioClip happy;

		public AudioClip die;

		public AudioClip hit;

		public AudioClip Mock;

	}

	[System.Serializable]
	public struct CharPlayable

	{

		public AudioClip happy;

		public AudioClip aim;

		public AudioClip tensed;

		public AudioClip bubbleMiss;

	}
	[System.Serializable]
	public struct CharRescuable

	{
		public AudioClip release;
		public AudioClip[] flying;
		public AudioClip landed;
		public AudioClip attack;
		public AudioClip speechBubble;
	}

	[System.Serializable]
	public struct PaintPowerUp

	{
		public AudioClip Splash;
		public AudioClip Squish;
		public AudioClip TV_Buzz;
		public AudioClip Shoot;
	}
	public WelrinorAudioSource mySource;

	public AudioClip sfxButton;
	[Header("Bubble burst")]
	public AudioClip sfxBomb;
	public AudioClip sfxMagic;
	public AudioClip sfxFireBall;
	public AudioClip sfxSnake;
	public AudioClip sfxSwap;
	public AudioClip sfxTouched;
	public AudioClip sfxBubbleBurst;
	public AudioClip PositiveBubbleBurst;
	public AudioClip NegativeBubbleBurst;
	[Space(10)]
	public AudioClip sfxDrop;
	public AudioClip sfxReady;
	public AudioClip sfxGo;
	public AudioClip sfxThrow;
	public AudioClip[] sfxVictory;
	public AudioClip sfxFailed;
	public AudioClip sfxWitchLaughing;
	public AudioClip sfxThunderBubble;
	public AudioClip sfxSpinWheel;
	public AudioClip PreLevelSound;
	public AudioClip LevelUpBoostSound;
	public AudioClip sfxPeek;

	public AudioClip myPop;
	public AudioClip boostAdded;
	public AudioClip coinAdded;
	public AudioClip fullLife;
	public AudioClip birdFree;
	public AudioClip birdFlying;
	public AudioClip birdReached;
	public AudioClip minionEntry;
	public AudioClip minionHit;
	public AudioClip minionDie;
	public AudioClip minionHappy;
	public AudioClip miniBossEntry;
	public AudioClip miniBossHit;
	public AudioClip miniBossDie;
	public AudioClip miniBossHappy;
	public AudioClip bossEntry;
	public AudioClip bossHit;
	public AudioClip bossDie;
	public AudioClip bossHappy;
	public AudioClip continueTimer;
	public AudioClip tap;
	public AudioClip open;
	public AudioClip close;


	public CharPlayable sfxPlayable;
	public CharRescuable sfxRescuable;
	public CharEnemy sfxMinion;
	public CharEnemy sfxMiniBoss;
	public CharEnemy sfxBoss;

	public PaintPowerUp paintPowerUp;
	/// <summary>
	/// Pool of child sources made by NewSource. It grows whenever every source is busy and is never
	/// trimmed.
	/// </summary>
	List<AudioSource> audioSources=new List<AudioSource>();


	public void Tap()
	{
	}
	public void PlaneOpen()
	{
		if (CanPlaySound())
		{
			mySource.PlayOneShot(open, 0.9f);
		}
	}

	/// <summary>
	/// The sound check runs when the delayed call fires, not when it is scheduled, so a setting
	/// change during the delay is respected.
	/// </summary>
	public void PlaneOpenD(float delay = 0.2f)
	{
		LeanTween.delayedCall(gameObject, delay, PlaneOpen);
	}
	public void PlaneClose()
	{
		if (CanPlaySound())
		{
			mySource.PlayOneShot(close);
		}
	}

	/// <summary>
	/// The `this != null` test uses Unity's overloaded equality, so a destroyed manager reached by
	/// a pending delayed call reports false. Without a WelrinorSetting instance the game stays
	/// silent.
	/// </summary>
	bool CanPlaySound()
	{
		return this != null && mySource != null && WelrinorSetting.HasInstance && WelrinorSetting.Instance.userSetting.soundOn;
	}

	public static BaseManager GetInstance()
	{
		return WelrinorSingletonSafe<BaseManager>.Instance;
	}
	public void CreatePlayAudioObject(AudioClip aClip)
	{
		CreatePlayAudioObject(aClip, 1.0f);
	}
	public void CreatePlayAudioObject(AudioClip aClip, float vol)
	{
		CreatePlayAudioObject(aClip, vol, "AudioPlayObject");
	}
	public void CreatePlayAudioObject(AudioClip aClip, float vol, bool loop)
	{

		CreatePlayAudioObject(aClip, vol, "AudioPlayObject", loop);
	}

	public void CreatePlayAudioObject(AudioClip aClip, float vol, string objName)
	{
		CreatePlayAudioObject(aClip, vol, objName, false);
	}

	/// <summary>
	/// Returns the first idle source. A looping clip keeps its source busy until stopped. Example:
	/// with three sources, two playing, the third is reused; with all three playing, a fourth named
	/// "BaseManager.Audio.3" is created.
	/// </summary>
	AudioSource GetSource()
	{
		foreach (var a in audioSources)
		{
			if (!a.isPlaying)
			{
				return a;
			}
		}
		var newAudio = NewSource();
		audioSources.Add(newAudio);
		return newAudio;
	}
	AudioSource NewSource() {
		// Count is read before GetSource adds the source, so the suffix equals the source's index
		// in the list.
		var newGo = new GameObject("BaseManager.Audio." + audioSources.Count);
		newGo.transform.SetParent(transform);
		newGo.transform.position = Vector3.zero;
		newGo.AddComponent<AudioSource>();
		var source = newGo.GetComponent<AudioSource>();
		source.playOnAwake = false;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.loop = false;
		return source;
	}

	void CreatePlayAudioObject(AudioClip aClip, float vol, string objName, bool loop)
	{
		// The sound check comes before the null check, so a null clip logs no error while sound is
		// off.
		if (!CanPlaySound()) return;
		if (aClip == null)
		{
			WelrinorLog.Error("Clip is null");
			return;
		}

		var source = GetSource();
		// Clip, volume and loop are set on every play because a reused source keeps the values
		// from its previous clip.
		source.clip = aClip;
		source.volume = vol;
		source.loop = loop;
		source.Play();
	}

}
