using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles playing animations
/// </summary>
[SelectionBase]
public class AnimationHandler : MonoBehaviour
{
    /// <summary>
    /// Scale to multiple pixel locations by since SpriteShader can't figure out unity pixel scale.
    /// </summary>
    public float PixelScale = 0.1f;
    /// <summary>
    /// Each entry is one sprite sheet laid out as 4 direction columns by Frames rows. Animations
    /// must hold at least one entry because Start plays the first one.
    /// </summary>
    public AnimationInfo[] Animations;
    public GameObject Target;
    private Material mat;
    private Mesh mesh;
    private AnimationInfo animationInfo;
    private Vector3 spriteSize = new Vector3();
    /// <summary>
    /// Working buffers reused for every mesh rebuild. UpdateMesh overwrites all four entries, so
    /// the starting values only seed the mesh.
    /// </summary>
    private List<Vector3> verts = new List<Vector3>()
    { new Vector3(1, 1, 0), 
    new Vector3(1, -1, 0),
    new Vector3(-1, -1, 0),
    new Vector3(-1, 1, 0)
    };
    private List<Vector2> uvs = new List<Vector2>()
    { new Vector2(1, 1),
    new Vector2(1, 0),
    new Vector2(0, 0),
    new Vector2(0, 1)
    };

    public enum Direction
    {
        /// <summary>
        /// The numeric value is the sheet column index used for the U coordinate, so reordering
        /// these members changes which column is drawn.
        /// </summary>
        DownRight = 0, UpRight = 1, UpLeft = 2, DownLeft = 3
    }
    public Direction Dir;
    public int Frame;
    
    void Start()
    {
        // Grab objects
        MeshFilter filter = Target.GetComponentInChildren<MeshFilter>();
        MeshRenderer renderer = Target.GetComponentInChildren<MeshRenderer>();
        mat = renderer.material;
        animationInfo = Animations[0];
        UpdateMat();

        // Create mesh
        mesh = new Mesh();

        // Add vert data
        mesh.SetVertices(verts);
        mesh.SetUVs(0, uvs);
        // Two triangles, 0-1-2 and 0-2-3, cover the quad. The vertex order matters because it
        // decides which side faces the camera.
        mesh.SetTriangles(new int[] { 0, 1, 2, 0, 2, 3 }, 0);
        UpdateMesh();

        // Assign to mesh
        filter.sharedMesh = mesh;
    }

    void UpdateMat()
    {
        // The width is split into the four direction columns. The height uses integer division, so
        // a 100 px sheet with 3 frames gives 33 px rows and leaves a remainder.
        spriteSize = new Vector3(animationInfo.Sheet.width * 0.25f, animationInfo.Sheet.height / animationInfo.Frames, 1);
        mat.SetTexture("_MainTex", animationInfo.Sheet);
    }

    void UpdateMesh()
    {
        // Offset from animationInfo
        Vector3 offset = new Vector3(animationInfo.Offset.x, spriteSize.y - animationInfo.Offset.y, 0);

        // Generate verts
        verts[0] = Vector3.Scale(new Vector3(1, 1, 0), spriteSize) - offset;
        verts[1] = Vector3.Scale(new Vector3(1, 0, 0), spriteSize) - offset;
        verts[2] = Vector3.Scale(new Vector3(0, 0, 0), spriteSize) - offset;
        verts[3] = Vector3.Scale(new Vector3(0, 1, 0), spriteSize) - offset;
        for (var i = 0; i < 4; i++)
        {
            // Converts sheet pixels to world units. For example, a 64 px frame at 0.1 becomes 6.4
            // units.
            verts[i] = Vector3.Scale(verts[i], new Vector3(PixelScale, PixelScale, PixelScale));
        }

        mesh.SetVertices(verts);

        // Generate UVs
        float x0 = ((int)Dir) * (spriteSize.x / animationInfo.Sheet.width);
        float x1 = x0 + (spriteSize.x / animationInfo.Sheet.width);
        // Frame counts upward from V 0, the bottom of the texture. Frames beyond the sheet's frame
        // count are not clamped.
        float y0 = Frame * (spriteSize.y / animationInfo.Sheet.height);
        float y1 = y0 + (spriteSize.y / animationInfo.Sheet.height);

        uvs[0] = new Vector2(x1, y1);
        uvs[1] = new Vector2(x1, y0);
        uvs[2] = new Vector2(x0, y0);
        uvs[3] = new Vector2(x0, y1);

        mesh.SetUVs(0, uvs);

        // Calculate inference things (might not be necessary). Calculate bounds do be letting it render properly.
        mesh.RecalculateNormals();
        // The bounds must follow the moved vertices, or the quad can be culled while it is still
        // on screen.
        mesh.RecalculateBounds();
    }

    public void SetState(string animationName, Direction dir, int frame)
    {
        bool update = false;

        // New animation?
        if (animationName != animationInfo.Name)
        {
            update = true;
            // This throws if no animation has the given name.
            animationInfo = Animations.First(a => a.Name == animationName);
            // The sprite size must be refreshed before UpdateMesh, because the new sheet can have
            // a different frame size.
            UpdateMat();
        }

        // New direction?
        if (Dir != dir)
        {
            update = true;
            Dir = dir;
        }

        // New Offset?
        if (Frame != frame)
        {
            update = true;
            Frame = frame;
        }

        // Update if necessary
        if (update)
        {
            UpdateMesh();
        }
    }

    void OnDestroy()
    {
        // The mesh and the renderer's material instance were made for this handler.
        Destroy(mesh);
        Destroy(mat);
    }

    void Update()
    {
    }
}

[System.Serializable]
public struct AnimationInfo
{
    /// <summary>
    /// Sheet for the given animation
    /// </summary>
    public Texture2D Sheet;

    /// <summary>
    /// The number of frames in this sheet.
    /// </summary>
    public int Frames;
    public Vector2 Offset;
    public string Name;
}
