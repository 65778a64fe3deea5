/// <summary>
/// Holds the player's ammo counts, crafting item counts, load, hunger and queued messages on one
/// MonoBehaviour. Start derives CurrentLoad from Items. ResetInv refills ammo at random, zeroes the
/// items, messages and hunger, and pushes the hunger value into hud. ContainerOpened, AddMessage
/// and ArrowPickedUp are entry points that record container contents, queue messages and add ammo.
/// Update changes the equipped ammo slot from the number keys while the left mouse button is up.
/// </summary>
[System.Serializable]
public class PlayerEquipment : UnityEngine.MonoBehaviour
{
    //Storage
    public int[] Ammo = new int[3]; //0-Stick, 1-Wood, 2-Metal

    public int ArrowMax = 25;
    public int EquippedAmmo = 0;
    /// <summary>
    /// Each entry pairs a name with a description, in the same order as the Items indices noted
    /// below.
    /// </summary>
    public UnityScript.Lang.Array[] TypeNames = new UnityScript.Lang.Array[] { new UnityScript.Lang.Array( new object[] { "Wood", "Wood can be used alone to create stick arrows or used with bone or rock to create wooden arrows." }), new UnityScript.Lang.Array( new object[] { "Bone", "Fashion wooden arrows from bone together with wood." }), new UnityScript.Lang.Array( new object[] { "Metal", "Metal is used together with leather to create metal arrows." }), new UnityScript.Lang.Array( new object[] { "Leather", "Use leather with metal to create metal arrows." }), new UnityScript.Lang.Array( new object[] { "Rock", "Use rock with wood to create wooden arrows." }), new UnityScript.Lang.Array( new object[] { "Food", "Used to prevent starvation." }), new UnityScript.Lang.Array( new object[] { "Antidote", "Cures reemen poisoning." })};
    public int[] Items = new int[7]; //0-Wood, 1-Bone, 2-Metal, 3-Leather, 4-Rock, 5-Food, 6-Antidote

    public int Capacity;
    public int CurrentLoad = 0;
    public bool OpenContainer = false;
    /// <summary>
    /// Set by ContainerOpened to the info it is given, with OpenContainer raised to show that
    /// contents are pending.
    /// </summary>
    public UnityScript.Lang.Array Contained;
    public ContainerPickup Container;
    public float ContainerStime;
    public float ContainerEtime;
    /// <summary>
    /// Newest message sits at index 0, because AddMessage inserts each [text, time] pair at the
    /// front.
    /// </summary>
    public UnityScript.Lang.Array EquipMessages = new UnityScript.Lang.Array();
    public HUD hud;
    public float HungerLevel = 100f;
    public virtual void Start()
    {
        this.CurrentLoad = this.LoadCalc();
    }
    public virtual void ResetInv()
    {
        // Integer Random.Range excludes its maximum, so stick ammo starts at 5 to 10, wood ammo at
        // 2 to 6, and metal at 0.
        this.Ammo = new int[] { UnityEngine.Random.Range(5,11), UnityEngine.Random.Range(2,7), 0 };
        this.EquippedAmmo = 0;
        this.Items = new int[7];
        // Items was just replaced by a zeroed array, so this yields 0.
        this.CurrentLoad = this.LoadCalc();
        this.EquipMessages = new UnityScript.Lang.Array();
        this.HungerLevel = 100f;
        // Keeps the hud's hunger value in step with the reset.
        this.hud.HungerLevel = 100f;
    }
    /// <summary>
    /// Load is the plain sum of all Items counts, with ammo not counted; for example, Items
    /// {2,0,1,0,3,0,0} gives 6.
    /// </summary>
    public virtual int LoadCalc()
    {
        var sum = 0;
        {
            int index = 0, count = this.Items.Length;
            while(index < count)
            {
                var amount = this.Items[index];
                sum += amount;
                ++index;
            }
        }
        return sum;
    }
    public virtual void OnDrawGizmos()
    {
        UnityEngine.Gizmos.DrawIcon(this.transform.position, "SoulSurvivor_icon.png", false);
    }
    public virtual void ContainerOpened(UnityScript.Lang.Array itemInfo, ContainerPickup container)
    {
        this.Contained = itemInfo;
        this.Container = container;
        this.OpenContainer = true;
    }
    public virtual void AddMessage(string message, float Tme)
    {
        this.EquipMessages.Unshift(new UnityScript.Lang.Array( new object[] { message, Tme }), new object[]{});
    }
    public virtual void ArrowPickedUp(int[] arrowInfo)
    {
        // arrowInfo[0] is the Ammo index (0 to 2) and arrowInfo[1] the amount; an index outside
        // that range throws IndexOutOfRangeException.
        this.Ammo[arrowInfo[0]] += arrowInfo[1];
    }
    public virtual void Update()
    {
        // The key checks below are nested under this if, and the else-if chain binds to the inner
        // if, so no slot change happens while the left button is held.
        if(!UnityEngine.Input.GetMouseButton(0))
        if(UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Alpha1) || UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Keypad1))
        {
            // GetKeyUp fires on release, so keys 1, 2 and 3 select slots 0, 1 and 2 when let go.
            this.EquippedAmmo = 0;
        }
        else if(UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Alpha2) || UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Keypad2))
        {
            this.EquippedAmmo = 1;
        }
        else if(UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Alpha3) || UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Keypad3))
        {
            this.EquippedAmmo = 2;
        }
    }
    public virtual void Main()
    {
    }
}
