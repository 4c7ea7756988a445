/*
 * Plays sound effects and looping music through two AudioSources on a persistent singleton object
 * that is created on first use. The Instance getter creates the object and calls Load, which loads
 * both clips, adds the sources and requests the menu music. PlayMusic, Pause, Unpause and
 * OnMusicSettingChanged keep music playback in line with Model's music setting. ChangeMusicVolume
 * sets a volume at once, and Update fades it back to full after the given delay.
 */
using UnityEngine;
using UnityEngine.Audio;

#pragma warning disable 0618, 0162

public class SoundManager : MonoBehaviour {

	private AudioSource m_audioSource = null;
	private AudioSource m_musicSource = null;

	private AudioClip m_musicMenus = null;
    private AudioClip m_musicLevel = null;

    private MusicId m_currentMusicId;
    private Timer m_musicVolumeTimer = null;

    private bool m_wasPlaying = false;

    private Timer m_fadeVolumeTimer;
    private float m_startVolume;
    private float m_endVolume = 1.0f;

    private void Awake() 
    {
      m_musicVolumeTimer = new Timer(0.0f);
      m_fadeVolumeTimer = new Timer(0.0f);
    }

    public void Initialize () {
	}

	public void Load() {
        // Load music
        m_musicMenus = Resources.Load<AudioClip> ("music/music_menus");
        m_musicLevel = Resources.Load<AudioClip>("music/music_level");

        m_audioSource = gameObject.AddComponent<AudioSource>();
        m_musicSource = gameObject.AddComponent<AudioSource>();

        // Music auto-loops
        m_musicSource.loop = true;
        
        PlayMusic(MusicId.MUSIC_MENUS);
	}

	public void PlayOneShot(AudioClip _clip) {
		if (Model.Instance.IsSFXEnabled()) {
			m_audioSource.PlayOneShot(_clip);
		}
	}

	public void PlayMusic(MusicId _id) {
        // Asking for the current id returns early, so the track is not restarted.
        if (m_currentMusicId == _id) {
            return;
        }

        m_currentMusicId = _id;

        m_musicSource.Stop();
        // Any id other than MUSIC_MENUS selects the level clip.
        m_musicSource.clip = (m_currentMusicId == MusicId.MUSIC_MENUS) ? m_musicMenus : m_musicLevel;
        m_musicSource.Play ();

        // Calling Play and then Pause keeps the clip loaded, so OnMusicSettingChanged can resume
        // it with UnPause.
        if (!Model.Instance.IsMusicEnabled()) {
			m_musicSource.Pause();
        }
	}

    public void Pause()
    {
        // Unpause resumes music only if it was playing when Pause was called.
        m_wasPlaying = m_musicSource.isPlaying;
        m_musicSource.Pause();
    }

    public void Unpause()
    {
        if(m_wasPlaying)
            m_musicSource.UnPause();

        m_wasPlaying = false;
    }

    void Update()
    {
        // Check for fade in/out first so that it doesn't get overridden
        if (!m_musicVolumeTimer.IsComplete())
        {
            // When the hold timer finishes, a one-second fade starts from the current volume to 1.
            if (m_musicVolumeTimer.Update(Time.deltaTime))
            {
                m_fadeVolumeTimer.duration = 1.0f;
                m_fadeVolumeTimer.Reset();
                m_startVolume = m_musicSource.volume;
                m_endVolume = 1.0f;
            }
        }

        // Fade volume in/out
        if (!m_fadeVolumeTimer.IsComplete()) 
        {
            m_fadeVolumeTimer.Update(Time.deltaTime);
            // Linear interpolation: a start of 0.2, an end of 1 and a Percent of 0.5 give 0.6.
            m_musicSource.volume = m_startVolume + ((m_endVolume - m_startVolume) * m_fadeVolumeTimer.Percent());
        }
    }

    /// <summary>
    /// The new volume holds for _duration seconds before Update fades it back to 1.
    /// </summary>
    public void ChangeMusicVolume(float _duration, float _volume)
    {
        m_musicVolumeTimer.duration = _duration;
        m_musicVolumeTimer.Reset();
        m_fadeVolumeTimer.duration = 0.0f;
        m_musicSource.volume = _volume;
    }

    public void OnMusicSettingChanged() {
      if(Model.Instance.IsMusicEnabled())
      {
        m_musicSource.UnPause();
      }
      else
      {
        m_musicSource.Pause();
      }
    }

    #region SINGLETON
    private SoundManager() {
	}

	private static SoundManager instance;
	public static SoundManager Instance
	{
		get
		{
			if (instance == null) 
			{
				instance = new GameObject().AddComponent<SoundManager>();
				instance.gameObject.name = "SoundManager";

				// Load runs only on first access, so the sources exist before any call made
				// through Instance.
				instance.Load();
				DontDestroyOnLoad(instance.gameObject);
			}
			
			return instance;
		}
	}
	#endregion
}
