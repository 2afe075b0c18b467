/*
 * Central sound player built from three AudioSources: a looping music source, a shared one-shot
 * effects source and a serialized combo source. Other code reaches it through the lazily cached
 * instance property. Start applies the sound and music options as 0 or 1 volumes. The music
 * selectors pick fixed slots of _musicClips and skip the restart when that clip is already
 * assigned.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
    private static AudioController _instance;
	
    private AudioSource _musicSource;
    [SerializeField] private AudioClip[] _musicClips;
    private AudioSource _sfxSource;
	[SerializeField] private AudioSource _comboSource;
    [SerializeField] private AudioClip[] _audioClips;
    [SerializeField] private AudioClip[] _smallCrashClips, _bigCrashClips;
    [SerializeField] public AudioClip[] _SFX;
	private AudioListener _audioListener;

	public bool _playRandomMusic;

	/// <summary>
	/// Finds the scene's AudioController on first use and caches it; if none exists, this returns
	/// null.
	/// </summary>
	public static AudioController instance{
		get{
			if (_instance == null)
			{
				_instance = FindObjectOfType<AudioController>();
			}
            
			return _instance;
		}
	}

	/// <summary>
	/// Setting the public _playRandomMusic flag, for example from the Inspector, plays one random
	/// track on the next frame and then clears the flag.
	/// </summary>
	void Update() {
		if(_playRandomMusic) {
			PlayRandomMusic();
			_playRandomMusic = false;
		}
	}

    /// <summary>
    /// Both sources are added at runtime in Awake, so music and sfx are non-null before any Start
    /// that uses them.
    /// </summary>
    public void Awake () {
		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.loop = true;
		// Music ignores AudioListener.volume, which Start sets from the sound option. This lets
		// the music option control only this source's own volume.
		_musicSource.ignoreListenerVolume = true;
		_sfxSource =  gameObject.AddComponent<AudioSource>();
	}
    private void Start()
    {
        AudioListener.volume = (Configuration.Instance.getSound() ? 1 : 0);
        instance.music.volume = (Configuration.Instance.getMusic() ? 1 : 0);
    }
    
    public AudioSource music{
        get{
            return _musicSource;
        }
    }
    
    public AudioSource sfx{
        get{
            return _sfxSource;
        }
    }

	public void StopMusic() {
		_musicSource.Stop();
	}

    public void PlayRandomMusic() {
        _musicSource.Stop();
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
        // be chosen.
        _musicSource.clip = _musicClips[Random.Range(0, _musicClips.Length)];
        _musicSource.Play();
    }

    public void PlayGameMusic() {
        // Returning early keeps a repeated call from restarting the track. This method needs at
        // least two music clips; the store music needs three.
        if (_musicSource.clip == _musicClips[1])
            return;
		_musicSource.Stop();
		_musicSource.clip = _musicClips[1];
		_musicSource.Play();
    }

    public void PlayMenuMusic() {
		if (_musicSource.clip == _musicClips[0])
			return;
		_musicSource.Stop();
		_musicSource.clip = _musicClips[0];
        _musicSource.Play();
    }

    public void PlayStoreMusic() {
		if (_musicSource.clip == _musicClips[2])
			return;
		_musicSource.Stop();
		_musicSource.clip = _musicClips[2];
        _musicSource.Play();
    }

    public void PlayBigCrash(Vector3 position) {
		// All one-shots share this source, so moving it also moves any effect that is still
		// playing from it.
		_sfxSource.transform.position = position;
        _sfxSource.PlayOneShot(_bigCrashClips[Random.Range(0, _bigCrashClips.Length)]);
    }
    public void PlaySmallCrash(Vector3 position) {
		_sfxSource.transform.position = position;
		_sfxSource.PlayOneShot(_smallCrashClips[Random.Range(0, _smallCrashClips.Length)]);
    }

    public void PlayButtonSound() {
        _sfxSource.PlayOneShot(_audioClips[1]);
    }

    public void PlayComboFinishSound() {
        _sfxSource.PlayOneShot(_audioClips[0]);
    }

    /// <summary>
    /// Uses the separate combo source, so its pitch and volume do not change the other effects.
    /// Play restarts whatever clip is assigned to it.
    /// </summary>
    public void PlayComboSound(float pitch, float volume) {
		float _lastVol = _sfxSource.pitch;
		_comboSource.volume = volume;
		_comboSource.pitch = pitch;
		_comboSource.Play();
	}

	public void PlaySmallCrash(Vector3 position, float volume)
	{
		_sfxSource.transform.position = position;
		_sfxSource.PlayOneShot(_smallCrashClips[Random.Range(0, _smallCrashClips.Length)], volume);
	}

    public void PlayExplosion(Vector3 position) {
		_sfxSource.transform.position = position;
		_sfxSource.PlayOneShot(_SFX[0]);
    }

    public void PlayGiftBox()
    {
        _sfxSource.PlayOneShot(_SFX[1]);
    }
}
