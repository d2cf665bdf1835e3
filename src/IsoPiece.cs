using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object to group objects together for isometric sorting
/// </summary>
public class IsoPiece : MonoBehaviour
{
    /// <summary>
    /// If set, will not use the transform position to calculate isometric sort.
    /// </summary>
    public bool ManualDepth;

    /// <summary>
    /// The depth to sort this object at
    /// </summary>
    public float Depth;

    /// <summary>
    /// The image for this game piece. Is used to calculate a depth for what to render in front of.
    /// </summary>
    public GameObject LinkedImage;

    /// <summary>
    /// The objects that are behind this piece
    /// </summary>
    internal List<IsoSprite> Behind = new List<IsoSprite>();

    /// <summary>
    /// Calculated on sort. Typically can be used to deduce the game objects "depth"
    /// </summary>
    internal Vector3 CameraSpace;

    // Start is called before the first frame update
    void Start()
    {
        // Throws if the scene has no IsoHandler.
        IsoHandler handler = GameObject.FindObjectOfType<IsoHandler>();
        handler.AddIsoPiece(this);
    }

    void OnDestroy()
    {
        // The handler can already be destroyed during scene teardown, hence the null check.
        IsoHandler handler = GameObject.FindObjectOfType<IsoHandler>();
        if (handler != null)
            handler.RemoveIsoPiece(this);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
