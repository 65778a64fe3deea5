/*
 * A pickup that adds arrows to the player's quiver up to PlayerEquipment.ArrowMax, counted over
 * the three Ammo slots. Start can roll a random Amount and sets the clip volume from GameOptions.
 * When the whole Amount fits, Activated hands it over, nudges any parent rigidbody and destroys
 * the pickup. When only part fits, it gives just the free space and keeps the rest for a later
 * pickup.
 */
using System;
using UnityEngine;

[Serializable]
public class ArrowPickup : MonoBehaviour
{
    public int Amount;

    public bool useRandom;

    public int[] RandAmount;

    public int Type;

    public string collectMessage;

    private GameOptions Opts;

    public ArrowPickup()
    {
        Amount = 1;
        RandAmount = new int[]{1, 10};
        collectMessage = string.Empty;
    }

    public virtual void Start()
    {
        // Integer Random.Range excludes its upper bound, so {1, 10} yields 1 to 9.
        if (useRandom) Amount = UnityEngine.Random.Range(RandAmount[0], RandAmount[1]);
        Opts = GameObject.FindWithTag("GameController").GetComponent(typeof(GameOptions)) as GameOptions;
        audio.volume = Opts.SFXvol;
    }

    public virtual void Activated(PlayerEquipment Equip)
    {
        if (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2] + Amount <= Equip.ArrowMax)
        {
            Equip.ArrowPickedUp(new int[]{Type, Amount});
            Equip.AddMessage("+" + Amount.ToString() + collectMessage, Time.time);
            if (transform.parent)
            {
                if (transform.parent.rigidbody)
                {
                    // Impulse of fixed size at the pickup's position, pointing from the parent
                    // rigidbody's centre toward the pickup.
                    transform.parent.rigidbody.AddForceAtPosition(Vector3.Normalize(transform.position - transform.parent.rigidbody.position) * 21.5879f, transform.position, ForceMode.Impulse);
                }
            }
            UnityEngine.Object.Destroy(gameObject);
        }
        else
        {
            if (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2] < Equip.ArrowMax)
            {
                // Example: ammo totals 18, ArrowMax 20, Amount 5. Amount becomes 3, the message
                // reads "+2" and 2 are picked up. ArrowPickedUp is called last, so the two earlier
                // expressions read the counts from before the pickup.
                Amount -= Equip.ArrowMax - (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2]);
                Equip.AddMessage("+" + (Equip.ArrowMax - (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2])).ToString() + collectMessage, Time.time);
                Equip.ArrowPickedUp(new int[]{Type, Equip.ArrowMax - (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2])});
            }
            else
            {
                Equip.AddMessage("Quiver is full", Time.time);
            }
        }
    }

    /// <summary>
    /// Removes the pickup with no quiver checks.
    /// </summary>
    public virtual void EndArrow()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
