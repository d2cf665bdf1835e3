/*
 * Checks LeafSpawner and LeafPhysics against the stub physics. Spawned leaves appear near the
 * spawner and stop when Rate is 0. A falling leaf gets a varying lift bounded by BaseWindForce,
 * while a leaf at rest gets none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LeafTests : SceneTest
{
    static LeafPhysics Leaf(Vector3 position)
    {
        GameObject leaf = new GameObject("Leaf");
        leaf.transform.position = position;
        leaf.AddComponent<Rigidbody>();
        return leaf.AddComponent<LeafPhysics>();
    }

    [Fact]
    public void SpawnerSpawnsAboutRateLeavesASecondWithinRadius()
    {
        LeafPhysics prefab = Leaf(new Vector3());
        // Out of the scene, the prefab is neither counted nor simulated; only its clones are.
        Object.Destroy(prefab.gameObject);
        LeafSpawner spawner = new GameObject("Spawner").AddComponent<LeafSpawner>();
        spawner.transform.position = new Vector3(5, 10, -2);
        spawner.Leaf = prefab;
        Run(100);
        LeafPhysics[] leaves = Object.FindObjectsOfType<LeafPhysics>();
        Assert.InRange(leaves.Length, 9, 10);
        foreach (LeafPhysics leaf in leaves)
        {
            Vector3 offset = leaf.transform.position - spawner.transform.position;
            Assert.InRange(MathF.Sqrt(offset.x * offset.x + offset.z * offset.z), 0, spawner.Radius + 0.2f);
            // Each leaf has only fallen since it spawned, by at most one unit, and may drift
            // sideways up to 0.2 past Radius.
            Assert.InRange(offset.y, -1, 0);
        }

        spawner.Rate = 0;
        Run(100);
        // With Rate at 0 no leaf is added, and none is removed either.
        Assert.Equal(leaves.Length, Object.FindObjectsOfType<LeafPhysics>().Length);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(4)]
    public void FallingLeafGetsLiftAndALeafAtRestNone(int framesAPhysicsStep)
    {
        LeafPhysics leaf = Leaf(new Vector3(0, 100, 0));
        Rigidbody body = leaf.gameObject.GetComponent<Rigidbody>();
        Run(framesAPhysicsStep, 0.02f / framesAPhysicsStep);
        // The first 0.02 s covers one physics step whether it is split into 1 or 4 frames. At rest
        // the leaf only gains gravity, 9.81 times 0.02, and does not turn.
        Assert.Equal(new Vector3(0, -9.81f * 0.02f, 0), body.velocity);
        Assert.Equal(Quaternion.identity, leaf.transform.rotation);

        // Free fall would drop 19.6 units in these two seconds, at any frame rate.
        Run(100 * framesAPhysicsStep, 0.02f / framesAPhysicsStep);
        Assert.InRange(leaf.transform.position.y, 95, 100);
    }

    [Fact]
    public void LiftOfALeafHeldFallingKeepsChangingWithinItsBounds()
    {
        LeafPhysics leaf = Leaf(new Vector3(0, 100, 0));
        Rigidbody body = leaf.gameObject.GetComponent<Rigidbody>();
        const float speed = 1;
        List<float> lifts = new List<float>();
        for (int frame = 0; frame < 20; frame++)
        {
            body.velocity = new Vector3(0, -speed, 0);
            leaf.transform.rotation = Quaternion.identity;
            Run(1);
            // The velocity change over the one step, as an acceleration, with gravity added back:
            // a leaf ending at -0.9 gives 0.1 / 0.02 + 9.81 = 14.81.
            lifts.Add((body.velocity.y + speed) / 0.02f + 9.81f);
        }
        // Four lifts of BaseWindForce times the fall speed, each times 1 plus a multiplier from 0 to 1.
        Assert.All(lifts, lift => Assert.InRange(lift, 4 * leaf.BaseWindForce * speed, 8 * leaf.BaseWindForce * speed));
        // No two frames in a row give the same lift.
        Assert.All(lifts.Zip(lifts.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
    }
}
