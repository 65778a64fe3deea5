/*
 * Flies an arrow and handles its hit. Each frame Update points the arrow's up axis along its
 * rigidbody velocity and casts a ray along its length. On a hit, HitSomething leaves a stuck copy
 * parented to the struck transform and messages the player and the struck hierarchy. It then
 * pushes the struck rigidbody and destroys the flying arrow.
 */
using System;
using UnityEngine;

[Serializable]
public class Arrow : MonoBehaviour
{
    public Transform ArrowP;

    public Transform Player;

    public float damage;

    public float Speed;

    private bool Done;

    private int mask;

    public Arrow()
    {
        damage = 1f;
        Speed = 40;
        // Bit mask selecting layers 0, 10 and 15 for the hit ray.
        mask = 1 | 1 << 10 | 1 << 15;
    }

    public virtual void HitSomething(RaycastHit hitInfo)
    {
        if (!Done)
        {
            // Set first so later calls before the deferred Destroy takes effect do nothing; it
            // also stops the velocity alignment in Update.
            Done = true;
            Transform clone = UnityEngine.Object.Instantiate(ArrowP, hitInfo.point, transform.rotation) as Transform;
            clone.parent = hitInfo.transform;
            Player.SendMessage("NewArrow", clone, SendMessageOptions.DontRequireReceiver);
            // Order matters: ReemenBrain.BeenHit reads the pair stored by ArrowAdd, and Die uses
            // the velocity from ArrowVel.
            hitInfo.transform.SendMessageUpwards("ArrowAdd", new Transform[]{clone, clone.parent}, SendMessageOptions.DontRequireReceiver);
            hitInfo.transform.SendMessageUpwards("ArrowVel", rigidbody.velocity, SendMessageOptions.DontRequireReceiver);
            hitInfo.transform.SendMessageUpwards("BeenHit", damage, SendMessageOptions.DontRequireReceiver);
            if (hitInfo.rigidbody) hitInfo.rigidbody.AddForceAtPosition(rigidbody.velocity, clone.position, ForceMode.Impulse);
            // Children are unparented so they outlive the arrow's destruction.
            transform.DetachChildren();
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public virtual void Update()
    {
        if (!Done) transform.up = rigidbody.velocity.normalized;
        if (Vector3.Distance(Player.position, transform.position) > 1000)
        {
            transform.DetachChildren();
            UnityEngine.Object.Destroy(gameObject);
        }
        RaycastHit hit = default(RaycastHit);
        // The ray starts 1.36 below centre on the local up axis and runs 2.72, covering the span
        // from -1.36 to +1.36.
        if (Physics.Raycast(transform.TransformPoint(new Vector3(0, -1.36f, 0)), transform.TransformDirection(Vector3.up), out hit, 2.72f, mask)) HitSomething(hit);
    }

    public virtual void Main()
    {
    }
}
