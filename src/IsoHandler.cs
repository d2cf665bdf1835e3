/*
 * Orders isometric sprites and pieces in depth each frame so that nearer objects draw over farther
 * ones. IsoSprite and IsoPiece components register through the Add and Remove methods. LateUpdate
 * projects every registered object to screen space, sorts both lists back to front, and raycasts
 * from each sprite toward the camera to find whether a piece hides it. It then walks the pieces
 * back to front, placing each piece's hidden sprites and then its image at successively nearer
 * depths, and places the remaining sprites nearest of all.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles calculation orders for isometric sprites.
/// </summary>
public class IsoHandler : MonoBehaviour
{
    /// <summary>
    /// The set rejects duplicates so each sprite enters spriteList once; the list exists for
    /// in-place sorting.
    /// </summary>
    HashSet<IsoSprite> sprites = new HashSet<IsoSprite>();
    List<IsoSprite> spriteList = new List<IsoSprite>();
    List<IsoPiece> pieceList = new List<IsoPiece>();
    List<IsoSprite> frontSort = new List<IsoSprite>();
    Camera mainCamera;
    float nextDepth;

    Vector3 camForward;
    Vector3 camRight;
    Vector3 camUp;
    Vector3 camPos;
    public void AddIsoSprite(IsoSprite sprite)
    {
        if(sprites.Add(sprite))
            spriteList.Add(sprite);
    }

    public void RemoveIsoSprite(IsoSprite sprite)
    {
        if(sprites.Remove(sprite))
            spriteList.Remove(sprite);
    }

    public void AddIsoPiece(IsoPiece piece)
    {
        if (!pieceList.Contains(piece))
            pieceList.Add(piece);
    }

    public void RemoveIsoPiece(IsoPiece piece)
    {
        pieceList.Remove(piece);
    }

    void Start()
    {
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        mainCamera.transparencySortMode = TransparencySortMode.Orthographic;
    }

    /// <summary>
    /// Orders by descending screen z, so the farthest sprite comes first; PieceSort orders pieces
    /// the same way.
    /// </summary>
    int SpriteSort(IsoSprite a, IsoSprite b)
    {
        float diff = b.CameraSpace.z - a.CameraSpace.z;
        if (diff > 0)
            return 1;
        else if (diff < 0)
            return -1;
        return 0;
    }

    int PieceSort(IsoPiece a, IsoPiece b)
    {
        float diff = b.CameraSpace.z - a.CameraSpace.z;
        if (diff > 0)
            return 1;
        else if (diff < 0)
            return -1;
        return 0;
    }

    void LateUpdate()
    {
        camForward = mainCamera.transform.forward;
        camRight = mainCamera.transform.right;
        camUp = mainCamera.transform.up;
        camPos = mainCamera.transform.position;

        // Clear list that sorts objects into whether they are rendered in front or behind game pieces
        frontSort.Clear();

        // Get pieces that we have
        for(int i = 0; i < pieceList.Count; i++)
        {
            pieceList[i].Behind.Clear();
            // The z of a screen point is the distance in world units in front of the camera, which
            // the sorts and the raycast below rely on.
            pieceList[i].CameraSpace = mainCamera.WorldToScreenPoint(pieceList[i].LinkedImage.transform.position);
            // A piece with ManualDepth sorts at its Depth, not at the depth of its position.
            if (pieceList[i].ManualDepth)
                pieceList[i].CameraSpace.z = pieceList[i].Depth;
        }

        // Get sprites in camera space
        for (int i = 0; i < spriteList.Count; i++)
            spriteList[i].CameraSpace = mainCamera.WorldToScreenPoint(spriteList[i].gameObject.transform.position);

        // First we are going to sort objects from back to front
        spriteList.Sort(SpriteSort);

        // Raycast all backwards to get pieces
        int mask = LayerMask.GetMask("iso_piece");
        RaycastHit hit = new RaycastHit();
        for (int i = 0; i < spriteList.Count; i++)
        {
            IsoSprite currentSprite = spriteList[i];
            // The ray runs from the sprite toward the camera and stops at the sprite's camera
            // depth, so only iso_piece colliders between the sprite and the camera count.
            if (Physics.Raycast(new Ray(currentSprite.transform.position, camForward * -1.0f), out hit, currentSprite.CameraSpace.z, mask))
            {
                IsoPiece piece = hit.collider.GetComponentInParent<IsoPiece>();
                piece.Behind.Add(currentSprite);
            }
            else
            {
                frontSort.Add(currentSprite);
            }
        }

        // Sort pieces
        pieceList.Sort(PieceSort);

        // Depths count down from 50 by 0.001 per placed object, so three objects land at 50,
        // 49.999 and 49.998, the first being farthest.
        nextDepth = 50f;

        // Set depths
        for (int i = 0; i < pieceList.Count; i++)
        {
            IsoPiece piece = pieceList[i];
            for(int j = 0; j < piece.Behind.Count; j++)
            {
                // Sprites hidden by a piece are placed just behind that piece's image, in the
                // back-to-front order spriteList already has.
                SortObject(piece.Behind[j].CameraSpace, piece.Behind[j].gameObject, piece.Behind[j].Mesh);
            }
            SortObject(piece.CameraSpace, piece.LinkedImage, piece.LinkedImage);
        }

        // Sort sprites that are not behind pieces
        for (int i = 0; i < frontSort.Count; i++)
        {
            SortObject(frontSort[i].CameraSpace, frontSort[i].gameObject, frontSort[i].Mesh);
        }
    }

    void SortObject(Vector3 camPoint, GameObject getPos, GameObject setPos)
    {
        camPoint.z = nextDepth;
        // Only the depth changes: screen x and y are kept, so the object stays at the same spot on
        // screen while moving along the view direction.
        setPos.transform.position = mainCamera.ScreenToWorldPoint(camPoint);
        nextDepth -= 0.001f;
    }
}
