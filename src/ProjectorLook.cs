/*
 * Each frame puts this object at offset in its parent's local space, lowered by High world units,
 * and points it straight down.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ProjectorLook : MonoBehaviour
{
    public Vector3 offset;
    
    public float High;
    
    public ProjectorLook()
    {
        this.offset = Vector3.zero;
        this.High = 5f;
    }
    
    public virtual void Update()
    {
        Vector3 pos;
        this.transform.position = this.transform.parent.TransformPoint(this.offset);
        pos = this.transform.position;
        // High is subtracted in world Y after the parent-space offset, so the parent's rotation
        // never tilts the drop.
        pos.y -= this.High;
        this.transform.position = pos;
        this.transform.LookAt(this.transform.position - Vector3.up, Vector3.up);
    }
    
    public virtual void Main()
    {
    }
    
}
