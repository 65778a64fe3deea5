/// <summary>
/// Plays a random clip from names on the attached Animation at start, then picks another random
/// clip whenever the current one stops.
/// </summary>
[System.Serializable]
public class RndAnim : UnityEngine.MonoBehaviour
{
    public string[] names;
    private string rndClp;
    public virtual void Start()
    {
        this.RndClip();
    }
    public virtual void RndClip()
    {
        // The index runs from 0 to Length-1, and an empty names array throws here.
        this.rndClp = this.names[UnityEngine.Random.Range(0, this.names.Length)];
        this.animation.Play(this.rndClp);
    }
    public virtual void Update()
    {
        if(!this.animation.IsPlaying(this.rndClp))
        {
            this.RndClip();
        }
    }
    public virtual void Main()
    {
    }
}
