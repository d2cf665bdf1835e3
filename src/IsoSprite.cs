using UnityEngine;

/// <summary>
/// Use this to mark a sprite as an isometric sprite.
/// </summary>
[SelectionBase]
public class IsoSprite : MonoBehaviour
{
    /// <summary>
    /// The visual child that is repositioned for depth, separate from this transform.
    /// </summary>
    public GameObject Mesh;

    /// <summary>
    /// Camera world space depth. Do not modify.
    /// </summary>
    internal Vector3 CameraSpace;

    public bool IsoPerspective;

    // Start is called before the first frame update
    void Start()
    {
        IsoHandler handler = GameObject.FindObjectOfType<IsoHandler>();
        // Throws if the scene has no IsoHandler.
        handler.AddIsoSprite(this);

        if(IsoPerspective)
        {
            GameObject target = GameObject.Find("IsoWorld");
            // Requires a scene object named "IsoWorld". Reparenting keeps the mesh aligned to that
            // object's rotation.
            Mesh.transform.parent = target.transform;
            Mesh.transform.localRotation = Quaternion.identity;
        }
    }

    void OnDestroy()
    {
        IsoHandler handler = GameObject.FindObjectOfType<IsoHandler>();
        if (handler != null)
            handler.RemoveIsoSprite(this);
        // A mesh moved under IsoWorld is no longer a child, so it is destroyed with this sprite here.
        if (IsoPerspective)
            Destroy(Mesh);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
