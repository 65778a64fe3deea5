/*
 * Sets this renderer's material render queue to 2800 at start, between Unity's geometry and
 * transparent queues.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MatQueue : MonoBehaviour
{
    public virtual void Start()
    {
        this.renderer.material.renderQueue = 2800;
    }
    
    public virtual void Main()
    {
    }
    
}
