/*
 * xUnit tests that load each plugin assembly through the console host, drive it with pin lines via
 * Frame, and check either the printed console text or the returned output pins. The constructor
 * points the console at a fresh StringWriter for each test and rewrites the silent WAV files the
 * plugins open. Pin and Pos read values back out of the "name=v1,v2; other=v" string that Frame
 * returns.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using NAudio.Wave;
using VVVV.Hosting;
using Xunit;

// one class: the tests share the console, so none may run in parallel
public class Tests
{
    StringWriter FConsole = new StringWriter();

    public Tests()
    {
        Console.SetOut(FConsole);
        // The format is 8000 bytes per second (8 kHz, 8-bit, mono), so the 480000-byte files last
        // 60 s and the 1600-byte short.wav lasts 0.2 s, which gives the "60,0.2,0" lengths
        // expected below, with the missing file as 0.
        foreach (string file in new[] { "long.wav", "short.wav", @"C:\test.wav" })
            using (WaveFileWriter writer = new WaveFileWriter(file, new WaveFormat(8000, 8, 1)))
                writer.Write(new byte[480000], 0, file == "short.wav" ? 1600 : 480000);
    }

    static string Pin(string outputs, string name)
    {
        // The capture runs from just after "name=" up to the next semicolon, so it holds the
        // slices still joined by commas.
        return Regex.Match(outputs, name + "=([^;]*)").Groups[1].Value;
    }

    static double Pos(string outputs)
    {
        // Only the first slice is read, in seconds, as the length pin reports 60 for the 60 s
        // file.
        return double.Parse(Pin(outputs, "Play Pos").Split(',')[0], CultureInfo.InvariantCulture);
    }

    [Theory]
    [InlineData("Template.dll")]
    [InlineData("Irrklang.dll")]
    public void TestWavPlaysLoopedOnceAndLogs(string part)
    {
        PluginHost host = new PluginHost(part);
        host.Frame("");
        host.Frame("");
        // Across two frames the file is announced only once, as looped, while the Debug message is
        // printed twice.
        Assert.Equal("irrKlang: playing C:\\test.wav, looped\nDebug: Logging to Renderer (TTY)\nDebug: Logging to Renderer (TTY)\n", FConsole.ToString());
    }

    [Fact]
    public void NodesPlaysEveryInputOnceAndSkipsWhatCannotOpen()
    {
        PluginHost host = new PluginHost("Vvvv-Irrklang.dll");
        host.Frame("Input=long.wav,missing.wav,short.wav");
        host.Frame("");
        // Each frame ends with a Debug line, and in the second frame only missing.wav shows up
        // again, so files that did open are not started a second time.
        Assert.Matches("^.*long.wav, looped\n.*cannot open missing.wav.*\n.*short.wav, looped\nDebug.*\n.*missing.wav.*\nDebug.*\n$", FConsole.ToString());
    }

    [Fact]
    public void PartPlaysAndFinishesTheShortUnloopedFile()
    {
        PluginHost host = new PluginHost("IrrklangPart.dll");
        string first = host.Frame("File=long.wav,short.wav,missing.wav; Play=1; Loop=1,0");
        Assert.Equal("60,0.2,0", Pin(first, "length"));
        Assert.Equal("irrKlang stand-in (silent)", Pin(first, "Driver use"));
        Thread.Sleep(300);
        string later = host.Frame("");
        // A 300 ms sleep must move the first slice ahead by at least 0.299 s, which leaves 1 ms
        // for rounding of the millisecond position.
        Assert.True(Pos(later) - Pos(first) >= 0.299);
        // Loop=1,0 makes only short.wav unlooped, and at 0.2 s it has ended after the 300 ms
        // sleep, while the looped long.wav and the missing file both read False.
        Assert.Equal("False,True,False", Pin(later, "finished"));
        Assert.EndsWith(",0,0", Pin(later, "Play Pos"));
    }

    [Fact]
    public void PartHoldsWhilePausedAndSeeks()
    {
        PluginHost host = new PluginHost("IrrklangPart.dll");
        host.Frame("File=long.wav; Play=1");
        string paused = host.Frame("Pause=1");
        Thread.Sleep(100);
        // The position read during the 100 ms pause must equal the one read afterwards, so no time
        // accrues while paused.
        Assert.Equal(Pos(paused), Pos(host.Frame("")));
        // Seek is raised in this frame and dropped in the next, after which the first sound must
        // read at least 30.
        host.Frame("Pause=0; Play Position=30; Seek Pos=1");
        Assert.True(Pos(host.Frame("Seek Pos=0")) >= 30);
    }

    [Fact]
    public void PartStopsOneSliceAndStopAllStopsEvery()
    {
        PluginHost host = new PluginHost("IrrklangPart.dll");
        host.Frame("File=long.wav; Play=1,1");
        // With Play held at 0 nothing restarts, so only slice 1, whose Stop is 1, can end up
        // finished.
        host.Frame("Play=0; Stop=0,1");
        Assert.Equal("False,True", Pin(host.Frame("Stop=0,0"), "finished"));
        host.Frame("Stop All=1");
        Assert.Equal("True,True", Pin(host.Frame("Stop All=0"), "finished"));
    }

    [Fact]
    public void PartPlaysFasterAtHigherSpeed()
    {
        PluginHost host = new PluginHost("IrrklangPart.dll");
        string first = host.Frame("File=long.wav; Play=1; Playback Speed=2");
        Thread.Sleep(300);
        // At speed 2, the same 300 ms sleep must advance the position by at least 0.6 s, less the
        // same 1 ms allowance.
        Assert.True(Pos(host.Frame("")) - Pos(first) >= 0.599);
    }
}
