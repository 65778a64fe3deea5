/*
 * Drives a wandering creature through flags for walking, standing, running and avoiding. Update
 * casts forward rays to start or end an obstacle turn. FixedUpdate picks random headings, moves
 * with a CharacterController, eases speed between phases and runs phase timers. It starts a run
 * when the player comes within noticeDistance or the creature is hit, and each run start spawns a
 * toxin cloud. Arrow messages store stuck arrows and the last arrow velocity, then apply damage.
 * Die swaps in a ragdoll posed like the creature and carries the arrows over to it.
 */
using System;
using UnityEngine;

[Serializable]
public class ReemenBrain : MonoBehaviour
{
    public float WalkSpeed;

    public float RunSpeed;

    private float lastSpeed;

    public float RotSpeed;

    public float HitPoints;

    public float noticeDistance;

    public float[] noticeDistanceRandom;

    public bool useRandomNoticeDist;

    public Transform Rag;

    private float currentSpeed;

    private float currentSpeedTme;

    private CharacterController CC;

    private Vector3 rotAngle;

    private bool Walking;

    private bool Standing;

    private bool Running;

    private bool Avoiding;

    private bool avoidRight;

    public float avoidDist;

    public float raySpread;

    public float rayHeight;

    private float standingTme;

    private float walkingTme;

    private float rotatingTme;

    public float[] standingMinMax;

    public float[] walkingMinMax;

    public float[] runningMinMax;

    public float[] rotatingMinMax;

    private UnityScript.Lang.Array hitArrows;

    public string[] multiHit;

    public float[] multiHitPerc;

    public float DefaultMultiHitPerc;

    public string headShot;

    public Transform toxin;

    private ReemenToxin toxScript;

    private int layerMask;

    private bool paused;

    public string walkAnim;

    public string standAnim;

    public string runAnim;

    public string[] Anims;

    private string currentClip;

    private bool Dead;

    private Vector3 endVelocity;

    private Transform Player;

    public ReemenBrain()
    {
        WalkSpeed = 1;
        RunSpeed = 3;
        RotSpeed = 1;
        HitPoints = 1f;
        noticeDistance = 3f;
        noticeDistanceRandom = new float[]{3f, 6f};
        useRandomNoticeDist = true;
        avoidRight = true;
        avoidDist = 6;
        raySpread = 0.65f;
        rayHeight = 1.6f;
        hitArrows = new UnityScript.Lang.Array();
        DefaultMultiHitPerc = 0.5f;
        // Selects layers 0, 11, 12 and 13 for the obstacle rays.
        layerMask = 1 | 1 << 11 | 1 << 12 | 1 << 13;
        walkAnim = "Walking";
        standAnim = "Standing";
        runAnim = "Running";
        currentClip = "Default";
        endVelocity = Vector3.zero;
    }

    public virtual void Start()
    {
        Player = GameObject.Find("Player").transform;
        CC = GetComponent(typeof(CharacterController)) as CharacterController;
        animation.wrapMode = WrapMode.Once;
        animation[walkAnim].wrapMode = WrapMode.Loop;
        animation[standAnim].wrapMode = WrapMode.Loop;
        animation[runAnim].wrapMode = WrapMode.Loop;
        rotAngle = transform.rotation.eulerAngles;
        Walking = true;
        animation.Play(walkAnim);
        // Each MinMax array and noticeDistanceRandom need at least two entries. Float Random.Range
        // includes both bounds.
        standingTme = UnityEngine.Random.Range(standingMinMax[0], standingMinMax[1]);
        walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
        rotatingTme = UnityEngine.Random.Range(rotatingMinMax[0], rotatingMinMax[1]);
        if (useRandomNoticeDist) noticeDistance = UnityEngine.Random.Range(noticeDistanceRandom[0], noticeDistanceRandom[1]);
    }

    /// <summary>
    /// Each pair is kept until death, so the list grows with every hit.
    /// </summary>
    public virtual void ArrowAdd(Transform[] newArrow)
    {
        hitArrows.Add(newArrow);
    }

    /// <summary>
    /// Only the latest velocity is kept; Die applies it to the ragdoll.
    /// </summary>
    public virtual void ArrowVel(Vector3 newVel)
    {
        endVelocity = newVel;
    }

    public virtual void BeenHit(float damage)
    {
        // A toxin is spawned on every hit, the lethal one too, because this runs before the death
        // check.
        toxScript = ((UnityEngine.Object.Instantiate(toxin, transform.position, Quaternion.identity) as Transform).GetComponent(typeof(ReemenToxin))) as ReemenToxin;
        toxScript.Player = Player;
        // Uses the most recently added arrow pair, so ArrowAdd must arrive before BeenHit; Arrow
        // sends ArrowAdd, ArrowVel, then BeenHit in that order. An empty list here throws.
        // Each pair holds the stuck arrow at index 0 and the body part it hit at index 1.
        Transform[] last = (Transform[]) hitArrows[hitArrows.length - 1];
        bool hit = false;
        int key = 0;
        {
            // key counts the names before the first match and then stops. Example: multiHit
            // {"Arm","Leg"} hit on "Leg" gives key 1, so multiHitPerc[1] scales damage, or
            // DefaultMultiHitPerc 0.5 if that index is missing. If no name matches, damage stays
            // unscaled.
            string[] names = multiHit;
            for (int i = 0; i < names.Length; i++)
            {
                string n = names[i];
                if (last[1].name == n) hit = true;
                if (!hit) key++;
            }
        }
        if (hit)
        {
            if (multiHitPerc.Length > key)
                damage *= multiHitPerc[key];
            else
                damage *= DefaultMultiHitPerc;
        }
        HitPoints -= damage;
        // A head shot kills whatever multiplier applied.
        if (last[1].name == headShot) HitPoints = 0;
        // Dead stops a second Die if several hits land before the Destroy takes effect.
        if (!(HitPoints > 0) && !Dead)
            Die();
        else
        {
            // Walking is not set here. If the creature was standing, the Standing branch of
            // FixedUpdate sees Running and resumes movement as a run.
            Running = true;
            walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
            lastSpeed = currentSpeed;
            currentSpeedTme = 0;
            animation.CrossFade(runAnim, 0.7f);
        }
    }

    public virtual void Die()
    {
        // Arrows are unparented first so destroying this object does not take them along.
        foreach (Transform[] pair in hitArrows)
        {
            if (pair[0])
            {
                pair[0].parent = null;
            }
        }
        Transform clone = UnityEngine.Object.Instantiate(Rag, transform.position, transform.rotation) as Transform;
        Component[] Parts = clone.GetComponentsInChildren(typeof(Transform));
        Component[] ownParts = transform.GetComponentsInChildren(typeof(Transform));
        int n = 0;
        // Poses the ragdoll by pairing transforms by index across both hierarchies. This needs Rag
        // to list bones in the same order and to have no more transforms than this object.
        for (n = 0; n < Parts.Length; n++)
        {
            Parts[n].transform.position = ownParts[n].transform.position;
            Parts[n].transform.localRotation = ownParts[n].transform.localRotation;
            foreach (Transform[] pair in hitArrows)
            {
                // Arrows rejoin the ragdoll bone whose name matches the part they hit. Only the
                // most recent arrow, found by reference comparison with the last pair, pushes that
                // bone with endVelocity.
                if (pair[1].name == Parts[n].transform.name && pair[0])
                {
                    pair[0].parent = Parts[n].transform;
                    if (Parts[n].rigidbody && pair == hitArrows[hitArrows.length - 1])
                    {
                        Parts[n].rigidbody.AddForceAtPosition(endVelocity, pair[0].position, ForceMode.Impulse);
                    }
                }
            }
        }
        Dead = true;
        UnityEngine.Object.Destroy(gameObject);
    }

    private void walking()
    {
        Vector3 fwdVect = transform.TransformDirection(Vector3.forward);
        // SimpleMove takes a speed in units per second and applies gravity itself.
        CC.SimpleMove(fwdVect * currentSpeed);
    }

    private void rotating()
    {
        // A Slerp fraction of deltaTime times RotSpeed eases toward rotAngle, turning quickly at
        // first and slowing near the target.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(rotAngle), Time.deltaTime * RotSpeed);
    }

    private void avoiding()
    {
        // Constant yaw rate in degrees per second, doubled while running; the side comes from
        // avoidRight set in Update.
        float speeder = 35f;
        if (Running) speeder = 70f;
        if (avoidRight)
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0, Time.deltaTime * speeder, 0));
        else
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles - new Vector3(0, Time.deltaTime * speeder, 0));
    }

    public virtual void FixedUpdate()
    {
        if (Walking && !paused)
        {
            if (Avoiding)
                avoiding();
            else
            {
                rotating();
                rotatingTme -= Time.deltaTime;
                if (!(rotatingTme > 0))
                {
                    rotatingTme = UnityEngine.Random.Range(rotatingMinMax[0], rotatingMinMax[1]);
                    // The new target heading is up to 180 degrees either side of the current yaw.
                    rotAngle = transform.rotation.eulerAngles + new Vector3(0, UnityEngine.Random.Range(-180f, 180f), 0);
                }
            }
            float noticeDist;
            if (Running)
            {
                // The fraction rises twice as fast as when walking, so speed reaches RunSpeed in
                // half a second. Example: lastSpeed 1, RunSpeed 3, after 0.25 s the fraction is
                // 0.5 and the speed 2. Lerp clamps the fraction at 1.
                currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
                currentSpeedTme += Time.deltaTime * 2f;
                // A run lasts until the player is beyond four times noticeDistance, e.g. 16 for a
                // distance of 4.
                noticeDist = noticeDistance * 4;
            }
            else if (!(Vector3.Distance(Player.position, transform.position) > noticeDistance))
            {
                Running = true;
                walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
                lastSpeed = currentSpeed;
                animation.CrossFade(runAnim, 0.7f);
                currentSpeedTme = 0;
                currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
                noticeDist = noticeDistance * 4;
                toxScript = ((UnityEngine.Object.Instantiate(toxin, transform.position, Quaternion.identity) as Transform).GetComponent(typeof(ReemenToxin))) as ReemenToxin;
                toxScript.Player = Player;
            }
            else
            {
                noticeDist = noticeDistance;
                currentSpeed = Mathf.Lerp(lastSpeed, WalkSpeed, currentSpeedTme);
                currentSpeedTme += Time.deltaTime;
            }
            walking();
            // If the phase doesn't end, a player within noticeDistance refills the timer from
            // walkingMinMax, so the phase keeps going, a run included.
            walkingTme -= Time.deltaTime;
            // Ends the current phase only once its timer is up and the player is beyond
            // noticeDist; a run drops to a walk, a walk drops to standing.
            if (!(walkingTme > 0) && !(Vector3.Distance(Player.position, transform.position) < noticeDist))
            {
                if (Running)
                {
                    walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
                    animation.CrossFade(walkAnim, 0.7f);
                }
                else
                {
                    Walking = false;
                    Standing = true;
                    animation.CrossFade(standAnim, 0.7f);
                    standingTme = UnityEngine.Random.Range(standingMinMax[0], standingMinMax[1]);
                }
                Running = false;
                // The current speed is saved so the next ease starts from it, e.g. the slowdown in
                // the Standing branch.
                lastSpeed = currentSpeed;
                currentSpeedTme = 0;
            }
            else if (!(Vector3.Distance(Player.position, transform.position) > noticeDistance))
                walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
        }
        else if (Standing && !paused)
        {
            // Slows from lastSpeed to zero over one second while still moving forward.
            if (!(currentSpeed <= 0))
            {
                currentSpeed = Mathf.Lerp(lastSpeed, 0, currentSpeedTme);
                currentSpeedTme += Time.deltaTime;
                walking();
            }
            // Running is true here when BeenHit struck a standing creature.
            if (Vector3.Distance(Player.position, transform.position) <= noticeDistance || Running)
            {
                Walking = true;
                lastSpeed = 0;
                Running = true;
                walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
                currentSpeedTme = 0;
                animation.CrossFade(runAnim, 0.7f);
                toxScript = ((UnityEngine.Object.Instantiate(toxin, transform.position, Quaternion.identity) as Transform).GetComponent(typeof(ReemenToxin))) as ReemenToxin;
                toxScript.Player = Player;
            }
            standingTme -= Time.deltaTime;
            // Leaving the stand also waits for the current idle clip to finish.
            if (!(standingTme > 0) && !animation.IsPlaying(currentClip) && !Walking)
            {
                standingTme = 0;
                // Playing the stand clip first gives the one-second crossfade into walking a known
                // starting pose.
                animation.Play(standAnim);
                animation.CrossFade(walkAnim, 1f);
                Walking = true;
                lastSpeed = 0;
                Standing = false;
                walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
                currentSpeedTme = 0;
            }
            if (!Walking && !animation.IsPlaying(currentClip) && !(currentSpeed > 0))
            {
                // Integer Random.Range excludes the upper bound, so any index is valid, but Anims
                // must not be empty.
                currentClip = Anims[UnityEngine.Random.Range(0, Anims.Length)];
                animation.Play(currentClip);
            }
        }
    }

    public virtual void Update()
    {
        if (!Avoiding && Walking)
        {
            // Three parallel rays (right, left, centre) at rayHeight look avoidDist ahead.
            if (Physics.Raycast(transform.TransformPoint(new Vector3(raySpread, rayHeight, 0)), transform.TransformDirection(Vector3.forward), avoidDist, layerMask) || Physics.Raycast(transform.TransformPoint(new Vector3(-raySpread, rayHeight, 0)), transform.TransformDirection(Vector3.forward), avoidDist, layerMask) || Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.forward), avoidDist, layerMask))
            {
                // Side probes of 4 units choose the turn: a wall on the right turns left, a wall
                // on the left turns right, otherwise a coin flip.
                if (Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.right), 4f, layerMask))
                    avoidRight = false;
                else if (Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(-Vector3.right), 4f, layerMask))
                    avoidRight = true;
                else if (!(UnityEngine.Random.value <= 0.5f))
                    avoidRight = true;
                else
                    avoidRight = false;
                Avoiding = true;
            }
        }
        else if (Avoiding && Walking && !Physics.Raycast(transform.TransformPoint(new Vector3(raySpread, rayHeight, 0)), transform.TransformDirection(Vector3.forward), avoidDist + 2, layerMask) && !Physics.Raycast(transform.TransformPoint(new Vector3(-raySpread, rayHeight, 0)), transform.TransformDirection(Vector3.forward), avoidDist + 2, layerMask) && !Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.forward), avoidDist + 2, layerMask))
        {
            // The clear check reaches avoidDist + 2, farther than the start check, so avoidance
            // doesn't flick on and off at the edge.
            Avoiding = false;
            // Resetting the target to the current heading stops rotating() from swinging back
            // toward the old target.
            rotAngle = transform.rotation.eulerAngles;
        }
    }

    public virtual void Main()
    {
    }
}
