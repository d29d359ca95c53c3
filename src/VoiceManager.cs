/*
 * Plays critter voice lines drawn from clip pools chosen by vocal type. One scene instance stores
 * itself as Instance in Start, then waits for Options2 to build the AboutToDieA and UngrabbedSadA
 * pools. While a level is loaded, Update removes dead critters and keeps one scheduleChatter
 * coroutine going. That coroutine waits 8 to 14 seconds of unpaused time, then plays an idle line
 * on a random temporary critter. The static Play and ChooseClip read Instance, so they need Start
 * to have run first.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class VoiceManager:MonoBehaviour
{
    #region VOICE
    public AudioMixerGroup AudioMixerGroup;
    public AudioSource AudioSource;

    public AudioClip[] IdleHappy;
    public AudioClip[] IdleMorbid;
    public AudioClip[] Impact;
    public AudioClip[] AboutToDie;
    /// <summary>
    /// AboutToDieA and UngrabbedSadA are overwritten by UpdateSwearingSettings, so anything
    /// assigned to them beforehand is replaced.
    /// </summary>
    public AudioClip[] AboutToDieR;
    public AudioClip[] AboutToDieA;

    public AudioClip[] UngrabbedSexy;
    public AudioClip[] UngrabbedSad;
    public AudioClip[] UngrabbedSadR;
    public AudioClip[] UngrabbedSadA;

    public AudioClip[] Grabbed;
    public AudioClip[] Falling;
    public AudioClip[] OnFire;

    /// <summary>
    /// Reusable scratch lists that UpdateSwearingSettings fills and then copies into the A arrays.
    /// </summary>
    List<AudioClip> AboutToDieAll = new List<AudioClip>();
    List<AudioClip> UngrabbedSadAll = new List<AudioClip>();


    /// <summary>
    /// Living temporary critters in the current level, collected once per level while critArray is
    /// null.
    /// </summary>
    List<Critter2> Critters = new List<Critter2>();

    /// <summary>
    /// Set while a chatter coroutine is pending, so Update never starts a second one.
    /// </summary>
    private bool bScheduledChatter = false;
    private Critter2[] critArray;

    public static VoiceManager Instance;

    private void Start()
    {
        Instance = this;
        StartCoroutine(updateSwearing());
    }
    IEnumerator updateSwearing()
    {
        yield return new WaitUntil(() => Options2.Instance);

        UpdateSwearingSettings(Options2.Instance.Swearing);
    }

    void Update()
    {
        if (LevelLoader.LevelCurrent == null)
        {
            Critters.Clear();
            // Clearing the cache makes the next level's first chatter collect critters again.
            if (critArray != null) critArray = null;
            return;
        }

        //remove objects as they die
        for (int i = Critters.Count - 1; i >= 0; i--)
        {
            // Walking backwards keeps RemoveAt from skipping entries, and the implicit bool test
            // also drops destroyed objects.
            if (!Critters[i] || Critters[i].Dead)
            {
                Critters.RemoveAt(i);
            }
        }

        if (bScheduledChatter == false) StartCoroutine(scheduleChatter());
    }

    IEnumerator scheduleChatter()
    {
        bScheduledChatter = true;

        yield return new WaitUntil(() => LevelLoader.LevelCurrent != null && LevelLoader.LevelCurrent.Rules);

        //get references
        if (critArray == null)
        {
            critArray = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<Critter2>();
            foreach (Critter2 crit in critArray)
            {
                //add if temporary
                if (crit.Permanent == false)
                {
                    Critters.Add(crit);
                }
            }

        }

        //wait a bit
        float timer = Mathf.Lerp(8, 14, Random.value);
        // Time only counts down while PauseIngame exists and reports unpaused, so a pause
        // stretches the wait.
        while (timer >= 0f)
        {
            if (PauseIngame.Instance && PauseIngame.Instance.IsPaused == false)
            {
                timer -= Time.deltaTime;
            }
            yield return null;
        }

        // Critters may have died during the wait, so the list can be empty here.
        if (Critters.Count > 0)
        {
            Play(VocalsType.Idle, Critters[Random.Range(0, Critters.Count)].AudioSource, true, false, 1f);
        }

        bScheduledChatter = false;
    }

    /// <summary>
    /// Base clips are always included, and the R clips are appended when the toggle is on; with 3
    /// base and 2 R clips, the pool holds 5 when on and 3 when off.
    /// </summary>
    public void UpdateSwearingSettings(Toggle toggle)
    {
        AboutToDieAll.Clear();
        UngrabbedSadAll.Clear();

        foreach (AudioClip clip in AboutToDie)
        {
            AboutToDieAll.Add(clip);
        }
        foreach (AudioClip clip in UngrabbedSad)
        {
            UngrabbedSadAll.Add(clip);
        }
        if (toggle.isOn)
        {
            foreach (AudioClip clip in AboutToDieR)
            {
                AboutToDieAll.Add(clip);
            }
            foreach (AudioClip clip in UngrabbedSadR)
            {
                UngrabbedSadAll.Add(clip);
            }
        }

        AboutToDieA = AboutToDieAll.ToArray();
        UngrabbedSadA = UngrabbedSadAll.ToArray();
    }

    public float VoiceVolume = 1;
    /// <summary>
    /// A one-shot plays at the camera position. Otherwise, when canBeCutOff is false, PlayOneShot
    /// layers the clip on the source. When it is true, the source's clip is replaced and restarted
    /// at volumeMod times VoiceVolume, for example 0.5 × 0.8 = 0.4.
    /// </summary>
    public static void Play(VocalsType type, AudioSource source, bool canBeCutOff, bool isOneShot, float volumeMod)
    {
        AudioClip clip = ChooseClip(type);

        if (source) source.volume = 1f;

        if (isOneShot == true)
        {
            // We play one-shots on the camera so they aren't affected by the position of the critter that is playing them.
            AudioSource.PlayClipAtPoint(clip, CamMobile.Instance.transform.position, volumeMod * Instance.VoiceVolume);
        }
        else if (canBeCutOff == false && isOneShot == false)
        {
            source.PlayOneShot(clip, volumeMod * Instance.VoiceVolume);
        }
        else if (canBeCutOff == true && isOneShot == false)
        {
            source.volume = volumeMod * Instance.VoiceVolume;
            source.clip = clip;
            source.Play();
        }

    }

    static AudioClip ChooseClip(VocalsType type)
    {
        AudioClip[] clips = null;
        if (type == VocalsType.AboutToDie)
        {
            clips = Instance.AboutToDieA;
        }
        if (type == VocalsType.Falling)
        {
            clips = Instance.Falling;
        }
        if (type == VocalsType.Grabbed)
        {
            clips = Instance.Grabbed;
        }
        if (type == VocalsType.Impact)
        {
            clips = Instance.Impact;
        }
        if (type == VocalsType.OnFire)
        {
            clips = Instance.OnFire;
        }
        if (type == VocalsType.Ungrabbed)
        {
            clips = Instance.UngrabbedSadA;
        }
        if (type == VocalsType.Idle)
        {
            // Happy lines play while at least half of the level's non-permanent critters are
            // alive; with 10 such critters, 5 alive gives happy and 4 gives morbid.
            if (Instance.Critters.Count >= LevelLoader.LevelCurrent.Rules.NonPermanentCritters / 2f)
            {
                clips = Instance.IdleHappy;
            }
            else
            {
                clips = Instance.IdleMorbid;
            }
        }
        // The int overload of Random.Range excludes the upper bound, so r lies between 0 and
        // Length − 1.
        int r = Random.Range(0, clips.Length);
        return clips[r];
    }
    #endregion
}
