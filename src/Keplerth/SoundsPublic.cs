/*
 * Runs background music, one environment-sound slot, the volume settings and short-lived copies of
 * one-shot sounds. FixedUpdate drives the background fades through curBgSoundState. On the start
 * screen it moves to the next playlist track when one ends. In game it alternates between a
 * playlist track (mode 0) and ecological music (mode 1), which is re-chosen every 5 s from the
 * ground under the player. PlayBgMusic is the single entry for switching tracks: a new track fades
 * the current one out and queues itself in NextBgMusic. A static counter, reset every fixed step,
 * limits how many HitSound copies PlaySound creates.
 */
using System;
using UnityEngine;

namespace Keplerth
{
	public class SoundsPublic : MonoBehaviour
	{
		/// <summary>
		/// Looks up "Nodes/SoundNode" only while the cache is null, so a destroyed node, which
		/// compares equal to null in Unity, triggers a fresh lookup.
		/// </summary>
		public static GameObject SoundNode
		{
			get
            {
				if (SoundsPublic.soundNode == null)
				{
					SoundsPublic.soundNode = GameObject.Find("Nodes/SoundNode");
				}
				return SoundsPublic.soundNode;
			}
			set
			{
				SoundsPublic.soundNode = value;
			}
		}

		/// <summary>
		/// Picks a random starting index into the current scene's playlist. PlayRandomBgMusic then
		/// walks that list in order from there. Any other sceenName leaves the index at 0.
		/// </summary>
		private void Awake()
		{
			if (this.sceenName == "InStart")
			{
				this.BgMusicIndex = UnityEngine.Random.Range(0, this.StartUIMusic.Length);
				return;
			}
			if (this.sceenName == "InGame")
			{
				this.BgMusicIndex = UnityEngine.Random.Range(0, this.InGameBgMusic.Length);
				return;
			}
		}

		private void FixedUpdate()
		{
			// Fades run first each step, and the checks below treat an active fade as "busy".
			if (this.curBgSoundState == SoundState.Up && this.BgMusic != null)
			{
				this.BgSoundChangeUp();
			}
			else if (this.curBgSoundState == SoundState.Down && this.BgMusic != null)
			{
				this.BgSoundChangeDown();
			}
			// On the start screen, the next track starts only after the current one has stopped by
			// itself, not while a fade is stopping or starting it.
			if (this.sceenName == "InStart" && this.BgMusic != null && !this.BgMusic.isPlaying && this.curBgSoundState != SoundState.Up && this.curBgSoundState != SoundState.Down)
			{
				this.PlayRandomBgMusic(0);
			}
			if (this.sceenName == "InGame")
			{
				// When a playlist track ends, the mode switches to ecological. The change timer
				// starts at 2.9, so the first environment track comes after about 2.1 s instead of
				// 5 s.
				if (this.BgMusicOrEcologicalMusic == 0 && this.BgMusic != null && !this.BgMusic.isPlaying)
				{
					this.EcologicalMusicTime = 0f;
					this.EcologicalChangeTime = 2.9f;
					this.BgMusicOrEcologicalMusic = 1;
				}
				else if (this.BgMusicOrEcologicalMusic == 1)
				{
					this.EcologicalMusicTime += Time.deltaTime;
					this.EcologicalChangeTime += Time.deltaTime;
					// After 100 s of ecological music, the mode returns to a playlist track.
					if (this.EcologicalMusicTime > 100f)
					{
						this.BgMusicOrEcologicalMusic = 0;
						this.PlayRandomBgMusic(Config.FloorIndex);
					}
					else if (this.EcologicalChangeTime > 5f)
					{
						this.EcologicalChangeTime = 0f;
						this.PlayEnvironmentBgMusic();
					}
				}
			}
			// Because this resets every fixed step, PlaySound allows at most three HitSound copies
			// per step.
			SoundsPublic.onHitSoundCount = 0;
		}

		/// <summary>
		/// Returns the track at BgMusicIndex, then advances the index and wraps it. Example with 3
		/// tracks: index 2 plays element [2], becomes 3, and 3 ≥ 3 resets it to 0.
		/// </summary>
		public void PlayRandomBgMusic(int floor = 0)
		{
			AudioSource audio = null;
            if (this.sceenName == "InStart")
            {
				audio = this.StartUIMusic[this.BgMusicIndex];
				this.BgMusicIndex++;
				if (this.BgMusicIndex >= this.StartUIMusic.Length)
				{
					this.BgMusicIndex = 0;
				}
			}
			else if (this.sceenName == "InGame")
			{
				audio = this.InGameBgMusic[this.BgMusicIndex];
				this.BgMusicIndex++;
				if (this.BgMusicIndex >= this.InGameBgMusic.Length)
				{
					this.BgMusicIndex = 0;
				}
			}
			this.PlayBgMusic(audio);
		}

		/// <summary>
		/// Converts the player's world position to tile coordinates: subtract 0.25, double, then
		/// truncate. Example: x = 3.1 gives 2.85 × 2 = 5.7, which becomes 5. The biome ranges are
		/// tested in ascending enum order, so each branch covers everything up to its own
		/// _GentleSlope value. The first five ranges pick separate day and dark tracks. Desert and
		/// MagicForest share elements 5 and 6. Snow, Candyi and anything later use a single track.
		/// </summary>
		public void PlayEnvironmentBgMusic()
		{
			int num = (int)((Config.PlayerCharacter.transform.position.x - 0.25f) * 2f);
			int num2 = (int)((Config.PlayerCharacter.transform.position.y - 0.25f) * 2f);
			TileGround ground = (TileGround)Config.GetTiledMapCreate().GetEcological(num, num2, Config.FloorIndex);
			if (ground <= TileGround.Forest_GentleSlope)
			{
				if (Config.LightManagerScript.CurState != LightState.Dark)
				{
					this.PlayBgMusic(this.EcologicalMusic[7]);
					return;
				}
				this.PlayBgMusic(this.EcologicalMusic[8]);
				return;
			}
			else if (ground <= TileGround.Desert_GentleSlope)
			{
				if (Config.LightManagerScript.CurState != LightState.Dark)
				{
					this.PlayBgMusic(this.EcologicalMusic[5]);
					return;
				}
				this.PlayBgMusic(this.EcologicalMusic[6]);
				return;
			}
			else if (ground <= TileGround.Mountain_GentleSlope)
			{
				if (Config.LightManagerScript.CurState != LightState.Dark)
				{
					this.PlayBgMusic(this.EcologicalMusic[3]);
					return;
				}
				this.PlayBgMusic(this.EcologicalMusic[4]);
				return;
			}
			else if (ground <= TileGround.MagicForest_GentleSlope)
			{
				if (Config.LightManagerScript.CurState != LightState.Dark)
				{
					this.PlayBgMusic(this.EcologicalMusic[5]);
					return;
				}
				this.PlayBgMusic(this.EcologicalMusic[6]);
				return;
			}
			else if (ground <= TileGround.MagmaCavern_GentleSlope)
			{
				if (Config.LightManagerScript.CurState != LightState.Dark)
				{
					this.PlayBgMusic(this.EcologicalMusic[9]);
					return;
				}
				this.PlayBgMusic(this.EcologicalMusic[10]);
				return;
			}
			else if (ground <= TileGround.Snow_GentleSlope)
			{
				this.PlayBgMusic(this.EcologicalMusic[0]);
				return;
			}
			else if (ground <= TileGround.Candyi_GentleSlope)
			{
				this.PlayBgMusic(this.EcologicalMusic[1]);
				return;
			}
			this.PlayBgMusic(this.EcologicalMusic[2]);
		}

		/// <summary>
		/// With nothing playing, the new track becomes current and fades up. The same track is
		/// restarted only if it has stopped. A different track is queued, and the current one fades
		/// down; BgSoundChangeDown then swaps it in.
		/// </summary>
		public void PlayBgMusic(AudioSource sound)
		{
			if (this.BgMusic == null)
			{
				this.BgMusic = sound;
				this.curBgSoundState = SoundState.Up;
				return;
			}
			if (this.BgMusic == sound)
			{
				if (this.BgMusic.isPlaying)
				{
					return;
				}
				this.BgMusic.Play();
				return;
			}
			else
			{
				this.NextBgMusic = sound;
				this.curBgSoundState = SoundState.Down;
				return;
			}
		}

		/// <summary>
		/// Only the volume is written to PlayerPrefs, not the enable flag. The new volume reaches
		/// BgMusic only in playlist mode. Disabling music deactivates the GameObject instead of
		/// zeroing the volume.
		/// </summary>
		public void SetBgMusicVolume(bool enable, float volume)
		{
			Config.BgSoundEnable = enable;
			Config.BgSoundVolume = volume;
			PlayerPrefs.SetFloat("BgSoundVolume", volume);
			if (this.BgMusic == null)
			{
				return;
			}
			if (Config.BgSoundEnable)
			{
				this.BgMusic.transform.gameObject.SetActive(true);
				if (this.BgMusicOrEcologicalMusic == 0)
                {
					this.BgMusic.volume = Config.BgSoundVolume;
				}
				return;
			}
			this.BgMusic.transform.gameObject.SetActive(false);
		}

		/// <summary>
		/// Returns before storing anything if ButtonClick is unassigned. In ecological mode,
		/// BgMusic takes the sound-effect volume.
		/// </summary>
		public void SetSoundEffectVolume(bool enable, float volume)
		{
			if (this.ButtonClick == null)
			{
				return;
			}
			Config.SoundEffectEnable = enable;
			Config.SoundEffectVolume = volume;
			PlayerPrefs.SetFloat("SoundEffectVolume", volume);
			if (Config.SoundEffectEnable)
			{
				this.ButtonClick.transform.gameObject.SetActive(true);
				this.ButtonClick.volume = volume;
				if (this.BgMusicOrEcologicalMusic == 1)
                {
					this.BgMusic.volume = Config.SoundEffectVolume;
				}
				return;
			}
			this.ButtonClick.transform.gameObject.SetActive(false);
		}

		/// <summary>
		/// Asking for the source that is already current does nothing. A positive loopTime
		/// schedules CloseEnvironmentSound so that the 3 s fade-out starts before loopTime plays
		/// would end, with a floor of 0.1 s. Example: a 2 s clip with loopTime 4 gives 8 − 3 = 5 s.
		/// </summary>
		public void StartOneEnvironmentSound(AudioSource sound, int loopTime = -1)
		{
			if (this.curEnvironmentSound != null && this.curEnvironmentSound == sound)
			{
				return;
			}
			this.curEnvironmentSound = sound;
			this.curEnvironmentSoundState = SoundState.Up;
			if (loopTime > 0)
			{
				float time = Mathf.Max(this.curEnvironmentSound.clip.length * (float)loopTime - this.eSoubndChangeTime, 0.1f);
				base.Invoke("CloseEnvironmentSound", time);
			}
		}

		public void CloseOneEnvironmentSound(AudioSource sound)
		{
			if (sound == this.curEnvironmentSound)
			{
				this.CloseEnvironmentSound();
			}
		}

		public void CloseEnvironmentSound()
		{
			this.curEnvironmentSoundState = SoundState.Down;
		}

		/// <summary>
		/// Starts playback if needed, then raises the volume linearly from 0 to
		/// Config.BgSoundVolume over bgSoubndChangeTime. Elapsed time is clamped so the ratio never
		/// goes above 1. Example: 0.5 s into a 1 s fade at volume 0.8 gives 0.4.
		/// </summary>
		private void BgSoundChangeUp()
		{
			if (!this.BgMusic.isPlaying)
			{
				this.BgMusic.Play();
			}
			float bgSoundVolume = 0f;
            if (this.BgMusicOrEcologicalMusic == 0)
            {
				bgSoundVolume = Config.BgSoundVolume;
			}
            else
            {
				bgSoundVolume = Config.BgSoundVolume;
			}
			this.bgChangedTime += Time.deltaTime;
			if (this.bgChangedTime >= this.bgSoubndChangeTime)
			{
				this.bgChangedTime = this.bgSoubndChangeTime;
			}
			float num = this.bgChangedTime / this.bgSoubndChangeTime;
			this.BgMusic.volume = num * bgSoundVolume;
			if (this.bgChangedTime >= this.bgSoubndChangeTime)
			{
				this.curBgSoundState = SoundState.Normal;
				this.bgChangedTime = 0f;
			}
		}

		/// <summary>
		/// The mirror of the fade-up. At the end it stops and clears BgMusic. A queued NextBgMusic
		/// then starts at volume 0 and the state switches to Up; without one, the state becomes
		/// None.
		/// </summary>
		private void BgSoundChangeDown()
		{
			float bgSoundVolume = 0f;
			if (this.BgMusicOrEcologicalMusic == 0)
            {
				bgSoundVolume = Config.BgSoundVolume;
			}
			else
            {
				bgSoundVolume = Config.BgSoundVolume;
			}
			this.bgChangedTime += Time.deltaTime;
			if (this.bgChangedTime >= this.bgSoubndChangeTime)
			{
				this.bgChangedTime = this.bgSoubndChangeTime;
			}
			float num = this.bgChangedTime / this.bgSoubndChangeTime;
			this.BgMusic.volume = (1f - num) * bgSoundVolume;
			if (this.bgChangedTime >= this.bgSoubndChangeTime)
			{
				this.bgChangedTime = 0f;
				this.BgMusic.Stop();
				this.BgMusic = null;
				if (this.NextBgMusic != null)
				{
					this.BgMusic = this.NextBgMusic;
					this.BgMusic.volume = 0f;
					this.NextBgMusic = null;
					this.curBgSoundState = SoundState.Up;
					this.BgMusic.Play();
					return;
				}
				this.curBgSoundState = SoundState.None;
			}
		}

		/// <summary>
		/// The same linear ramp as the background fade, over eSoubndChangeTime (3 s), scaled by the
		/// background volume.
		/// </summary>
		private void EnvironmentChangeUp()
		{
			if (!this.curEnvironmentSound.isPlaying)
            {
				this.curEnvironmentSound.Play();
			}
			this.environmentChangedTime += Time.deltaTime;
			if (this.environmentChangedTime >= this.eSoubndChangeTime)
			{
				this.environmentChangedTime = this.eSoubndChangeTime;
			}
			float num = this.environmentChangedTime / this.eSoubndChangeTime;
			this.curEnvironmentSound.volume = num * Config.BgSoundVolume;
			if (this.environmentChangedTime >= this.eSoubndChangeTime)
			{
				this.curEnvironmentSoundState = SoundState.Normal;
				this.environmentChangedTime = 0f;
			}
		}

		/// <summary>
		/// Once the fade completes, the source is stopped and the environment slot is emptied.
		/// </summary>
		private void EnvironmnetChangeDown()
		{
			this.environmentChangedTime += Time.deltaTime;
			if (this.environmentChangedTime >= this.eSoubndChangeTime)
			{
				this.environmentChangedTime = this.eSoubndChangeTime;
			}
			float num = this.environmentChangedTime / this.eSoubndChangeTime;
			this.curEnvironmentSound.volume = (1f - num) * Config.BgSoundVolume;
			if (this.environmentChangedTime >= this.eSoubndChangeTime)
			{
				this.environmentChangedTime = 0f;
				this.curEnvironmentSound.Stop();
				this.curEnvironmentSound = null;
				this.curEnvironmentSoundState = SoundState.None;
			}
		}

		/// <summary>
		/// Plays a clone, never the given source itself, and only when enabled and within 15 units
		/// of the player in the XY plane. Vector2.Distance drops z.
		/// </summary>
		public static void PlaySound(AudioSource audio, Vector3 postion, bool enable, float volume, bool isPitch = false, bool isContinuous = false)
		{
			if (Config.PlayerObj == null || SoundsPublic.SoundNode == null)
			{
				return;
			}
			float num = Vector2.Distance(postion, Config.PlayerObj.transform.position);
			if (enable && num < 15f)
			{
				// HitSound beyond three per fixed step is dropped silently.
				if (audio.clip != null && ((UnityEngine.Object)audio).name == "HitSound")
				{
					if (SoundsPublic.onHitSoundCount < 3)
					{
						SoundsPublic.onHitSoundCount++;
                    }
                    else
                    {
						return;
                    }
				}

				// The clone is parented under SoundNode so these one-shot objects stay grouped.
				AudioSource soud = UnityEngine.Object.Instantiate<AudioSource>(audio);
				soud.transform.SetParent(SoundsPublic.SoundNode.transform);
				soud.transform.position = postion;
				soud.volume = volume;
				if (isPitch)
                {
					soud.pitch = 1f + UnityEngine.Random.Range(-0.07f, 0.07f);
				}
				if (soud.clip != null)
				{
					soud.Play();
					// OnHitStone clones are destroyed at 0.85 of the clip length, which cuts the
					// tail. Others live for 1.1× the clip length, with a minimum of 1 s. Example:
					// a 0.5 s clip gives max(0.55, 1) = 1 s.
					if (((UnityEngine.Object)audio.clip).name == SoundsPublic.stoneOnHitName)
					{
						UnityEngine.Object.Destroy(soud.transform.gameObject, audio.clip.length * 0.85f);
						return;
					}
					UnityEngine.Object.Destroy(soud.transform.gameObject, Mathf.Max(audio.clip.length * 1.1f, 1f));
					return;
				}
				else
				{
					// A clone with no clip is removed at once.
					UnityEngine.Object.Destroy(soud.transform.gameObject);
				}
			}
		}

		public string sceenName;

		public AudioSource SwitchClick;

		public AudioSource Dig;

		public AudioSource Drink;

		public AudioSource Eat;

		public AudioSource Gathering;

		public AudioSource ButtonClick;

		public AudioSource Horn;

		public AudioSource Wave;

		public AudioSource Exploed;

		public AudioSource SellSound;

		public AudioSource BuySound;

		public AudioSource SceneTopWarningSound;

		public AudioSource GuideMissionCompleteSound;

		public AudioSource ItemBrokenSound;

		public AudioSource UnlockAchievementSound;

		public AudioSource[] OnHitAmberShield;

		public AudioSource PlayerDie;

		public AudioSource[] Pickup;

		public AudioSource[] PlaceSomething;

		public AudioSource PickMoney;

		public AudioSource[] StartUIMusic;

		public AudioSource[] InGameBgMusic;

		public AudioSource[] EcologicalMusic;

		public AudioSource EnvironmentNight;

		public AudioSource BgMusic;

		public AudioSource NextBgMusic;

		private float environmentChangedTime;

		private float bgChangedTime;

		public AudioSource curEnvironmentSound;

		public SoundState curBgSoundState;

		public SoundState curEnvironmentSoundState;

		/// <summary>
		/// 0 means a playlist track is current; 1 means ecological music is current.
		/// </summary>
		public int BgMusicOrEcologicalMusic;

		/// <summary>
		/// Seconds spent in ecological mode. Past 100, FixedUpdate returns to the playlist.
		/// </summary>
		public float EcologicalMusicTime;

		private float EcologicalChangeTime;

		private int BgMusicIndex;

		/// <summary>
		/// Duration of the environment fades. StartOneEnvironmentSound also subtracts it from the
		/// scheduled close time.
		/// </summary>
		private float eSoubndChangeTime = 3f;

		/// <summary>
		/// Duration of the background music fades in and out.
		/// </summary>
		private float bgSoubndChangeTime = 1f;

		private static GameObject soundNode;

		private static int onHitSoundCount = 0;

		private static string stoneOnHitName = "OnHitStone";
	}
}
