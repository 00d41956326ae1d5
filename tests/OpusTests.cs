/*
 * Checks the Opus encoding layer: a round trip through the encoder and processor nodes, how
 * bitrate affects packet size, loss concealment, reading back encoder settings, the version text,
 * soft clipping, rejection of an unsupported frame size, and a frame node that packs raw sample
 * bytes. Tone makes a 440 Hz sine at 48 kHz. Packet gives each encode a fresh 4000-byte buffer to
 * write into.
 */
using System;
using System.Linq;
using Xunit;

public class OpusTests
{
    private static float[] Tone(int count, float amplitude = 0.5f)
    {
        return Enumerable.Range(0, count).Select(i => amplitude * (float)Math.Sin(2 * Math.PI * 440 * i / 48000)).ToArray();
    }

    private static ArraySegment<byte> Packet()
    {
        return new ArraySegment<byte>(new byte[4000]);
    }

    [Fact]
    public void ToneEncodedFrameByFrameDecodesCloseToTheInput()
    {
        var input = Tone(960 * 25);
        var output = new float[input.Length];
        using (AudioNode encoder = new OpusEncoderNode(ChannelOptions.Medium, ChannelSource.Small))
        using (AudioClock decoder = new OpusProcessorNode(1))
        {
            // Frames are taken at the encoder's Delay size, and each decoded frame is written at
            // the same offset in output. The two arrays therefore line up apart from the codec
            // delay.
            var frame = encoder.Delay;
            for (var offset = 0; offset < input.Length; offset += frame)
            {
                var packet = encoder.Encode(new ArraySegment<float>(input, offset, frame), Packet());
                Assert.Equal(frame, decoder.Process(new ProcessContext(packet), new ArraySegment<float>(output, offset, frame)));
            }

            Assert.Equal(48000, decoder.Settings.SampleRate);
            Assert.Equal(1, decoder.Settings.Channels);
            var delay = encoder.Lookahead;
            Assert.InRange(delay, 1, 960);
            // Lined up within a few samples of the reported delay, the waveform comes back.
            var error = Enumerable.Range(delay - 5, 11).Min(d => Enumerable.Range(4800, 9600).Average(i => Math.Abs(output[i + d] - input[i])));
            Assert.InRange(error, 0, 0.02);
        }
    }

    [Fact]
    public void HigherBitrateGivesLargerPackets()
    {
        var input = Tone(960 * 10);
        // Size encodes ten 960-sample frames with a new encoder at the given bitrate and sums the
        // returned byte counts.
        int Size(int bitrate)
        {
            using (var encoder = new OpusNative.NativeEncoder(1, 960) { Bitrate = bitrate })
                return Enumerable.Range(0, 10).Sum(i => encoder.Encode(new ArraySegment<float>(input, i * 960, 960), Packet()));
        }

        // 64 kbit/s must give more than twice the bytes of 12 kbit/s.
        Assert.True(Size(64000) > Size(12000) * 2);
    }

    [Fact]
    public void LostPacketIsConcealed()
    {
        var input = Tone(960 * 5);
        var output = new float[960];
        using (var encoder = new OpusNative.NativeEncoder(1, 960))
        using (var decoder = new OpusNative.NativeDecoder(1))
        {
            // Five real packets are decoded first, so the decoder has signal history to conceal
            // from.
            for (var i = 0; i < 5; i++)
            {
                var packet = Packet();
                var length = encoder.Encode(new ArraySegment<float>(input, i * 960, 960), packet);
                decoder.Decode(new ProcessContext(packet.Slice(0, length)), new ArraySegment<float>(output));
            }

            // output is cleared, so any sound after the null-packet decode comes from concealment,
            // which still returns a full 960 samples.
            Array.Clear(output);
            Assert.Equal(960, decoder.Decode(new ProcessContext(null), new ArraySegment<float>(output)));
            Assert.True(output.Max(Math.Abs) > 0.05f);
        }
    }

    [Fact]
    public void CtlValuesAreReadBack()
    {
        using (var encoder = new OpusNative.NativeEncoder(2, 960))
        {
            // Each setter is read back. PacketLoss is given as the fraction 0.25 and compared
            // exactly.
            encoder.Bitrate = 24000;
            encoder.InbandFec = true;
            encoder.PacketLoss = 0.25f;

            Assert.Equal(24000, encoder.Bitrate);
            Assert.True(encoder.InbandFec);
            Assert.Equal(0.25f, encoder.PacketLoss);

            // Turning InbandFec off is read back as well, so the getter must report the current
            // value both ways.
            encoder.InbandFec = false;
            Assert.False(encoder.InbandFec);
        }
    }

    [Fact]
    public void VersionTextNamesLibopus()
    {
        Assert.StartsWith("libopus", OpusNative.GetVersionString());
    }

    [Fact]
    public void SoftClipKeepsLoudSamplesWithinRange()
    {
        // Amplitude 3 drives the tone well past ±1. After Clip, which works in place on the array,
        // every sample must lie in [-1, 1] while the peak stays above 0.9.
        var samples = Tone(960, 3f);
        var buffer = new OpusNative.SampleBuffer(1, true);

        buffer.Clip(new ArraySegment<float>(samples));

        Assert.All(samples, s => Assert.InRange(s, -1f, 1f));
        Assert.True(samples.Max() > 0.9f);
    }

    [Fact]
    public void FrameOfASizeOpusDoesNotTakeGivesANegativeError()
    {
        // 100 samples is not a frame length Opus accepts at 48 kHz, so Encode returns a negative
        // error code instead of a byte count.
        using (var encoder = new OpusNative.NativeEncoder(1, 100))
            Assert.True(encoder.Encode(new ArraySegment<float>(new float[100]), Packet()) < 0);
    }

    [Fact]
    public void FrameNodeEncodesTheSamplesOwnBytes()
    {
        // 480 floats fill 1920 bytes of the packet. Copying packet.Count bytes back must reproduce
        // the input exactly, and Delay and Lookahead report the constructor arguments.
        var samples = Tone(480);
        AudioNode node = new OpusFrameNode(480, 120);

        var packet = node.Encode(new ArraySegment<float>(samples), Packet());

        var decoded = new float[480];
        Buffer.BlockCopy(packet.Array, packet.Offset, decoded, 0, packet.Count);
        Assert.Equal(samples, decoded);
        Assert.Equal(480, node.Delay);
        Assert.Equal(120, node.Lookahead);
    }
}
