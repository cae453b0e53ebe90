/*
 * Plays sound effects and music through two AudioSources held by one shared instance. Effects are
 * named clips found through an SfxDescription loaded from Resources on first use, or random hit
 * clips. Music is a given clip or a random pick from a serialized list.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static readonly string DESC_RESOURCE_PATH = "Descriptions/SfxDescription";
    private static AudioManager ms_Instance;

    [SerializeField] private AudioSource    _soundSource;
    [SerializeField] private AudioSource    _musicSource;
    [SerializeField] private AudioClip[]    _hitSounds;

    [SerializeField] private AudioClip[]    _musicSounds;
    private SfxDescription                  _desc;

    private void Awake() 
    {
        // The first instance to wake keeps the shared slot, and later ones stay unregistered.
        if( ms_Instance != null )
        {
            return;
        }
        ms_Instance = this;
    }

    void OnDestroy()
	{
		// Clears the slot only when this object holds it, so Get can make a new one.
		if( ms_Instance == this ) ms_Instance = null;
	}

    public void ToggleMusic()
    {
        // Acts on the registered instance's music source, not on the instance it was called on.
        if(ms_Instance._musicSource.isPlaying)
        {
            ms_Instance._musicSource.Stop();
        }
        else
        {
            PlayRndMusic();
        }
    }

    public void PlaySound(string name)
    {
        // Loads only while the cache is empty, so a failed load is tried again on each call.
        if( _desc == null ) _desc = Resources.Load<SfxDescription>( DESC_RESOURCE_PATH );
        if( _desc == null ) return; // nothing to do here

        AudioClip clip = _desc.GetClip( name );
        if( clip == null ) return;

        _soundSource.clip = clip;
        _soundSource.Play();
    }

    public void PlayMusic(AudioClip music)
    {
        _musicSource.clip = music;
        _musicSource.Play();
    }

    public void PlayRndMusic()
    {
        // Scales a random value by the clip count and rounds down. With 4 clips, 0.6 gives 2.4,
        // which picks index 2.
        int rndIndex = Mathf.FloorToInt(Random.value * (float)_musicSounds.Length );
        _musicSource.clip = _musicSounds[ rndIndex ];
        _musicSource.Play();
    }
    
	public void PlayRndHitSound()
    {
        int rndIndex = Mathf.FloorToInt(Random.value * (float)_hitSounds.Length );
        _soundSource.clip = _hitSounds[ rndIndex ];
        _soundSource.Play();
    }

    public static AudioManager Get()
    {
        // If nothing is registered, a new GameObject with this component is made and registered.
        if( ms_Instance == null )
        {
            GameObject go = new GameObject();
            ms_Instance = go.AddComponent<AudioManager>();
        }
        return ms_Instance;
    }
}
