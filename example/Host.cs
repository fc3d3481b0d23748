// The example host: does Unity's part for the scripts in src/ on the engine stand-in (stubs/).
// It builds the scenes the scripts expect, runs them at 60 frames a second of game time with the
// keys it is given, and shows as text what a player would see and hear.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The constructor hooks two engine callbacks and loads scene 1 at once; each later Run drives the
/// frame loop, and the public fields let callers and Report reach the objects Build made for the
/// current scene.
/// </summary>
public class Host
{
    /// <summary>
    /// One frame of game time is always 1/60 s, however fast the machine runs, and Run turns
    /// seconds into a whole number of frames.
    /// </summary>
    public const int FramesPerSecond = 60;
    /// <summary>
    /// Each frame pulls 2 * 48000 / 60 = 1600 floats, which is 800 stereo pairs; WriteWav puts the
    /// same rate in its header.
    /// </summary>
    public const int SampleRate = 48000;

    readonly TextWriter output;
    /// <summary>
    /// Counts frames since construction; scene loads do not reset it, so the clock runs on across
    /// scenes.
    /// </summary>
    int frame;
    public readonly List<string> sounds = new List<string>();
    /// <summary>Interleaved stereo samples pulled so far, when recording.</summary>
    public readonly List<float> audio;

    public GameObject player;
    /// <summary>
    /// Build sets all of these to null first, so any part the new scene lacks stays null and Report
    /// leaves it out.
    /// </summary>
    public RawImage explosion, elevatorImage, sightsImage, altWarning, ufoWarning, metalRed, metalGreen, metalBlue;
    public Image blackScreen;
    public Text benson, compass, elevation, altitude, speed, locX, locY;

    public Host(TextWriter output, bool recordAudio)
    {
        this.output = output;
        audio = recordAudio ? new List<float>() : null;
        // Set before the first scene is built, so a sound that a script plays on its first frame
        // is already logged.
        AudioSource.played = (clip, volume) =>
        {
            sounds.Add(clip.name);
            output.WriteLine($"{Clock} sound {clip.name}");
        };
        // Must be assigned before LoadScene, which calls it at once and again for each scene a
        // script asks for.
        Engine.sceneBuilder = Build;
        Engine.LoadScene(1);
    }

    public float time => frame / (float)FramesPerSecond;
    /// <summary>
    /// Width 7 with two decimals, so 1.5 s prints as [   1.50s].
    /// </summary>
    string Clock => $"[{time,7:F2}s]";

    /// <summary>Holds these keys (Unity key names) for that many seconds.</summary>
    public void Run(float seconds, params string[] keys)
    {
        // Rounded to the nearest frame: 0.5 s gives 30 frames, and anything under half a frame
        // gives 0, so nothing runs.
        int frames = (int)Math.Round(seconds * FramesPerSecond);
        for (int i = 0; i < frames; i++)
        {
            // The same keys are held for every frame of one call, so GetKeyDown sees a key only on
            // the first frame, and only if the previous call did not hold it.
            Engine.Frame(1f / FramesPerSecond, keys);
            // A fresh block of zeros each frame, passed in turn to every running script's
            // OnAudioFilterRead.
            float[] block = new float[2 * SampleRate / FramesPerSecond];
            Engine.ReadAudio(block, 2);
            audio?.AddRange(block);
            // The count goes up after the frame, so the first report comes at 1.00 s, and reports
            // fall every 60 frames across calls, not per call.
            if (++frame % FramesPerSecond == 0) output.WriteLine(Report());
        }
    }

    /// <summary>
    /// Called by Engine.LoadScene after it has dropped the old scene's objects; scene 2 builds the
    /// finale, and any other number builds the street scene.
    /// </summary>
    void Build(int scene)
    {
        output.WriteLine($"{Clock} scene {scene} loaded");
        explosion = elevatorImage = sightsImage = altWarning = ufoWarning = metalRed = metalGreen = metalBlue = null;
        blackScreen = null;
        compass = elevation = altitude = speed = locX = locY = null;
        if (scene == 2)
        {
            // The finale: the ship high above the ground, where FinaleTrip fades the sky.
            player = new GameObject("Ship");
            player.transform.position = new Vector3(0, 100000, 0);
            player.AddComponent<AudioSource>();
            Clips(player.AddComponent<FinaleTrip>());
            Shape("Sky");
            benson = Ui<Text>("BensonText");
            new GameObject("GamePlay").AddComponent<GamePlay>();
            new GameObject("BensonAudio").AddComponent<BensonAudioGenerator>();
            return;
        }
        // The engine starts behaviours in the order they were added, so KeyboardControl starts
        // before CreateStreets, GamePlay and BensonAudioGenerator.
        player = new GameObject("Player");
        player.AddComponent<Camera>();
        player.AddComponent<AudioSource>();
        KeyboardControl control = player.AddComponent<KeyboardControl>();
        player.AddComponent<CreateStreets>();
        // The images reach KeyboardControl here, before its Start runs on the first frame, and the
        // host keeps them for Report.
        control.elevatorImage = elevatorImage = Ui<RawImage>("ElevatorImage");
        control.sightsImage = sightsImage = Ui<RawImage>("SightsImage");
        sightsImage.enabled = false;
        Clips(control);
        new GameObject("GamePlay").AddComponent<GamePlay>();
        new GameObject("BensonAudio").AddComponent<BensonAudioGenerator>();
        GameObject canvas = new GameObject("Canvas");
        explosion = canvas.AddComponent<RawImage>();
        explosion.enabled = false;
        canvas.AddComponent<VideoPlayer>();
        benson = Ui<Text>("BensonText");
        compass = Ui<Text>("CompassText");
        elevation = Ui<Text>("ElevationText");
        altitude = Ui<Text>("AltitudeText");
        speed = Ui<Text>("SpeedText");
        locX = Ui<Text>("LocTextX");
        locY = Ui<Text>("LocTextY");
        Ui<RectTransform>("Compass");
        Ui<RectTransform>("Elevation");
        altWarning = Ui<RawImage>("AltWarning");
        ufoWarning = Ui<RawImage>("UFOWarning");
        metalRed = Ui<RawImage>("MetalRed");
        metalGreen = Ui<RawImage>("MetalGreen");
        metalBlue = Ui<RawImage>("MetalBlue");
        blackScreen = Ui<Image>("BlackScreen");
        blackScreen.enabled = false;
        Shape("Targ");
        Shape("Sky");
        new GameObject("Cylinder");
        new GameObject("Canvas Camera");
    }

    /// <summary>
    /// With T = RectTransform the component replaces the new object's transform instead of being
    /// added beside it.
    /// </summary>
    static T Ui<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static void Shape(string name) { new GameObject(name).AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")); }

    /// <summary>Missing art: each audio clip is a blank one named after its field.</summary>
    static void Clips(MonoBehaviour script)
    {
        foreach (FieldInfo field in script.GetType().GetFields())
            if (field.FieldType == typeof(AudioClip)) field.SetValue(script, new AudioClip { name = field.Name });
    }

    /// <summary>
    /// Color compares all four channels, so only pure opaque red gets the (red) mark.
    /// </summary>
    static string Led(Text text) => text.text + (text.color.Equals(Color.red) ? "(red)" : "");

    /// <summary>
    /// The instrument part is skipped when compass is null, as it is in scene 2.
    /// </summary>
    public string Report()
    {
        string line = $"{Clock} BENSON [{benson.text,-23}]";
        if (compass != null)
            line += $" | COMPASS {compass.text} ELEV {elevation.text} {altitude.text} {speed.text} LOC {Led(locX)} {Led(locY)}";
        var on = new List<string>();
        void Shown(Behaviour image, string what) { if (image != null && image.enabled) on.Add(what); }
        Shown(altWarning, "altitude warning");
        Shown(ufoWarning, "UFO warning");
        Shown(metalRed, "metal red");
        Shown(metalGreen, "metal green");
        Shown(metalBlue, "metal blue");
        Shown(blackScreen, "black screen");
        Shown(sightsImage, "sights");
        Shown(elevatorImage, "elevator");
        Shown(explosion, "explosion");
        Transform t = player.transform;
        // HEADING is the y Euler angle, in [0, 360), rounded to whole degrees.
        return line + $" | ON: {string.Join(", ", on)} | POS {t.position} HEADING {t.eulerAngles.y:F0}";
    }

    /// <summary>The audio pulled so far as a 16-bit stereo WAV file.</summary>
    public void WriteWav(string path)
    {
        using var w = new BinaryWriter(File.Create(path));
        // Two bytes per sample: one second is 96000 floats, giving 192000 data bytes and a RIFF
        // size of 192036.
        w.Write("RIFF"u8); w.Write(36 + audio.Count * 2); w.Write("WAVEfmt "u8);
        // A 16-byte fmt chunk: PCM format 1, 2 channels, the rate, then 48000 * 4 = 192000 bytes a
        // second.
        w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(SampleRate); w.Write(SampleRate * 4);
        w.Write((short)4); w.Write((short)16); w.Write("data"u8); w.Write(audio.Count * 2);
        // Clamped to [-1, 1] and scaled by 32767; the cast drops the fraction, so 0.5 becomes
        // 16383.
        foreach (float s in audio) w.Write((short)(Math.Clamp(s, -1f, 1f) * short.MaxValue));
    }
}
