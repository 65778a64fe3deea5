/*
 * Poison cloud that starts 0.52532 above its spawn point and grows its reach. Each frame it sends
 * Poisoned to Player while the player is within that reach.
 */
using System;
using UnityEngine;

[Serializable]
public class ReemenToxin : MonoBehaviour
{
    private SphereCollider col;

    private float Tme;

    private float toxDist;

    public Transform Player;

    public ReemenToxin()
    {
        toxDist = 1f;
    }

    public virtual void Start()
    {
        Vector3 pos = transform.position;
        pos.y += 0.52532f;
        transform.position = pos;
        Tme = Time.time;
        col = collider as SphereCollider;
        col.radius = 1;
    }

    public virtual void Update()
    {
        // The SmoothStep fraction reaches 1 after about 3.03 seconds, so reach grows from 1 to 9
        // units and then stays at 9.
        toxDist = Mathf.SmoothStep(1f, 9f, (Time.time - Tme) * 0.33f);
        // Player must be set before the first Update; ReemenBrain sets it right after Instantiate.
        if (!(Vector3.Distance(Player.position, transform.position) > toxDist)) Player.SendMessage("Poisoned", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Main()
    {
    }
}
