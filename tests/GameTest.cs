// The stand-in's state is global, as Unity's is: the tests run one at a time, each from a clean
// state, with the host's scene builders and prefabs installed.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        Scenes.Install();
    }
}
