// Plays the engine's part for the scripts in src/: builds their scene in code and runs its frames.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

GameObject camera = new GameObject("Main Camera");
camera.transform.rotation = Quaternion.Euler(new Vector3(30, 45, 0));
// Euler(30, 45, 0) turns forward to about (0.61, -0.5, 0.61), so stepping 30 units back along it
// puts the camera near (-18.37, 15, -18.37), looking down at the origin.
camera.transform.position = camera.transform.forward * -30;
Camera view = camera.AddComponent<Camera>();
// An IsoSprite with IsoPerspective set moves its mesh under this object, as the iso tests check.
new GameObject("IsoWorld").transform.rotation = Quaternion.Euler(new Vector3(0, 45, 0));
new GameObject("IsoHandler").AddComponent<IsoHandler>();

Piece("Far piece", new Vector3(0, 1, 0));
Piece("Near piece", new Vector3(-3, 1, -3));
AnimationHandler walker = Sprite("Behind far piece", new Vector3(1.5f, 0, 1.5f), false);
Sprite("In front", new Vector3(-6, 0, -6), false);
Sprite("Iso perspective", new Vector3(4, 0, -4), true);

// Unity keeps a prefab out of the scene, so this leaf is taken out of it and only its clones run.
GameObject leaf = new GameObject("Leaf");
leaf.AddComponent<Rigidbody>();
LeafPhysics leafPrefab = leaf.AddComponent<LeafPhysics>();
// The scene list drops it, so Engine.Step neither sends it messages nor steps its Rigidbody, yet
// leafPrefab keeps the component for Instantiate to copy.
Object.Destroy(leaf);
GameObject spawner = new GameObject("Leaf spawner");
spawner.transform.position = new Vector3(0, 10, 0);
spawner.AddComponent<LeafSpawner>().Leaf = leafPrefab;

for (int frame = 0; frame < 150; frame++)
{
    // Each 0.02 s frame completes one 0.02 s physics step, so the 150 frames cover three seconds
    // of falling leaves.
    Engine.Step(0.02f);
    // As a character script would: turn through the four directions and the frames, then walk.
    bool walking = frame >= 100;
    // The direction changes every 25 frames and the frame index every 5, wrapping at the 3 idle or
    // 4 walk frames. The last pass, frame 149, sets walk, direction 1, frame 1.
    walker.SetState(walking ? "walk" : "idle", (AnimationHandler.Direction)(frame / 25 % 4), frame / 5 % (walking ? 4 : 3));
}

Console.WriteLine("Draw order from IsoHandler, back to front (distance from the camera):");
var placed = Object.FindObjectsOfType<IsoPiece>().Select(p => p.LinkedImage).Concat(Object.FindObjectsOfType<IsoSprite>().Select(s => s.Mesh));
// The stub camera's z is the distance along its forward, so sorting it descending lists objects
// back to front.
foreach (var (name, distance) in placed.Select(o => (o.name, view.WorldToScreenPoint(o.transform.position).z)).OrderByDescending(p => p.Item2))
    Console.WriteLine($"  {name}: {distance:F3}");

// The quad lives on the sprite's mesh child, so the search goes below Target. The walk sheet has
// 64 by 64 pixel cells and an offset of (32, 64), at 0.1 units a pixel as the animation tests
// check. So the quad spans x -3.2 to 3.2 and y 0 to 6.4, and frame 1 of 4 takes v 0.25 to 0.5.
Mesh quad = walker.Target.GetComponentInChildren<MeshFilter>().sharedMesh;
Console.WriteLine($"Quad after SetState(\"walk\", {walker.Dir}, {walker.Frame}):");
Console.WriteLine("  vertices " + string.Join(" ", quad.vertices.Select(v => $"({v.x:0.##}, {v.y:0.##})")));
Console.WriteLine("  uvs      " + string.Join(" ", quad.uv.Select(v => $"({v.x:0.##}, {v.y:0.##})")));

LeafPhysics[] leaves = Object.FindObjectsOfType<LeafPhysics>();
// First throws if no leaf has spawned.
LeafPhysics lowest = leaves.OrderBy(l => l.transform.position.y).First();
Console.WriteLine($"Leaves spawned: {leaves.Length}; lowest at height {lowest.transform.position.y:F2}, "
    + $"falling at {-lowest.GetComponentInChildren<Rigidbody>().velocity.y:F2} units/s");

void Piece(string name, Vector3 position)
{
    GameObject piece = new GameObject(name) { layer = LayerMask.NameToLayer("iso_piece") };
    piece.transform.position = position;
    piece.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
    GameObject image = new GameObject(name + " image");
    image.transform.position = position;
    piece.AddComponent<IsoPiece>().LinkedImage = image;
}

AnimationHandler Sprite(string name, Vector3 position, bool isoPerspective)
{
    GameObject sprite = new GameObject(name);
    GameObject mesh = new GameObject(name + " mesh");
    mesh.transform.parent = sprite.transform;
    mesh.AddComponent<MeshFilter>();
    mesh.AddComponent<MeshRenderer>();
    sprite.transform.position = position;
    IsoSprite iso = sprite.AddComponent<IsoSprite>();
    iso.Mesh = mesh;
    iso.IsoPerspective = isoPerspective;
    AnimationHandler animation = sprite.AddComponent<AnimationHandler>();
    animation.Target = mesh;
    animation.Animations = new[]
    {
        new AnimationInfo { Name = "idle", Sheet = new Texture2D(128, 96), Frames = 3, Offset = new Vector2(16, 32) },
        new AnimationInfo { Name = "walk", Sheet = new Texture2D(256, 256), Frames = 4, Offset = new Vector2(32, 64) }
    };
    return animation;
}
