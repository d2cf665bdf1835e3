using UnityEngine;
using Xunit;

// The stand-in's scene is one for the process, as the engine's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds its scene from an empty one and runs it through the stand-in's frame loop.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest() => Engine.Clear();

    protected static void Run(int frames, float frameTime = 0.02f)
    {
        for (int i = 0; i < frames; i++)
            Engine.Step(frameTime);
    }
}
