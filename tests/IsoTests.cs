/*
 * Checks where IsoHandler puts the objects it places, piece images and sprite meshes, by their
 * distance from the camera. Each test builds the example's camera and an IsoHandler, adds 2-unit
 * box pieces on the iso_piece layer and sprites with a child mesh, runs a frame, then compares
 * distances.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The camera looks down at the origin from 30 units away; a ray toward it rises by 0.5 for every
/// 0.61 that it moves in x and in z.
/// </summary>
public class IsoTests : SceneTest
{
    readonly Camera view;

    public IsoTests()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.transform.rotation = Quaternion.Euler(new Vector3(30, 45, 0));
        camera.transform.position = camera.transform.forward * -30;
        view = camera.AddComponent<Camera>();
        new GameObject("IsoHandler").AddComponent<IsoHandler>();
    }

    float Distance(GameObject placed) => view.WorldToScreenPoint(placed.transform.position).z;

    static IsoPiece Piece(Vector3 position)
    {
        GameObject piece = new GameObject("Piece") { layer = LayerMask.NameToLayer("iso_piece") };
        piece.transform.position = position;
        piece.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        IsoPiece iso = piece.AddComponent<IsoPiece>();
        iso.LinkedImage = new GameObject("Image");
        iso.LinkedImage.transform.position = position;
        return iso;
    }

    static IsoSprite Sprite(Vector3 position)
    {
        IsoSprite sprite = new GameObject("Sprite").AddComponent<IsoSprite>();
        sprite.Mesh = new GameObject("Mesh");
        // Parented while the sprite is still at the origin, so the mesh keeps a zero offset and
        // follows the sprite to its position.
        sprite.Mesh.transform.parent = sprite.transform;
        sprite.transform.position = position;
        return sprite;
    }

    [Fact]
    public void PlacesPiecesBackToFrontWithCoveredSpritesJustBeforeTheirPiece()
    {
        IsoPiece far = Piece(new Vector3(0, 1, 0)), near = Piece(new Vector3(-3, 1, -3));
        // Behind the near piece but nearer than the far one; the other stands in front of both.
        IsoSprite covered = Sprite(new Vector3(-1.5f, 0, -1.5f)), uncovered = Sprite(new Vector3(-6, 0, -6));
        Run(1);
        GameObject[] order = { far.LinkedImage, covered.Mesh, near.LinkedImage, uncovered.Mesh };
        // The array is written back to front, so sorting it by descending distance must leave it
        // unchanged.
        Assert.Equal(order, order.OrderByDescending(Distance));

        Object.Destroy(covered.gameObject);
        Object.Destroy(near.gameObject);
        Run(1);
        // With only the far piece and the uncovered sprite left, the sprite ends 0.001 nearer than
        // the piece, at 49.999 against 50.
        Assert.Equal(50, Distance(far.LinkedImage), 3);
        Assert.Equal(49.999, Distance(uncovered.Mesh), 3);
    }

    [Fact]
    public void IsoPerspectiveMovesTheMeshUnderIsoWorld()
    {
        GameObject world = new GameObject("IsoWorld");
        world.transform.rotation = Quaternion.Euler(new Vector3(0, 45, 0));
        IsoSprite sprite = Sprite(new Vector3(2, 0, 2));
        sprite.IsoPerspective = true;
        Run(1);
        Assert.Same(world.transform, sprite.Mesh.transform.parent);
        Assert.Equal(world.transform.forward, sprite.Mesh.transform.forward);
        Object.Destroy(sprite.gameObject);
        // The mesh no longer hangs under the sprite, so removing the sprite's object and its
        // children would not reach it; it must still be gone.
        Assert.Null(GameObject.Find("Mesh"));
    }

    [Fact]
    public void ManualDepthSortsAPieceAtItsDepth()
    {
        IsoPiece far = Piece(new Vector3(0, 1, 0)), near = Piece(new Vector3(-3, 1, -3));
        Run(1);
        Assert.True(Distance(far.LinkedImage) > Distance(near.LinkedImage));
        near.ManualDepth = true;
        // One unit past the far image's distance, so with ManualDepth the near piece must sort
        // behind the far one.
        near.Depth = Distance(far.LinkedImage) + 1;
        Run(1);
        Assert.True(Distance(near.LinkedImage) > Distance(far.LinkedImage));
    }
}
