/*
 * Runs the same wander, idle, flee and ragdoll logic as EupBrain, with the obstacle rays fixed at
 * 0.65 units sideways and 1.6 units up, and avoidDist not exposed. FixedUpdate moves the creature
 * and switches between walking and standing. Update sets the avoidance flag and side that
 * FixedUpdate turns by. ArrowAdd, optionally ArrowVel, and then BeenHit must arrive in that order
 * for each hit, and Die spawns Rag in the creature's place.
 */
using System;
using UnityEngine;

[Serializable]
public class GoobaBrain : MonoBehaviour
{
    public float WalkSpeed;
    public float RunSpeed;
    
    /// <summary>
    /// Speed the current blend starts from. It is refreshed from currentSpeed whenever the mode
    /// changes, so the speed never jumps.
    /// </summary>
    private float lastSpeed;
    
    public float RotSpeed;
    
    public float HitPoints;
    
    public float noticeDistance;
    
    public float[] noticeDistanceRandom;
    
    public bool useRandomNoticeDist;
    
    public Transform Rag;
    
    private float currentSpeed;
    
    /// <summary>
    /// Blend position for the speed Lerp. Mathf.Lerp clamps it to 1, so the target speed holds once
    /// it is reached.
    /// </summary>
    private float currentSpeedTme;
    
    private Transform Player;
    
    private CharacterController CC;
    
    /// <summary>
    /// Yaw target for the wander turn. When avoidance stops it is set back to the current facing.
    /// </summary>
    private Vector3 rotAngle;
    
    /// <summary>
    /// Walking wins over Standing when both are set, because FixedUpdate tests it first.
    /// </summary>
    private bool Walking;
    
    private bool Standing;
    
    private bool Running;
    
    private bool Avoiding;
    
    private bool avoidRight;
    
    /// <summary>
    /// Forward ray length for starting avoidance; clearing avoidance needs 2 units more.
    /// </summary>
    private float avoidDist;
    
    private float standingTme;
    
    private float walkingTme;
    
    private float rotatingTme;
    
    /// <summary>
    /// Two-entry [min, max] ranges in seconds; an array shorter than two fails on first use.
    /// </summary>
    public float[] standingMinMax;
    
    public float[] walkingMinMax;
    
    public float[] runningMinMax;
    
    public float[] rotatingMinMax;
    
    /// <summary>
    /// Transform pairs, newest last. Element 1 is the part that was struck; element 0 is moved to
    /// the ragdoll or unparented on death.
    /// </summary>
    private UnityScript.Lang.Array hitArrows;
    
    public string[] multiHit;
    
    /// <summary>
    /// Damage factors indexed by a part's position in multiHit. Positions beyond this array fall
    /// back to DefaultMultiHitPerc.
    /// </summary>
    public float[] multiHitPerc;
    
    public float DefaultMultiHitPerc;
    
    public string headShot;
    
    private int layerMask;
    
    private bool paused;
    
    public string walkAnim;
    
    public string standAnim;
    
    public string runAnim;
    
    public string[] Anims;
    
    private string currentClip;
    
    private bool Dead;
    
    private Vector3 endVelocity;
    
    public GoobaBrain()
    {
        this.WalkSpeed = 1f;
        this.RunSpeed = 3f;
        this.RotSpeed = 1f;
        this.HitPoints = 1f;
        this.noticeDistance = 3f;
        this.noticeDistanceRandom = new float[]{3f, 6f};
        this.useRandomNoticeDist = true;
        this.avoidRight = true;
        this.avoidDist = 6f;
        this.hitArrows = new UnityScript.Lang.Array();
        this.DefaultMultiHitPerc = 0.5f;
        // Mask covering layers 0, 11, 12 and 13 for all avoidance raycasts.
        this.layerMask = 1 | 1 << 11 | 1 << 12 | 1 << 13;
        this.walkAnim = "Walking";
        this.standAnim = "Standing";
        this.runAnim = "Running";
        this.currentClip = "Default";
        this.endVelocity = Vector3.zero;
    }
    
    public virtual void Start()
    {
        // The Player object must exist by this name when Start runs.
        this.Player = GameObject.Find("Player").transform;
        this.CC = ((CharacterController)(this.GetComponent(typeof(CharacterController))));
        // Everything plays Once unless listed below, so idle clips stop and IsPlaying becomes
        // false when they finish.
        this.animation.wrapMode = WrapMode.Once;
        this.animation[this.walkAnim].wrapMode = WrapMode.Loop;
        this.animation[this.standAnim].wrapMode = WrapMode.Loop;
        this.animation[this.runAnim].wrapMode = WrapMode.Loop;
        this.rotAngle = this.transform.rotation.eulerAngles;
        this.Walking = true;
        this.animation.Play(this.walkAnim);
        this.standingTme = UnityEngine.Random.Range(this.standingMinMax[0], this.standingMinMax[1]);
        this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
        this.rotatingTme = UnityEngine.Random.Range(this.rotatingMinMax[0], this.rotatingMinMax[1]);
        if(this.useRandomNoticeDist)
        {
            // Random.Range on floats includes both ends, so the notice radius falls within the two
            // configured values.
            this.noticeDistance = UnityEngine.Random.Range(this.noticeDistanceRandom[0], this.noticeDistanceRandom[1]);
        }
    }
    
    public virtual void ArrowAdd(Transform[] newArrow)
    {
        // BeenHit reads the newest entry, so this must come first for each hit.
        this.hitArrows.Add(newArrow);
    }
    
    public virtual void ArrowVel(Vector3 newVel)
    {
        this.endVelocity = newVel;
    }
    
    public virtual void BeenHit(float damage)
    {
        Transform[] lastHit = ((Transform[])(this.hitArrows[(this.hitArrows.length - 1)]));
        bool found = false;
        // For multiHit {A, B, C} and a hit on C, times reaches 2, and damage is multiplied by
        // multiHitPerc[2] or, if there is no such entry, by 0.5 by default.
        int times = 0;
        string[] hitNames = this.multiHit;
        for(int i = 0; i < hitNames.Length; ++i)
        {
            string currHit = hitNames[i];
            if(currHit == (lastHit[1]).name)
            {
                found = true;
            }
            if(!(found))
            {
                ++times;
            }
        }
        if(found)
        {
            if((this.multiHitPerc).Length > times)
            {
                damage *= this.multiHitPerc[times];
            }
            else
            {
                damage *= this.DefaultMultiHitPerc;
            }
        }
        this.HitPoints -= damage;
        // A hit on the part named headShot zeroes HitPoints regardless of damage.
        if((lastHit[1]).name == this.headShot)
        {
            this.HitPoints = 0f;
        }
        // Die runs once: the Dead flag blocks a second call, and a surviving hit sends the
        // creature running instead.
        if(!(this.HitPoints > 0 || this.Dead))
        {
            this.Die();
        }
        else
        {
            this.Running = true;
            // The run length comes from runningMinMax and counts down in walkingTme.
            this.walkingTme = UnityEngine.Random.Range(this.runningMinMax[0], this.runningMinMax[1]);
            this.lastSpeed = this.currentSpeed;
            this.currentSpeedTme = 0f;
            this.animation.CrossFade(this.runAnim, 0.7f);
        }
    }
    
    public virtual void Die()
    {
        // Arrows are unparented before Destroy so they are not removed with this object.
        foreach (Transform[] TheArrow in this.hitArrows)
        {
            if(TheArrow[0])
            {
                TheArrow[0].parent = null;
            }
        }
        Transform RagClone = ((Transform)(UnityEngine.Object.Instantiate(this.Rag, this.transform.position, this.transform.rotation)));
        Component[] gibs = RagClone.GetComponentsInChildren(typeof(Transform));
        // Rag's transforms are matched to this object's by index, so both hierarchies need the
        // same order, and Rag may not have more transforms than this object.
        Component[] ownGibs = this.transform.GetComponentsInChildren(typeof(Transform));
        for(int i = 0; i < gibs.Length; i++)
        {
            gibs[i].transform.position = ownGibs[i].transform.position;
            gibs[i].transform.localRotation = ownGibs[i].transform.localRotation;
            foreach (Transform[] TheArrow in this.hitArrows)
            {
                // Arrows are matched to ragdoll parts by name. Only the newest arrow applies
                // endVelocity, and only when the matched part has a rigidbody.
                if((TheArrow[1]).name == (gibs[i].transform).name && TheArrow[0])
                {
                    TheArrow[0].parent = gibs[i].transform;
                    if(gibs[i].rigidbody && TheArrow == this.hitArrows[(this.hitArrows.length - 1)])
                    {
                        gibs[i].rigidbody.AddForceAtPosition(this.endVelocity, TheArrow[0].position, ForceMode.Impulse);
                    }
                }
            }
        }
        this.Dead = true;
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
    private void walking()
    {
        Vector3 forward = this.transform.TransformDirection(Vector3.forward);
        // SimpleMove expects units per second and adds gravity, so no deltaTime scaling is
        // applied.
        this.CC.SimpleMove(forward * this.currentSpeed);
    }
    
    private void rotating()
    {
        // Moving a deltaTime*RotSpeed fraction toward the target each step slows the turn as it
        // nears the target.
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(this.rotAngle), (Time.deltaTime * this.RotSpeed));
    }
    
    private void avoiding()
    {
        // Turn rate in degrees per second: 35 normally, 70 while running. Positive yaw means a
        // right turn.
        float speeder = 35f;
        if(this.Running)
        {
            speeder = 70f;
        }
        if(this.avoidRight)
        {
            this.transform.rotation = Quaternion.Euler((this.transform.rotation.eulerAngles + new Vector3(0f, (Time.deltaTime * speeder), 0f)));
        }
        else
        {
            this.transform.rotation = Quaternion.Euler((this.transform.rotation.eulerAngles - new Vector3(0f, (Time.deltaTime * speeder), 0f)));
        }
    }
    
    public virtual void FixedUpdate()
    {
        if(this.Walking && !this.paused)
        {
            if(this.Avoiding)
            {
                this.avoiding();
            }
            else
            {
                this.rotating();
                this.rotatingTme -= Time.deltaTime;
                if(!(this.rotatingTme > 0))
                {
                    this.rotatingTme = UnityEngine.Random.Range(this.rotatingMinMax[0], this.rotatingMinMax[1]);
                    // Picks a fresh heading up to 180 degrees either way from the current yaw.
                    this.rotAngle = this.transform.rotation.eulerAngles + new Vector3(0f, UnityEngine.Random.Range(-180f, 180f), 0f);
                }
            }
            float noticeDist = this.noticeDistance;
            if(!(this.Running))
            {
                // t rises by deltaTime when walking and by twice that when running, so WalkSpeed
                // is reached in 1 s and RunSpeed in 0.5 s.
                this.currentSpeed = Mathf.Lerp(this.lastSpeed, this.WalkSpeed, this.currentSpeedTme);
                this.currentSpeedTme += Time.deltaTime;
            }
            else
            {
                this.currentSpeed = Mathf.Lerp(this.lastSpeed, this.RunSpeed, this.currentSpeedTme);
                this.currentSpeedTme += (Time.deltaTime * 2);
                // A fleeing creature keeps running until the player is beyond four times
                // noticeDistance.
                noticeDist = this.noticeDistance * 4;
            }
            this.walking();
            this.walkingTme -= Time.deltaTime;
            // Both the timer must be spent and the player must be far enough away. Running falls
            // back to walking; walking falls back to standing with a new stand time.
            if(!(this.walkingTme > 0) && !(Vector3.Distance(this.Player.position, this.transform.position) < noticeDist))
            {
                if(this.Running)
                {
                    this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
                    this.animation.CrossFade(this.walkAnim, 0.7f);
                }
                else
                {
                    this.Walking = false;
                    this.Standing = true;
                    this.animation.CrossFade(this.standAnim, 0.7f);
                    this.standingTme = UnityEngine.Random.Range(this.standingMinMax[0], this.standingMinMax[1]);
                }
                this.Running = false;
                this.lastSpeed = this.currentSpeed;
                this.currentSpeedTme = 0f;
            }
            else
            {
                // A player within noticeDistance keeps refilling walkingTme, which delays
                // standing.
                if(!(Vector3.Distance(this.Player.position, this.transform.position) > this.noticeDistance))
                {
                    this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
                }
            }
        }
        else
        {
            if(this.Standing && !this.paused)
            {
                // Brakes from lastSpeed to zero over 1 second, moving only while some speed
                // remains.
                if(!(this.currentSpeed <= 0))
                {
                    this.currentSpeed = Mathf.Lerp(this.lastSpeed, 0f, this.currentSpeedTme);
                    this.currentSpeedTme += Time.deltaTime;
                    this.walking();
                }
                // A close player, or Running set by BeenHit, puts the creature back into the
                // walking branch. In the running case Standing is left set and the run animation
                // plays.
                if(Vector3.Distance(this.Player.position, this.transform.position) <= this.noticeDistance || this.Running)
                {
                    this.Walking = true;
                    this.lastSpeed = 0f;
                    if(!(this.Running))
                    {
                        this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
                        this.currentSpeedTme = 0f;
                        this.Standing = false;
                        this.standingTme = 0f;
                        this.animation.CrossFade(this.walkAnim, 1.5f);
                    }
                    else
                    {
                        this.animation.CrossFade(this.runAnim, 0.7f);
                    }
                }
                this.standingTme -= Time.deltaTime;
                // Requires the stand time to be up and the idle clip finished, so idle clips are
                // never cut off.
                if(!(this.standingTme > 0) && !(this.animation.IsPlaying(this.currentClip)) && this.Walking != true)
                {
                    this.standingTme = 0f;
                    this.animation.Play(this.standAnim);
                    this.animation.CrossFade(this.walkAnim, 1f);
                    this.Walking = true;
                    this.lastSpeed = 0f;
                    this.Standing = false;
                    this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
                    this.currentSpeedTme = 0f;
                }
                if(!(this.Walking) && !(this.animation.IsPlaying(this.currentClip)) && !(this.currentSpeed > 0))
                {
                    // Chooses any index from 0 to Length-1; an empty Anims array cannot be
                    // indexed.
                    this.currentClip = this.Anims[UnityEngine.Random.Range(0, (this.Anims).Length)];
                    this.animation.Play(this.currentClip);
                }
            }
        }
    }
    
    public virtual void Update()
    {
        if(!(this.Avoiding) && this.Walking == true)
        {
            // Three parallel rays at 1.6 units high, centred and 0.65 units to each side, look
            // avoidDist ahead.
            if(Physics.Raycast(this.transform.TransformPoint(new Vector3(0.65f, 1.6f, 0f)), this.transform.TransformDirection(Vector3.forward), this.avoidDist, this.layerMask) || Physics.Raycast(this.transform.TransformPoint(new Vector3(-0.65f, 1.6f, 0f)), this.transform.TransformDirection(Vector3.forward), this.avoidDist, this.layerMask) || Physics.Raycast(this.transform.TransformPoint(new Vector3(0f, 1.6f, 0f)), this.transform.TransformDirection(Vector3.forward), this.avoidDist, this.layerMask))
            {
                // The turn goes away from whichever side is blocked within 4 units, checking the
                // right side first; with both sides open a coin flip decides.
                if(Physics.Raycast(this.transform.TransformPoint(new Vector3(0f, 1.6f, 0f)), this.transform.TransformDirection(Vector3.right), 4f, this.layerMask))
                {
                    this.avoidRight = false;
                }
                else
                {
                    if(Physics.Raycast(this.transform.TransformPoint(new Vector3(0f, 1.6f, 0f)), this.transform.TransformDirection(-Vector3.right), 4f, this.layerMask))
                    {
                        this.avoidRight = true;
                    }
                    else
                    {
                        if(!(UnityEngine.Random.value <= 0.5f))
                        {
                            this.avoidRight = true;
                        }
                        else
                        {
                            this.avoidRight = false;
                        }
                    }
                }
                this.Avoiding = true;
            }
        }
        else
        {
            // All three rays must be clear over avoidDist + 2, which is 8 units by default, before
            // avoidance stops, so the turn does not flicker at the edge.
            if(this.Avoiding && this.Walking && !(Physics.Raycast(this.transform.TransformPoint(new Vector3(0.65f, 1.6f, 0f)), this.transform.TransformDirection(Vector3.forward), (this.avoidDist + 2), this.layerMask)) && !(Physics.Raycast(this.transform.TransformPoint(new Vector3(-0.65f, 1.6f, 0f)), this.transform.TransformDirection(Vector3.forward), (this.avoidDist + 2), this.layerMask)) && !(Physics.Raycast(this.transform.TransformPoint(new Vector3(0f, 1.6f, 0f)), this.transform.TransformDirection(Vector3.forward), (this.avoidDist + 2), this.layerMask)))
            {
                this.Avoiding = false;
                // Without this reset the wander Slerp would turn back toward its old target.
                this.rotAngle = this.transform.rotation.eulerAngles;
            }
        }
    }
    
    public virtual void Main()
    {
    }
    
}
