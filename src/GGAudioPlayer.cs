/*
 * Plays sound effects and looping sounds from clips loaded once in Awake from the "Sounds"
 * Resources folder, looked up by clip name. One-shot sounds go through a shared source. A loop
 * with no postfix plays on a dedicated source. A loop given a postfix gets its own child object
 * with an AudioSource, kept under that postfix so it can later be stopped or have its volume set.
 * A loop requested with a delay is held in fields and started by Update when the countdown ends,
 * unless StopLoopSound clears it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class GGAudioPlayer : MonoBehaviour
{
    /// <summary>
    /// Keyed by clip name and filled in Awake, so lookups made before Awake find nothing;
    /// Dictionary.Add throws if two loaded clips share a name.
    /// </summary>
    Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Assigned in Awake; other scripts reach the player through it.
    /// </summary>
    public static GGAudioPlayer Instance;
    public AudioSource oneShotSoundsSource;
    public AudioSource loopSoundSource;
    public AudioSource[] sources;
    bool isSoundMuted;
    /// <summary>
    /// Maps each postfix to the child object playing that loop; SortedList keys must be unique.
    /// </summary>
    SortedList<string, GameObject> loopObjectsList = new SortedList<string, GameObject>();
    float delayedLoopPlay;
    float delayedPlay;
    AudioClip delayedLoopClip;
    AudioClip delayedClip;
    bool canStop;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        GetAllSounds();
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // canStop is set together with the delay in PlayLoopSound and cleared by StopDelayedSound,
        // so a stop during the countdown cancels it. A delay of 2 fires on the first frame where
        // the summed frame times reach 2 seconds.
        if(delayedLoopPlay > 0 && canStop)
        {
            delayedLoopPlay -= Time.deltaTime;
            if(delayedLoopPlay <= 0)
            {
                delayedLoopPlay = 0;
                // Called with no delay or postfix, so the clip goes to loopSoundSource and plays
                // only if that source is idle.
                PlayLoopSound(delayedLoopClip);
            }
        }
    }
    void GetAllSounds()
    {
        Object[] clipAssets = Resources.LoadAll("Sounds");
        if (clipAssets.Length > 0)
        {
            foreach (var item in clipAssets)
            {
                AudioClip clip = (AudioClip)item;
                sounds.Add(clip.name, clip);
            }
        }
        else
        {
            Debug.LogWarning("Can't find sounds in dir _assets/Resources/Sounds_!");
        }
    }
    public void PlaySound(AudioClip clip)
    {
        if (clip) {
            // The passed clip is used only for its name; the clip actually played is the one
            // loaded from Resources under that name.
            if (sounds.ContainsKey(clip.name))
            {
                oneShotSoundsSource.PlayOneShot(sounds[clip.name]);
            }
            else
            {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }

    }
    public void PlayLoopSound(AudioClip clip, float delay = 0, string postfix = "")
    {
        if (clip)
        {
            if (sounds.ContainsKey(clip.name))
            {
                if (delay == 0)
                {
                    if (postfix == string.Empty)
                    {
                        // A second unnamed request while a loop is playing is ignored and does not
                        // switch the clip.
                        if (!loopSoundSource.isPlaying)
                        {
                            loopSoundSource.clip = sounds[clip.name];
                            loopSoundSource.loop = true;
                            loopSoundSource.Play();
                        }
                    }
                    else
                    {
                        CreateLoopObject(clip, postfix);
                    }
                }
                else
                {
                    // Only one delayed loop is held, so a new delayed call replaces any pending
                    // one. The postfix is not stored, so the delayed loop plays on the unnamed
                    // source.
                    delayedLoopPlay = delay;
                    delayedLoopClip = clip;
                    canStop = true;                
                }
            }
            else
            {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }
    void CreateLoopObject(AudioClip clip, string postfix)
    {
        GameObject go = new GameObject();
        go.transform.parent = transform;
        go.AddComponent<AudioSource>();
        go.name = "LoopSoundObject_" + postfix;
        go.GetComponent<AudioSource>().clip = sounds[clip.name];
        go.GetComponent<AudioSource>().loop = true;
        go.GetComponent<AudioSource>().Play();
        // A postfix must be stopped with StopLoopSound before it is used again, because Add throws
        // on a key that is already present.
        loopObjectsList.Add(postfix, go);
    }

    public void StopLoopSound(string postfix = "")
    {
        if (postfix == string.Empty)
        {
            loopSoundSource.Stop();
            loopSoundSource.loop = false;
            loopSoundSource.clip = null;
            // Stopping the unnamed loop also cancels any pending delayed loop; loops with a
            // postfix keep playing.
            StopDelayedSound();
            
        }
        else
        {
            if (loopObjectsList.ContainsKey(postfix))
            {
                // Destroying the child object also removes its AudioSource, which ends that loop.
                Destroy(loopObjectsList[postfix]);
                loopObjectsList.Remove(postfix);
            }
        }
    }

    void StopDelayedSound()
    {
        if (canStop)
        {
            canStop = false;
            delayedLoopPlay = 0f;
            delayedLoopClip = null;
        }        
    }

    public void MuteSounds(bool flag)
    {
        // Affects only the sources assigned to this array; child loop objects created at runtime
        // are not in it.
        foreach (var item in sources)
        {
            item.mute = flag;
        }
    }

    public void SetLoopPitch(float value)
    {
        // Pitch applies only to the unnamed loop, while SetLoopVolume also reaches every loop that
        // has a postfix.
        loopSoundSource.pitch = value;
    }
    public void SetLoopVolume(float value)
    {
        loopSoundSource.volume = value;
        if (loopObjectsList.Count > 0)
        {
            foreach (GameObject item in loopObjectsList.Values)
            {
                item.GetComponent<AudioSource>().volume = value;
            }
        }
    }
}
