/*
 * Checks that AnimationHandler draws one cell of the current animation's sheet onto the quad under
 * its Target. Each test sets the state, runs a frame, and compares the quad mesh's corners, uvs
 * and main texture with values worked out from the sheet size, frame count and offset.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimationTests : SceneTest
{
    readonly Texture2D idle = new Texture2D(128, 192);
    readonly Texture2D walk = new Texture2D(256, 128);
    readonly AnimationHandler handler;
    readonly GameObject quad;

    public AnimationTests()
    {
        handler = new GameObject("Sprite").AddComponent<AnimationHandler>();
        handler.Target = new GameObject("Target");
        quad = new GameObject("Quad");
        // The mesh sits on a child of Target, not on Target itself.
        quad.transform.parent = handler.Target.transform;
        quad.AddComponent<MeshFilter>();
        quad.AddComponent<MeshRenderer>();
        handler.Animations = new[]
        {
            new AnimationInfo { Name = "idle", Sheet = idle, Frames = 3, Offset = new Vector2(16, 8) },
            new AnimationInfo { Name = "walk", Sheet = walk, Frames = 4, Offset = new Vector2(32, 0) }
        };
    }

    void AssertQuad(Texture2D sheet, float x0, float y0, float x1, float y1, float u0, float v0, float u1, float v1)
    {
        Mesh mesh = quad.GetComponent<MeshFilter>().sharedMesh;
        Func<float, float, bool> near = (a, b) => MathF.Abs(a - b) < 1e-5f;
        // Corners are expected in the order (x1, y1), (x1, y0), (x0, y0), (x0, y1), with the uvs
        // in the same order, each matched within 1e-5.
        Assert.Equal(new[] { x1, y1, x1, y0, x0, y0, x0, y1 }, mesh.vertices.SelectMany(v => new[] { v.x, v.y }), near);
        Assert.Equal(new[] { u1, v1, u1, v0, u0, v0, u0, v1 }, mesh.uv.SelectMany(v => new[] { v.x, v.y }), near);
        Assert.Same(sheet, quad.GetComponent<MeshRenderer>().material.GetTexture("_MainTex"));
    }

    [Fact]
    public void StartDrawsTheFirstAnimationOnTheTargetsQuad()
    {
        handler.Dir = AnimationHandler.Direction.UpLeft;
        handler.Frame = 1;
        Run(1);
        // 128/4 by 192/3 = 32 by 64 px, less the offset (16, 64 - 8), times 0.1; column 2 of 4, row 1 of 3.
        AssertQuad(idle, -1.6f, -5.6f, 1.6f, 0.8f, 0.5f, 1 / 3f, 0.75f, 2 / 3f);
    }

    [Fact]
    public void SetStateSwitchesAnimationDirectionAndFrame()
    {
        Run(1);
        handler.SetState("walk", AnimationHandler.Direction.UpRight, 2);
        // 256/4 by 128/4 = 64 by 32 px, less the offset (32, 32 - 0), times 0.1; column 1, row 2 of 4.
        AssertQuad(walk, -3.2f, -3.2f, 3.2f, 0, 0.25f, 0.5f, 0.5f, 0.75f);
        handler.SetState("walk", AnimationHandler.Direction.UpRight, 3);
        // Only v moves: frame 3 of 4 takes the top quarter, 0.75 to 1.
        AssertQuad(walk, -3.2f, -3.2f, 3.2f, 0, 0.25f, 0.75f, 0.5f, 1);
        // An animation name not in Animations throws.
        Assert.Throws<InvalidOperationException>(() => handler.SetState("run", AnimationHandler.Direction.UpRight, 3));
    }
}
