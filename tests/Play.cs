using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does and types commands into it.</summary>
static class Play
{
    // The screen x that touches each lane, at screen y 480 (see README.md).
    public static readonly int[] Lane = { 220, 433, 647, 860 };
    const string CanonLanes = "ABCDDCBAACBDABCDDCBAACBDABCDDCBAACBD";
    public static StringWriter Log = new StringWriter();

    public static void Start(string scene = "Splash", params string[] args)
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Program.Register(new[] { scene }.Concat(args).ToArray());
        Log = new StringWriter();
        Console.SetError(Log);
        Host.Load(scene);
    }

    /// <summary>Types the commands, one a line; returns what the game wrote to standard output.</summary>
    public static string Run(string commands)
    {
        var output = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(output);
        try
        {
            Program.Run(new StringReader(commands));
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    public static void Menu()
    {
        Start();
        Run("wait 1.1");
    }

    /// <summary>Opens the song list, reads its tutorial and plays song number, in a scored or a practice run.</summary>
    public static void Song(int number, bool scored)
    {
        Menu();
        PlayerPrefs.SetFloat("CoinMode", scored ? 1 : 0);
        Run($"click Play\nwait 3.1\nclick Song_{number}\nwait 0.05");
    }

    /// <summary>The commands that hold each lane of Canon's first notes as they reach the buttons.</summary>
    public static string Notes(int count) => "wait 3.84\n" + string.Concat(CanonLanes.Take(count).Select(lane =>
        $"touch {Lane[lane - 'A']} 480\nwait 0.47\nlift\nwait 0.155\n"));

    /// <summary>Runs the steps on a device whose locale writes decimals with a comma.</summary>
    public static void WithCommaDecimals(Action steps)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { steps(); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    public static T Get<T>(string name) => Program.Active<T>(name);
    public static bool Shown(string name) => Host.ActiveObjects.Any(o => o.name == name);
    public static string Text(string name) => Get<Text>(name).text;
    public static bool On(string name) => Get<Toggle>(name).isOn;
    public static string Scene => SceneManager.GetActiveScene().name;
    public static AudioSource Song() => Get<AudioSource>("Manager_ND");
    // The fail bar, read back from its pointer's angle (80 - 3.27 × bar).
    public static float FailBar => (80 - Get<Transform>("FailBarPointer").eulerAngles.z) / 3.27f;
}
