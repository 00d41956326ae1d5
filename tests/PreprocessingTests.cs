/*
 * Drives a voice processing session from VoiceSettingsBinder.CreateSession with synthetic frames,
 * and checks how the shared VoiceSettings shape its output: suppression strength, settings changed
 * while running, voice detection, the gain stage, muting, and the release of settings listeners on
 * dispose. xUnit builds a new instance per test, so the constructor resets the global settings
 * before each one. Noise draws from a Random seeded with 7, so the noise frames repeat between
 * runs. Every test starts its session before processing frames of VoiceSettingsBinder.FrameSize
 * samples.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Dissonance.Config;
using Xunit;

public class PreprocessingTests
{
    private const int Frame = VoiceSettingsBinder.FrameSize;
    private readonly Random _random = new Random(7);

    public PreprocessingTests()
    {
        var settings = VoiceSettings.Instance;
        settings.ChannelMode = ChannelMode.Disabled;
        settings.DenoiseMode = DenoiseMode.MediumSensitivity;
        settings.CodecSetting = CodecSetting.Disabled;
        settings.ThresholdSetting = ThresholdSetting.Medium;
        settings.Level = 0;
    }

    private float[] Noise(float amplitude)
    {
        // Uniform noise in [-amplitude, amplitude), since NextDouble is in [0, 1).
        return Enumerable.Range(0, Frame).Select(_ => amplitude * (float)(_random.NextDouble() * 2 - 1)).ToArray();
    }

    /// <summary>Speech-like: a few harmonics of 150 Hz, rising and falling at 4 Hz.</summary>
    private static float[] Voice(int index, float amplitude)
    {
        // Sample times continue from index*Frame, so frames i and i+1 join into one continuous
        // signal. Harmonic h is weighted 1/h.
        return Enumerable.Range(index * Frame, Frame).Select(t =>
        {
            var envelope = Math.Abs(Math.Sin(2 * Math.PI * 4 * t / 48000));
            var wave = Enumerable.Range(1, 5).Sum(h => Math.Sin(2 * Math.PI * 150 * h * t / 48000) / h);
            return (float)(amplitude * envelope * wave);
        }).ToArray();
    }

    private static float Rms(float[] samples)
    {
        return (float)Math.Sqrt(samples.Average(s => s * s));
    }

    /// <summary>The average level of the last 50 of the given number of noise frames.</summary>
    private float NoiseLevel(VoiceContracts.IVoiceSession session, int frames)
    {
        var levels = Enumerable.Range(0, frames).Select(_ => Rms(session.Process(Noise(0.1f)))).ToList();
        // Only the last 50 frames count, so the start of the run is left out; with 200 frames,
        // frames 150 to 199 are averaged.
        return levels.Skip(frames - 50).Average();
    }

    private float NoiseLevelWith(ChannelMode mode)
    {
        // The global mode is set before the session is created, so the session starts with it.
        VoiceSettings.Instance.ChannelMode = mode;
        using (var session = VoiceSettingsBinder.CreateSession())
        {
            session.Start();
            return NoiseLevel(session, 200);
        }
    }

    [Fact]
    public void NoiseComesOutQuieterWithStrongerSuppression()
    {
        // VeryHigh suppression must leave less than a quarter of the noise level measured with
        // suppression disabled.
        Assert.True(NoiseLevelWith(ChannelMode.VeryHigh) < NoiseLevelWith(ChannelMode.Disabled) / 4);
    }

    [Fact]
    public void SettingChangedAfterStartChangesTheFramesThatFollow()
    {
        using (var session = VoiceSettingsBinder.CreateSession())
        {
            session.Start();
            var before = NoiseLevel(session, 200);

            // Changed on the running session: the next 200 frames must be four times quieter, so
            // the session follows setting changes without a restart.
            VoiceSettings.Instance.ChannelMode = ChannelMode.VeryHigh;

            Assert.True(NoiseLevel(session, 200) < before / 4);
        }
    }

    [Fact]
    public void VoiceIsReportedWhereSilenceIsNot()
    {
        using (var session = VoiceSettingsBinder.CreateSession())
        {
            session.Start();
            // 100 near-silent frames, then 100 voice frames. The first 20 silent frames are not
            // checked, and more than half of the voice frames must be flagged.
            var silence = Enumerable.Range(0, 100).Select(_ => { session.Process(Noise(0.0005f)); return session.IsVoice; }).ToList();
            var voice = Enumerable.Range(0, 100).Select(i => { session.Process(Voice(i, 0.3f)); return session.IsVoice; }).ToList();

            Assert.DoesNotContain(true, silence.Skip(20));
            Assert.True(voice.Count(v => v) > 50);
        }
    }

    [Fact]
    public void QuietVoiceIsRaisedWhileTheGainStageIsActiveOnly()
    {
        using (var session = VoiceSettingsBinder.CreateSession())
        {
            session.Start();
            for (var i = 0; i < 200; i++)
                session.Process(Voice(i, 0.03f));
            // With Level 0, stage index 1 applies a gain of exactly 1.
            Assert.Equal(1f, session.StageGains[1]);

            VoiceSettings.Instance.Level = 0.3f;
            // After Level is raised to 0.3, only the last 100 of 300 further frames must average a
            // stage-1 gain above 2, leaving time for the gain to rise.
            var gains = Enumerable.Range(200, 300).Select(i => { session.Process(Voice(i, 0.03f)); return session.StageGains[1]; }).ToList();
            Assert.True(gains.Skip(200).Average() > 2);
        }
    }

    [Fact]
    public void MutedFramesComeOutSilent()
    {
        using (var session = VoiceSettingsBinder.CreateSession())
        {
            session.Start();
            session.Process(Voice(0, 0.3f));
            // While muted, frames 1 to 3 come out as all zeros. After unmuting, frame 4 is
            // processed unchecked and only frame 5 must carry sound.
            session.Muted = true;
            for (var i = 1; i < 4; i++)
                Assert.All(session.Process(Voice(i, 0.3f)), s => Assert.Equal(0f, s));

            session.Muted = false;
            session.Process(Voice(4, 0.3f));
            Assert.True(Rms(session.Process(Voice(5, 0.3f))) > 0.01f);
        }
    }

    [Fact]
    public void AfterDisposeNoBindingHearsASettingsChange()
    {
        // Reads the private PropertyChanged event field by reflection to count its subscribers; a
        // null field counts as zero.
        var field = typeof(VoiceSettings).GetField("PropertyChanged", BindingFlags.Instance | BindingFlags.NonPublic);
        int Listeners() => ((PropertyChangedEventHandler)field.GetValue(VoiceSettings.Instance))?.GetInvocationList().Length ?? 0;
        var before = Listeners();
        var session = VoiceSettingsBinder.CreateSession();
        session.Start();
        // Start adds exactly two handlers, and Dispose must remove both.
        Assert.Equal(before + 2, Listeners());

        session.Dispose();

        Assert.Equal(before, Listeners());
        // After disposal a setting change is made and a frame is processed; the frame must come
        // back equal to its input.
        VoiceSettings.Instance.ChannelMode = ChannelMode.High;
        var frame = Noise(0.1f);
        Assert.Equal(frame, session.Process((float[])frame.Clone()));
    }
}
