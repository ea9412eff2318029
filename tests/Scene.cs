using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: the tests run one at a time, each on a cleared engine and save.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene
{
    protected Scene() { Game.Reset(); }

    /// <summary>Saves the given key and value pairs, opens the scene, lets its car settle and
    /// gives the scene's T.</summary>
    protected static T Open<T>(string scene, params object[] prefs) where T : class
    {
        for (int i = 0; i < prefs.Length; i += 2)
        {
            string key = (string)prefs[i];
            if (prefs[i + 1] is int n) PlayerPrefs.SetInt(key, n);
            else if (prefs[i + 1] is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)prefs[i + 1]);
        }
        Game.Load(scene);
        Game.Wait(0.1f);
        return Find<T>();
    }

    protected static T Find<T>() where T : class { return Object.FindObjectOfType(typeof(T)) as T; }

    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>The names of what is mounted on the car's wheel model, e.g. "FL".</summary>
    protected static string[] Mounted(string wheel)
    {
        return GameObject.Find("Wheel Models/" + wheel).transform.Cast<Transform>().Select(t => t.name).ToArray();
    }

    protected static Transform BrakeDisc(string wheel) { return GameObject.Find("Wheel Models/" + wheel + "/BrakeDisc").transform; }
    protected static GameObject Wheel(string wheel) { return GameObject.Find("Wheel Colliders/Wheel_" + wheel); }

    protected static void AssertColor(float r, float g, float b, Color actual)
    {
        Assert.Equal(r, actual.r, 3);
        Assert.Equal(g, actual.g, 3);
        Assert.Equal(b, actual.b, 3);
    }
}
