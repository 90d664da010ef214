using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scene on a saved game the test writes, and checks that no script threw.</summary>
public abstract class GameTest : IDisposable
{
    readonly string save = Path.GetTempFileName();
    protected static readonly string[] Job = { "FirstRun=0", "CurrentCity=Istanbul", "JobID=1", "JobName=CurtainSide", "JobFrom=Istanbul", "JobTo=Ankara", "JobReward=6000", "JobKm=600" };
    protected static readonly string[] Hitched = Job.Append("IsTrailerContacted=1").ToArray();

    protected void Start(params string[] lines)
    {
        File.WriteAllLines(save, lines);
        GameScene.Load(save);
    }

    /// <summary>Quits, as the player would, and starts again on the same saved game.</summary>
    protected void Restart()
    {
        EngineHost.Quit();
        GameScene.Load(save);
    }

    protected static GameObject Go(string path) => GameObject.Find(path);
    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    protected static string Text(string path) => Get<Text>(path).text;
    protected static void Click(string path) => Get<Button>(path).onClick.Invoke();
    protected static Init Init => Camera.main.GetComponent<Init>();
    protected static GameObject Truck => UnityEngine.Object.FindObjectOfType<RCC_CarControllerV3>().gameObject;
    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    public virtual void Dispose()
    {
        File.Delete(save);
        Assert.Empty(EngineHost.Errors);
    }
}
