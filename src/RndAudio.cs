/*
 * Plays random clips over two AudioSources in aud, crossfading between them. When the playing clip
 * has fadeTme seconds or less left, it swaps the current and other indexes and starts a new random
 * clip on the other source. Volumes then ramp over fadeTme toward CurrentVol, the GameOptions
 * volume, which Fade can ramp in from the start or out after FadeOut.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RndAudio : MonoBehaviour
{
    public bool Fade;

    public AudioClip[] Clips;

    public float fadeTme;

    private GameOptions Opts;

    private float StrtTme;

    private float EndTme;

    private float CurrentVol;

    public AudioSource[] aud;

    private int cAud;

    private int oAud;

    private float[] StrtTmes;

    private float[] EndTmes;

    public RndAudio()
    {
        fadeTme = 1f;
        oAud = 1;
        StrtTmes = new float[2];
        EndTmes = new float[2];
    }

    public virtual void Start()
    {
        Opts = GameObject.FindWithTag("GameController").GetComponent(typeof(GameOptions)) as GameOptions;
        SetVolume();
        StrtTme = Time.time;
        // aud needs two entries and Clips at least one.
        aud[cAud].clip = Clips[UnityEngine.Random.Range(0, Clips.Length)];
        aud[cAud].Play();
    }

    public virtual void SetVolume()
    {
        CurrentVol = Opts.Vol;
    }

    public virtual void FadeOut()
    {
        EndTme = Time.time;
    }

    public virtual void Update()
    {
        if (Fade)
        {
            // The Lerp fraction is seconds elapsed, so each fade takes one second. Once FadeOut
            // has set EndTme, the fade-out overrides the fade-in.
            CurrentVol = Mathf.Lerp(0, Opts.Vol, Time.time - StrtTme);
            if (!(EndTme <= 0))
            CurrentVol = Mathf.Lerp(Opts.Vol, 0, Time.time - EndTme);
        }
        // Example: a 30-second clip with fadeTme 1 hands over once 29 seconds have played.
        if (!(aud[cAud].clip.length - aud[cAud].time > fadeTme))
        {
            if (cAud == 0)
            {
                cAud = 1;
                oAud = 0;
            }
            else
            {
                cAud = 0;
                oAud = 1;
            }
            StrtTmes[cAud] = Time.time;
            EndTmes[oAud] = Time.time;
            aud[cAud].clip = Clips[UnityEngine.Random.Range(0, Clips.Length)];
            aud[cAud].Play();
        }
        // The new source ramps up as the old one ramps down, both over fadeTme seconds from the
        // swap time.
        aud[cAud].volume = Mathf.Lerp(0, CurrentVol, (Time.time - StrtTmes[cAud]) / fadeTme);
        aud[oAud].volume = Mathf.Lerp(CurrentVol, 0, (Time.time - EndTmes[oAud]) / fadeTme);
    }

    public virtual void Main()
    {
    }
}
