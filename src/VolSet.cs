/*
 * Sets its AudioSource volume from GameOptions.Vol. With Fade on, Update ramps the volume in from
 * zero over one second after Start. After FadeOut it ramps down to zero over one second instead.
 */
using System;
using UnityEngine;

[Serializable]
public class VolSet : MonoBehaviour
{
    public bool Fade;

    private GameOptions Opts;

    private float StrtTme;

    private float EndTme;

    public VolSet()
    {
    }

    public virtual void Start()
    {
        Opts = GameObject.FindWithTag("GameController").GetComponent(typeof(GameOptions)) as GameOptions;
        SetVolume();
        StrtTme = Time.time;
    }

    public virtual void SetVolume()
    {
        audio.volume = Opts.Vol;
    }

    public virtual void FadeOut()
    {
        EndTme = Time.time;
    }

    public virtual void Update()
    {
        if (Fade)
        {
            audio.volume = Mathf.Lerp(0, Opts.Vol, Time.time - StrtTme);
            // A zero EndTme means FadeOut hasn't been called; once set, the fade-out overrides the
            // fade-in.
            if (!(EndTme <= 0))
            audio.volume = Mathf.Lerp(Opts.Vol, 0, Time.time - EndTme);
        }
    }

    public virtual void Main()
    {
    }
}
