using System;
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
            Assert.InRange(offset.y, -1, 0);
        }

        spawner.Rate = 0;
        Run(100);
        Assert.Equal(leaves.Length, Object.FindObjectsOfType<LeafPhysics>().Length);
    }

    [Fact]
    public void FallingLeafGetsLiftAndALeafAtRestNone()
    {
        LeafPhysics leaf = Leaf(new Vector3(0, 100, 0));
        Rigidbody body = leaf.gameObject.GetComponent<Rigidbody>();
        Run(1);
        Assert.Equal(new Vector3(0, -9.81f * 0.02f, 0), body.velocity);
        Assert.Equal(Quaternion.identity, leaf.transform.rotation);

        // Free fall would drop 19.6 units in these two seconds.
        Run(100);
        Assert.InRange(leaf.transform.position.y, 95, 100);
    }
}
