/// <summary>
/// At Start, visits every Transform under this object except its own. With Chance percent
/// probability, each one gets a SpawnItems entry instantiated at its position with a random Y
/// rotation. When Percentages has one entry per item, one roll selects the first item whose
/// threshold reaches the roll, falling back to a uniform pick. Otherwise the pick is uniform. The
/// spawner object then destroys itself.
/// </summary>
[System.Serializable]
public class Spawn : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform[] SpawnItems;
    public float Chance = 10f;
    public float[] Percentages;
    public virtual void OnDrawGizmos()
    {
        UnityEngine.Gizmos.DrawIcon(this.transform.position, "SoulSurvivor_icon.png", false);
    }
    public virtual void Start()
    {
        this.SpawnSomething();
    }
    public virtual void SpawnSomething()
    {
        var children = this.GetComponentsInChildren(typeof(UnityEngine.Transform));
        {
            int i = 0, count = children.Length;
            while(i < count)
            {
                var child = (UnityEngine.Transform)children[i];
                // Random.value lies in 0 to 1, so with Chance 10 about one point in ten spawns.
                // GetComponentsInChildren also returns this object's own Transform, which is why
                // it is excluded.
                if(!(UnityEngine.Random.value > (this.Chance/100f)) && child != this.transform)
                {
                    UnityEngine.Transform spawned = null;
                    if(this.Percentages.Length == this.SpawnItems.Length)
                    {
                        var roll = UnityEngine.Random.value;
                        {
                            int j = 0, n = this.Percentages.Length;
                            while(j < n)
                            {
                                var percentage = this.Percentages[j];
                                // Thresholds are checked in order and act as cumulative bounds;
                                // with {0.3, 0.8, 1}, a roll of 0.5 skips 0.3 and spawns item 1.
                                if(!(roll > percentage))
                                {
                                    spawned = ((UnityEngine.Transform)(UnityEngine.Object.Instantiate(this.SpawnItems[j], child.position, UnityEngine.Quaternion.Euler(0f, UnityEngine.Random.Range(-360f, 360f), 0f))));
                                    break;
                                }
                                ++j;
                            }
                        }
                        // No threshold reached the roll, for example when all are below 1, so a
                        // uniformly chosen item is used instead.
                        if(!spawned)
                        {
                            spawned = ((UnityEngine.Transform)(UnityEngine.Object.Instantiate(this.SpawnItems[UnityEngine.Random.Range(0, this.SpawnItems.Length)], child.position, UnityEngine.Quaternion.Euler(0f, UnityEngine.Random.Range(-360f, 360f), 0f))));
                        }
                    }
                    else
                    {
                        spawned = ((UnityEngine.Transform)(UnityEngine.Object.Instantiate(this.SpawnItems[UnityEngine.Random.Range(0, this.SpawnItems.Length)], child.position, UnityEngine.Quaternion.Euler(0f, UnityEngine.Random.Range(-360f, 360f), 0f))));
                    }
                }
                ++i;
            }
        }
        // The spawned objects are created without a parent, so they outlive this object and its
        // spawn points.
        UnityEngine.Object.Destroy(this.gameObject);
    }
    public virtual void Main()
    {
    }
}
