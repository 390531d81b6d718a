/*
 * Central sound player that registers itself in StaticData.audioManager on Start, finds the volume
 * and mute buttons by tag when they are not assigned, and restores the saved mute state. Mute and
 * UnMute set both sources' volume to 0 or 1, save the choice under the "Mute" PlayerPrefs key and
 * swap which button is shown. The RPC-marked methods can be called through this object's
 * photonView so every client plays the sound.
 */
using UnityEngine;

public class AudioManager : Photon.MonoBehaviour
{
	public bool isMute;
	public AudioClip bgmIntro;
	public AudioClip ballTouch;
	public AudioClip buttonTouch;
	public AudioClip goal;
	public AudioClip whistle;
	public AudioClip draw;
	public AudioClip win;
	public AudioClip lose;
	public AudioClip special;
	public AudioClip turn1;
	public AudioClip turn2;
	public AudioClip click;
	public AudioClip special_end;
	public AudioSource bgmSource;
	public AudioSource sfxSource;
	public GameObject volumeButton;
	public GameObject muteButton;

	public enum BGM
	{
		None,
		Intro}
	;

	void Start ()
	{
		StaticData.audioManager = this;
		this.VerifyButtons ();
	}

	/// <summary>
	/// Can be called again after a scene change to re-find the buttons by tag; it writes the mute
	/// value it just read back to PlayerPrefs.
	/// </summary>
	public void VerifyButtons ()
	{
		if (volumeButton == null) {
			volumeButton = GameObject.FindGameObjectWithTag ("VolumeButton");
		}
		if (muteButton == null) {
			muteButton = GameObject.FindGameObjectWithTag ("MuteButton");
		}
		if ((PlayerPrefs.GetInt ("Mute", 0) == 1)) {
			Mute ();
		} else {
			UnMute ();
		}
	}

	/// <summary>
	/// Only Intro starts looping music; None leaves the current clip as it is.
	/// </summary>
	public void PlayBackgroundMusic (BGM bgm)
	{
		if (bgm == BGM.Intro) {
			bgmSource.loop = true;
			bgmSource.clip = bgmIntro;
			bgmSource.Play ();
		}
	}

	/// <summary>
	/// Muting keeps clips playing at zero volume, so later PlayOneShot calls still run but are
	/// silent.
	/// </summary>
	public void Mute ()
	{
		PlayerPrefs.SetInt ("Mute", 1);
		isMute = true;
		bgmSource.volume = 0;
		sfxSource.volume = 0;
		if (volumeButton) {
			volumeButton.SetActive (false);
			muteButton.SetActive (true);
		}
	}

	public void UnMute ()
	{
		PlayerPrefs.SetInt ("Mute", 0);
		isMute = false;
		bgmSource.volume = 1;
		sfxSource.volume = 1;
		if (volumeButton) {
			volumeButton.SetActive (true);
			muteButton.SetActive (false);
		}
	}

	[RPC]
	public void PlaySpecial ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (special);
		}
	}

	public void PlayClick ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (click);
		}
	}

	public void PlayLose ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (lose);
		}
	}

	public void PlayWin ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (win);
		}
	}

	public void PlayDraw ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (draw);
		}
	}

	public void PlayTurn1 ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (turn1);
		}
	}

	public void PlayTurn2 ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (turn2);
		}
	}

	public void PlaySpecialEnd ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (special_end);
		}
	}

	[RPC]
	public void PlayWhistle ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (whistle);
		}
	}

	[RPC]
	public void PlayBallTouch (float volume)
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (ballTouch, volume);
		}
	}

	[RPC]
	public void PlayButtonTouch (float volume)
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (buttonTouch, volume);
		}
	}

	[RPC]
	public void PlayGoal ()
	{
		if (sfxSource != null) {
			sfxSource.PlayOneShot (goal);
		}
	}
}
