/*
 * Plays sound effects chosen by name from inspector-configured collections of clips, and switches
 * background music with a fade. Awake keeps the first instance as the shared Instance across scene
 * loads and builds the name lookup, while later copies destroy themselves. Named effects either
 * play as one-shots on the shared sfxSource with randomized pitch and volume, or on a temporary
 * positioned AudioSource for 3D playback. A music change runs as one coroutine that fades the
 * current track out, swaps the clip and fades back in to a remembered volume.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    [Header("Audio Sources")]
    [SerializeField] private AudioSource sfxSource;
    [SerializeField] private AudioSource musicSource;
    
    [Header("Global Settings")]
    [SerializeField] private AudioMixerGroup sfxMixerGroup;
    [SerializeField] private float defaultPitchVariation = 0.1f;
    [SerializeField] private float defaultVolumeVariation = 0.1f;
    
    [Header("Sound Collections")]
    [SerializeField] private SoundCollection[] soundCollections;
    
    // Словарь для быстрого доступа
    private Dictionary<string, SoundCollection> soundDictionary;

    /// <summary>
    /// Handle of the running fade, or null when no fade runs; PlayMusic uses this to decide whether
    /// musicVolume still needs capturing.
    /// </summary>
    private Coroutine musicFadeCoroutine;
    /// <summary>
    /// Level that fades return to, captured from musicSource when a fade starts while no other fade
    /// is running.
    /// </summary>
    private float musicVolume;
    
    // Синглтон
    public static AudioManager Instance { get; private set; }

    [System.Serializable]
    public class SoundCollection
    {
        public string collectionName;
        public AudioClip[] clips;
        /// <summary>
        /// Pitch is drawn between minPitch and maxPitch. Both start at 0, so a collection that
        /// leaves them unset plays at pitch 0 unless a custom pitch is passed.
        /// </summary>
        [Range(0f, 3f)] public float minPitch;
        [Range(0f, 3f)] public float maxPitch;
        [Range(0f, 1f)] public float volume = 1f;
        /// <summary>
        /// Plus-or-minus spread added when randomization is on; for example, volume 0.8 with
        /// variation 0.1 gives 0.7 to 0.9 before clamping.
        /// </summary>
        public float volumeVariation;
        public float pitchVariation;
        public bool randomizeClip = true;
    }
    
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            InitializeSoundDictionary();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Collections are added in array order, and a repeated name keeps the first collection; later
    /// duplicates are skipped without a warning.
    /// </summary>
    private void InitializeSoundDictionary()
    {
        soundDictionary = new Dictionary<string, SoundCollection>();
        
        foreach (var collection in soundCollections)
        {
            if (!soundDictionary.ContainsKey(collection.collectionName))
            {
                soundDictionary.Add(collection.collectionName, collection);
            }
        }
    }
    
    /// <summary>
    /// Воспроизвести звук по имени коллекции
    /// </summary>
    /// <param name="soundName">Имя звука (из списка)</param>
    /// <param name="volumeScale">Дополнительный множитель громкости</param>
    public void PlaySound(string soundName, float volumeScale = 1f)
    {
        // Only this overload logs an unknown name; the other two public play methods return
        // silently.
        if (soundDictionary.TryGetValue(soundName, out SoundCollection collection))
        {
            PlaySoundFromCollection(collection, volumeScale);
        }
        else
        {
            Debug.LogWarning($"Sound collection '{soundName}' not found!");
        }
    }
    
    /// <summary>
    /// Воспроизвести звук с кастомными параметрами
    /// </summary>
    public void PlaySound(string soundName, float customPitch, float customVolume, bool randomize = true)
    {
        if (soundDictionary.TryGetValue(soundName, out SoundCollection collection))
        {
            // The volume scale is fixed at 1 here, so customVolume is the base level before
            // variation and clamping.
            PlaySoundFromCollection(collection, 1f, customPitch, customVolume, randomize);
        }
    }
    
    /// <summary>
    /// Воспроизвести звук в точке (3D звук)
    /// </summary>
    public void PlaySoundAtPosition(string soundName, Vector3 position, float volumeScale = 1f)
    {
        if (soundDictionary.TryGetValue(soundName, out SoundCollection collection))
        {
            PlaySoundFromCollectionAtPosition(collection, position, volumeScale);
        }
    }
    
    /// <summary>
    /// A null customPitch means the pitch comes from the minPitch–maxPitch range, and customVolume
    /// replaces collection.volume before volumeScale multiplies it. Example: volume 0.8, scale 0.5
    /// and variation 0.1 give 0.3 to 0.5, which Clamp01 then limits.
    /// </summary>
    private void PlaySoundFromCollection(SoundCollection collection, float volumeScale, 
        float? customPitch = null, float? customVolume = null, bool forceRandomize = true)
    {
        if (collection.clips == null || collection.clips.Length == 0)
        {
            Debug.LogWarning($"No clips in collection '{collection.collectionName}'");
            return;
        }
        
        // Выбор клипа
        AudioClip clipToPlay = collection.clips[Random.Range(0, collection.clips.Length)];
        
        // Расчет pitch
        float pitch = customPitch ?? GetRandomPitch(collection);
        
        // Расчет volume
        float volume = (customVolume ?? collection.volume) * volumeScale;
        
        // Добавляем вариации если нужно
        if (forceRandomize)
        {
            // Variation is added after volumeScale, so the scale does not shrink it; pitch gets no
            // clamp.
            pitch += Random.Range(-collection.pitchVariation, collection.pitchVariation);
            volume += Random.Range(-collection.volumeVariation, collection.volumeVariation);
        }
        
        // Ограничиваем громкость
        volume = Mathf.Clamp01(volume);
        
        // Воспроизводим
        sfxSource.pitch = pitch;
        sfxSource.outputAudioMixerGroup = sfxMixerGroup;
        // PlayOneShot lets several clips overlap on sfxSource, and the volume passed here scales
        // only this clip.
        sfxSource.PlayOneShot(clipToPlay, volume);
    }
    
    /// <summary>
    /// Unlike the 2D path, this one applies no variation or clamp, and an empty collection returns
    /// without a warning.
    /// </summary>
    private void PlaySoundFromCollectionAtPosition(SoundCollection collection, Vector3 position, float volumeScale)
    {
        if (collection.clips == null || collection.clips.Length == 0)
            return;
        
        AudioClip clipToPlay = collection.clips[Random.Range(0, collection.clips.Length)];
        
        // Создаем временный AudioSource
        GameObject soundObject = new GameObject($"TempAudio_{collection.collectionName}");
        soundObject.transform.position = position;
        
        AudioSource source = soundObject.AddComponent<AudioSource>();
        source.clip = clipToPlay;
        source.volume = collection.volume * volumeScale;
        source.pitch = GetRandomPitch(collection);
        // A spatialBlend of 1 makes the listener's distance and direction to position govern
        // attenuation and panning.
        source.spatialBlend = 1f; // 3D звук
        source.outputAudioMixerGroup = sfxMixerGroup;
        source.Play();
        
        // Destroyed 0.1 s after the clip ends; a pitch below 1 plays it for longer than its length.
        Destroy(soundObject, clipToPlay.length / source.pitch + 0.1f);
    }
    
    /// <summary>
    /// The float overload of Random.Range can return either bound; for example, 0.9 and 1.1 yield
    /// any value in that closed range.
    /// </summary>
    private float GetRandomPitch(SoundCollection collection)
    {
        return Random.Range(collection.minPitch, collection.maxPitch);
    }
    
    /// <summary>
    /// Воспроизвести музыку
    /// </summary>
    public void PlayMusic(AudioClip musicClip, float fadeTime = 1f)
    {
        // A fade still running is stopped, and the volume saved before it stays the one to fade back
        // in to.
        if (musicFadeCoroutine != null) StopCoroutine(musicFadeCoroutine);
        else musicVolume = musicSource.volume;
        musicFadeCoroutine = StartCoroutine(FadeMusic(musicClip, fadeTime));
    }
    
    /// <summary>
    /// Fades from the live volume to zero over fadeTime, starts newClip, then fades up to
    /// musicVolume. Because it starts from the live volume, a fade that was interrupted continues
    /// from wherever it stopped.
    /// </summary>
    private System.Collections.IEnumerator FadeMusic(AudioClip newClip, float fadeTime)
    {
        // Затухание текущей музыки
        float startVolume = musicSource.volume;
        float timer = 0f;
        
        while (timer < fadeTime)
        {
            // timer / fadeTime is the fraction done; with fadeTime 1, 0.5 s in gives half of
            // startVolume. A fadeTime of 0 or less skips both loops, so the switch is instant.
            musicSource.volume = Mathf.Lerp(startVolume, 0f, timer / fadeTime);
            yield return null;
            timer += Time.deltaTime;
        }
        
        // The loops can end one frame short of their target, so the end volumes are set exactly
        // here.
        musicSource.volume = 0f;
        musicSource.clip = newClip;
        musicSource.Play();
        
        // Появление новой музыки
        timer = 0f;
        while (timer < fadeTime)
        {
            musicSource.volume = Mathf.Lerp(0f, musicVolume, timer / fadeTime);
            yield return null;
            timer += Time.deltaTime;
        }
        
        musicSource.volume = musicVolume;
        // Clearing the handle makes the next PlayMusic capture musicSource.volume afresh.
        musicFadeCoroutine = null;
    }
}
