/*
 * Runs the ship computer through the shared Play harness. Each test advances the host by seconds
 * or single frames, sometimes with keys held. It then checks the computer's display text, the
 * sound clip names the host recorded, game flags, or raw audio blocks read through
 * Engine.ReadAudio. For the audio checks, frames are first stepped without reading audio.
 * Fixed-size blocks are then pulled and judged by how often the left channel rises out of silence.
 * Static KeyboardControl fields changed for the engine-noise check are set back to zero before
 * that test ends.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The ship computer: its display, voice, sequences, the dart purchase, the finale and log forwarding.</summary>
public class ComputerTests : Play
{
    /// <summary>
    /// Empty key set handed to Engine.Frame, so no key is held in those frames.
    /// </summary>
    static readonly string[] none = new string[0];

    /// <summary>
    /// Looked up again on every access, so after Engine.LoadScene it finds the generator of the
    /// scene now loaded.
    /// </summary>
    BensonAudioGenerator voice => UnityEngine.Object.FindObjectOfType<BensonAudioGenerator>();

    /// <summary>Pulls that many stereo frames of audio, as the host does after each frame.</summary>
    static float[] Pull(int frames)
    {
        // Interleaved stereo, left samples at even indices and right at odd ones, so a block of n
        // frames holds 2n floats.
        float[] block = new float[2 * frames];
        Engine.ReadAudio(block, 2);
        return block;
    }

    /// <summary>Beeps started in a block: rises from silence on the left channel.</summary>
    static int Beeps(float[] block)
    {
        int n = 0;
        // Compares each left sample with the previous left sample; a beep is counted when the
        // previous one is exactly 0 and this one positive. Example: left samples 0, 0.3, 0.2, 0,
        // 0.4 give 2. A block that already starts above zero does not count its first rise.
        for (int i = 2; i < block.Length; i += 2) if (block[i - 2] == 0 && block[i] > 0) n++;
        return n;
    }

    [Fact]
    public void J3_lines_are_typed_letter_by_letter_into_23_characters_and_beeped_letter_by_letter()
    {
        // Lets the scene start before the message is queued.
        host.Run(0.1f);
        gamePlay.BensonMessage("AZ B", 3);
        // Frames without pulling audio, until the voice is handed the line four letters in.
        for (int f = 0; f < 30 && voice.bensonText == ""; f++) Engine.Frame(1f / Host.FramesPerSecond, none);
        // The voice already holds the whole line while the display still shows four spaces, so the
        // display lags behind what is being spoken.
        Assert.Equal("AZ B", voice.bensonText);
        Assert.Equal("    ", host.benson.text);
        // 960 samples a letter: A is the highest pitch, B a little lower, Z far lower, a space silent.
        float[][] letters = Enumerable.Range(0, 4).Select(_ => Pull(960)).ToArray();
        // A higher rise count in the same 960 frames means a higher pitch: A rises 20 times, about
        // once every 48 frames, and the space block none.
        Assert.Equal(new[] { 20, 13, 0, 19 }, letters.Select(Beeps));
        // The third block belongs to the space, so it must be silent in every sample, not merely
        // free of rises.
        Assert.All(letters[2], s => Assert.Equal(0f, s));
        // The even (left) and odd (right) samples of the first letter are equal, so the beep is
        // the same on both channels.
        Assert.Equal(letters[0].Where((s, i) => i % 2 == 0), letters[0].Where((s, i) => i % 2 == 1));
        // The block after the fourth letter is silent, so no sound trails the line.
        Assert.All(Pull(960), s => Assert.Equal(0f, s));
        host.Run(1);
        Assert.Equal("AZ B", display);

        // A full-width line scrolls the old one out and fills the 23 characters exactly.
        gamePlay.BensonMessage("CONGRATULATIONS ON YOUR", 3);
        host.Run(1);
        Assert.Equal("CONGRATULATIONS ON YOUR", host.benson.text);
        // A one-off message is cleared after its time and leaves the computer idle.
        host.Run(3.5f);
        Assert.Equal("", display);
        Assert.Equal(0, gamePlay.messageCounter);

        // Engine noise: none on foot, louder with speed when flying.
        Assert.All(Pull(800), s => Assert.Equal(0f, s));
        // Static fields shared by all tests; they are reset to 0 at the end so later tests start
        // on foot.
        KeyboardControl.movement_type = 1;
        KeyboardControl.camera_speed = 40;
        float slow = Pull(800).Max(Math.Abs);
        KeyboardControl.camera_speed = 200;
        float fast = Pull(800).Max(Math.Abs);
        // The peak at camera speed 40 falls between 0.001 and 0.012, and at 200 between 0.025 and
        // 0.03, so the noise grows with speed.
        Assert.InRange(slow, 0.001f, 0.012f);
        Assert.InRange(fast, 0.025f, 0.03f);
        KeyboardControl.movement_type = 0;
        KeyboardControl.camera_speed = 0;
    }

    [Fact]
    public void J4_Y_at_the_purchase_prompt_buys_the_dart_for_5000_credits()
    {
        // Land runs the 8.5 seconds of the crash landing so the purchase prompt can follow.
        Land();
        Assert.True(Shows("DO YOU WANT TO BUY?", 60));
        // Y is held for 0.1 s while the prompt is on screen.
        host.Run(0.1f, "y");
        Assert.Contains("clipBell", host.sounds);
        Assert.True(control.dartBought);
        Assert.True(Shows("TRANSACTION COMPLETED", 3));
        // The dart costs 5000, taken from the starting 9000: 9000 − 5000 = 4000.
        Assert.True(Shows("YOU HAVE 4000 CREDITS", 5));
        Assert.Equal(4000, gamePlay.creditValue);
        // Within 6 more seconds the purchase sequence ends and the counter returns to 0.
        host.Run(6);
        Assert.Equal(0, gamePlay.messageCounter);
    }

    [Fact]
    public void J4_idle_prompts_nag_a_return_restarts_the_report_and_a_walker_gets_the_long_walk()
    {
        Land();
        // Only the wait for the first nag is long, up to 90 s with no input.
        Assert.True(Shows("IS ANYBODY THERE", 90));
        // Pressing up counts as the player coming back and restarts the report.
        host.Run(0.2f, "up");
        Assert.True(Shows("AH! YOU ARE BACK", 2));
        Assert.True(Shows("I WILL START AGAIN", 10));
        Assert.True(Shows("STATUS REPORT", 10));
        Assert.True(Shows("IT WILL BE A LONG WALK", 90));
        // The credits stay at 9000 because nothing was bought.
        Assert.Equal(9000, gamePlay.creditValue);
        host.Run(5);
        Assert.Equal(0, gamePlay.messageCounter);
    }

    [Fact]
    public void J19_finale_descends_through_the_fading_sky_then_the_closing_text_and_music()
    {
        // Loads the final scene directly, without launching from the first one.
        Engine.LoadScene(2);
        // The material is taken before running, so each alpha check reads the same instance the
        // finale fades.
        Material sky = GameObject.Find("Sky").GetComponent<MeshRenderer>().material;
        host.Run(1);
        Assert.Contains("clipNovadriveOn", host.sounds);
        Assert.Equal(1f, sky.color.a);
        host.Run(2.5f);
        // After 3.5 s of the finale the player is between 95000 and 99000 high, and the sky is
        // half faded.
        Assert.InRange(player.position.y, 95000, 99000);
        Assert.InRange(sky.color.a, 0.1f, 0.9f);
        // The sky follows the player exactly one unit below, compared as exact floats.
        Assert.Equal(player.position.y - 1, GameObject.Find("Sky").transform.position.y);
        // The music starts only once the sky is fully transparent.
        Assert.DoesNotContain("finaleMusic", host.sounds);
        host.Run(2);
        Assert.Equal(0f, sky.color.a);
        Assert.Contains("finaleMusic", host.sounds);
        Assert.True(Shows("THE AUTHOR SENDS YOU", 2));
        Assert.True(Shows("TO THE HEAVEN OF TARG", 60));
    }

    [Fact]
    public void J22_log_handler_forwards_messages_and_exceptions_to_the_console_logger()
    {
        // Console output is captured so the handler's text can be inspected. The real writer is
        // restored in finally, so later tests still print even if the handler throws.
        TextWriter console = Console.Out;
        StringWriter captured = new StringWriter();
        Console.SetOut(captured);
        try
        {
            MyLogHandler handler = new MyLogHandler();
            // Passes a null context object; the format arguments are applied, giving "ALT 42".
            handler.LogFormat(LogType.Warning, null, "ALT {0}", 42);
            handler.LogException(new InvalidOperationException("prestinium lost"), null);
        }
        finally
        {
            Console.SetOut(console);
        }
        // Each entry starts with its log type and a colon. The exception line carries the
        // exception's full type name and its message.
        Assert.Contains("Warning: ALT 42", captured.ToString());
        Assert.Contains("Exception: System.InvalidOperationException: prestinium lost", captured.ToString());
    }

    [Fact]
    public void J23_sequence_122_counts_down_and_drives_the_novadrive_and_landing_flags()
    {
        Land();
        // Four more seconds let the status report begin, so it does not take over the sequence
        // started next.
        host.Run(4);
        gamePlay.BensonSequence(122);
        Assert.True(Shows("M E R C E N A R Y", 2));
        Assert.True(Shows("NOVADRIVE COUNTDOWN", 10));
        // The countdown digits must appear in order, each within 3 s, as the whole trimmed
        // display.
        foreach (string n in new[] { "3", "2", "1", "0" }) Assert.True(Until(() => display == n, 3));
        // The novadrive flag is still false at 0 and only turns true with the engaged message. It
        // stays on through the collision warning and turns off again at the disengage message.
        Assert.False(gamePlay.novadriveStarted);
        Assert.True(Shows("NOVADRIVE ENGAGED", 4));
        Assert.True(gamePlay.novadriveStarted);
        Assert.True(Shows("COLLISION COURSE", 25));
        Assert.True(gamePlay.novadriveStarted);
        // The landing flag turns true only once maximum reverse thrust is shown.
        Assert.False(voice.landingOnTarg);
        Assert.True(Shows("DISENGAGING NOVADRIVE", 4));
        Assert.False(gamePlay.novadriveStarted);
        Assert.True(Shows("MAXIMUM REVERSE THRUST", 10));
        Assert.True(voice.landingOnTarg);
    }

    [Fact]
    public void Landing_noise_is_heard_from_step_144_off_the_planet()
    {
        Engine.LoadScene(2);
        host.Run(1);
        // The final scene starts silent.
        Assert.All(Pull(800), s => Assert.Equal(0f, s));
        // Step 144 puts no line on the voice, yet it brings a noise peak between 0.01 and 0.05.
        gamePlay.BensonSequence(144);
        host.Run(1.5f);
        Assert.Equal("", voice.bensonText);
        Assert.InRange(Pull(800).Max(Math.Abs), 0.01f, 0.05f);
    }

    [Fact]
    public void Y_buys_only_at_a_prompt_step()
    {
        Land();
        // Waits for a prompt that is not the purchase question.
        Assert.True(Shows("I THINK YOU SHOULD BUY", 60));
        host.Run(0.1f, "y");
        // Gives a possible purchase 1.5 s to show its bell, flag and new credit balance.
        host.Run(1.5f);
        Assert.DoesNotContain("clipBell", host.sounds);
        Assert.False(control.dartBought);
        Assert.Equal(9000, gamePlay.creditValue);
    }
}
