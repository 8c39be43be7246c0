/*
 * Keeps the player's clips and plays them through AudioController. Start takes a dedicated looping
 * source for the low-health warning. It also builds one AudioSourceInfo per clip at the origin,
 * with settings from AudioController.DefaultAudioData and Blend3DSound set to 0. PlaySound chooses
 * the info by its SoundsLibrary value and picks at random among the variants for ammo and damage.
 * PlaySoundExternal reuses one shared info for any clip. All public methods depend on fields that
 * Start fills.
 */
using UnityEngine;

public class characterAudioController : MonoBehaviour
{
	public AudioClip noAmmoSound;
	public AudioClip lowHealthSound;
	public AudioClip getAidkitSound;
	public AudioClip damagePlayer1Sound;
	public AudioClip damagePlayer2Sound;
	public AudioClip damagePlayer3Sound;
	public AudioClip getAmmo1Sound;
	public AudioClip getAmmo2Sound;
	public AudioClip gameOverSound;
	public AudioClip getBonusSound;

	private AudioSourceInfo defaultASI;
	private AudioSourceInfo noAmmoASI;
	private AudioSourceInfo getAidASI;
	private AudioSourceInfo getAmmo1ASI;
	private AudioSourceInfo getAmmo2ASI;
	private AudioSourceInfo damPl1ASI;
	private AudioSourceInfo damPl2ASI;
	private AudioSourceInfo damPl3ASI;
	private AudioSourceInfo gameOverASI;
	private AudioSourceInfo getBonusASI;

	private AudioSource lowHealthAS;


	void Start()
	{
		// The source comes back through the out parameter and is kept for this component's
		// lifetime as the only looping source here.
		AudioController.RegisterFreeSource(out lowHealthAS);
		lowHealthAS.loop = true;
		lowHealthAS.playOnAwake = false;
		lowHealthAS.clip = lowHealthSound;

		Vector3 defPos = Vector3.zero;

		defaultASI = new AudioSourceInfo();
		noAmmoASI = new AudioSourceInfo();
		getAidASI = new AudioSourceInfo();
		getAmmo1ASI = new AudioSourceInfo();
		getAmmo2ASI = new AudioSourceInfo();
		damPl1ASI = new AudioSourceInfo();
		damPl2ASI = new AudioSourceInfo();
		damPl3ASI = new AudioSourceInfo();
		gameOverASI = new AudioSourceInfo();
		getBonusASI = new AudioSourceInfo();

		defaultASI.Pos = noAmmoASI.Pos = getAidASI.Pos = getAmmo1ASI.Pos = getAmmo2ASI.Pos = damPl1ASI.Pos = 
			damPl2ASI.Pos = damPl3ASI.Pos = gameOverASI.Pos = getBonusASI.Pos = defPos;

		defaultASI.SettingsSource = noAmmoASI.SettingsSource = getAidASI.SettingsSource = getAmmo1ASI.SettingsSource = getAmmo2ASI.SettingsSource = damPl1ASI.SettingsSource = AudioController.DefaultAudioData;
		damPl2ASI.SettingsSource = damPl3ASI.SettingsSource = gameOverASI.SettingsSource = getBonusASI.SettingsSource = AudioController.DefaultAudioData;
		// Blend3DSound is set to 0 on the settings of all ten infos.
		defaultASI.SettingsSource.Blend3DSound = noAmmoASI.SettingsSource.Blend3DSound = getAidASI.SettingsSource.Blend3DSound = getAmmo1ASI.SettingsSource.Blend3DSound = getAmmo2ASI.SettingsSource.Blend3DSound = damPl1ASI.SettingsSource.Blend3DSound = 0f;
		damPl2ASI.SettingsSource.Blend3DSound = damPl3ASI.SettingsSource.Blend3DSound = gameOverASI.SettingsSource.Blend3DSound = getBonusASI.SettingsSource.Blend3DSound = 0f;

		noAmmoASI.Clip = noAmmoSound;
		getAidASI.Clip = getAidkitSound;
		getAmmo1ASI.Clip = getAmmo1Sound; getAmmo2ASI.Clip = getAmmo2Sound;
		damPl1ASI.Clip = damagePlayer1Sound; damPl2ASI.Clip = damagePlayer2Sound; damPl3ASI.Clip = damagePlayer3Sound;
		gameOverASI.Clip = gameOverSound;
		getBonusASI.Clip = getBonusSound;
	}

	void Update()
	{
	
	}

	/// <summary>
	/// Zero or less stops the loop. Otherwise the volume is updated and playback starts only if it
	/// is stopped, so repeated calls change loudness without restarting. healthScript passes
	/// (levelLowHP - health) / levelLowHP, e.g. (30 - 15) / 30 = 0.5.
	/// </summary>
	public void LowHPSound(float volume) // метод воспроизведения звука, что низкий запас жизни
	{
		if (volume <= 0f)
		{
			lowHealthAS.Stop();
			return;
		}
		lowHealthAS.volume = volume;
		if ((volume > 0f) & (!lowHealthAS.isPlaying))
		{
			lowHealthAS.Play();
		}
	}

	public void PlaySound(SoundsLibrary type)
	{
		switch (type)
		{
			case SoundsLibrary.NoAmmo:
				AudioController.PlaySound(noAmmoASI);
				break;
			case SoundsLibrary.GetAidkit:
				AudioController.PlaySound(getAidASI);
				break;
			case SoundsLibrary.GetAmmo:
				// The integer Range excludes its upper bound, so this gives 0 or 1 with even odds.
				if (Random.Range(0, 2) == 0)
				{
					AudioController.PlaySound(getAmmo1ASI);
				}
				else
				{
					AudioController.PlaySound(getAmmo2ASI);
				}
				break;
			case SoundsLibrary.DamagePlayer:
				// The result is 0, 1 or 2, giving each damage clip equal odds.
				switch (Random.Range(0, 3))
				{
					case 0:
						AudioController.PlaySound(damPl1ASI);
						break;
					case 1:
						AudioController.PlaySound(damPl2ASI);
						break;
					case 2:
						AudioController.PlaySound(damPl3ASI);
						break;
					default:
						AudioController.PlaySound(damPl3ASI);
						break;
				}
				break;
			case SoundsLibrary.GameOver:
				AudioController.PlaySound(gameOverASI);
				break;
			case SoundsLibrary.GetBonus:
				AudioController.PlaySound(getBonusASI);
				break;
		}
	}

	public void PlaySoundExternal(AudioClip clip)
	{
		// Each call overwrites the shared clip, and the settings come from defaultASI.
		defaultASI.Clip = clip;
		AudioController.PlaySound(defaultASI);
	}
}
