/*
 * Wraps Opus encoding and decoding as audio pipeline nodes. OpusEncoderNode builds a native
 * encoder whose frame size comes from ChannelOptions and whose channel count comes from
 * ChannelSource. Its Encode returns the part of the output buffer that libopus filled.
 * OpusProcessorNode hands each ProcessContext to a native decoder, and its Settings report 48000
 * Hz with the requested channels. OpusFrameNode has the same members as the encoder node but
 * copies raw float bytes instead of compressing. Both Opus nodes hold native state, so Dispose
 * must follow their last use.
 */
using System;
class OpusEncoderNode : AudioNode, IDisposable
{
	static readonly Assertions Assert;
	readonly OpusNative.NativeEncoder _encoder;
	/// <summary>
	/// Frames of 10, 20 and 40 ms, one for each of ChannelOptions.
	/// </summary>
	static readonly int[] FrameSizes = { 480, 960, 1920 };
	public const int SampleRate = 48000;
	readonly int _frameSize;
	public OpusEncoderNode(ChannelOptions options, ChannelSource source)
	{
		// The option's integer value indexes FrameSizes, so an option with value 1 gives 960
		// samples, which is 20 ms at 48000 Hz. A value outside 0 to 2 throws
		// IndexOutOfRangeException.
		_frameSize = SelectFrameSize(options);
		_encoder = new OpusNative.NativeEncoder(GetChannelCount(source), _frameSize);
	}
	public int Lookahead
	{
		get
		{
			return _encoder.Lookahead;
		}
	}
	public float PacketLoss
	{
		set
		{
			_encoder.PacketLoss = value;
		}
	}
	public int Delay
	{
		get
		{
			return _frameSize;
		}
	}
	static int SelectFrameSize(ChannelOptions options)
	{
		return FrameSizes[(int)options];
	}
	/// <summary>
	/// Tiny and Small sources are mono, Medium and Large stereo.
	/// </summary>
	public static int GetChannelCount(ChannelSource source)
	{
		// Example: Small gives 1 and Medium gives 2.
		return source > ChannelSource.Small ? 2 : 1;
	}
	public ArraySegment<byte> Encode(ArraySegment<float> samples, ArraySegment<byte> output)
	{
		var length = _encoder.Encode(samples, output);
		// A negative length is a libopus ErrorCode, for example -2 when output is too small.
		if (length < 0)
			throw new InvalidOperationException("Opus encoding failed with error " + length);
		return new ArraySegment<byte>(output.Array, output.Offset, length);
	}
	public void Reset()
	{
		_encoder.Reset();
	}
	public void Dispose()
	{
		_encoder.Dispose();
	}
}
class OpusProcessorNode : AudioClock, IDisposable
{
	readonly AudioBuffer _settings;
	readonly OpusNative.NativeDecoder _decoder;
	public OpusProcessorNode(int channels)
	{
		_settings = new AudioBuffer(OpusEncoderNode.SampleRate, channels);
		_decoder = new OpusNative.NativeDecoder(channels);
	}
	public AudioBuffer Settings
	{
		get
		{
			return _settings;
		}
	}
	public void Reset()
	{
		_decoder.Reset();
	}
	public int Process(ProcessContext context, ArraySegment<float> output)
	{
		return _decoder.Decode(context, output);
	}
	public void Dispose()
	{
		_decoder.Dispose();
	}
}
/// <summary>
/// Frame node with its own lookahead and frame size; Delay and Lookahead report sample counts for
/// pipeline timing. It encodes with the Identity codec: the samples' own bytes.
/// </summary>
class OpusFrameNode : AudioNode, IDisposable
{
	readonly int _lookahead;
	readonly int _frameSize;
	public OpusFrameNode(int frameSize, int lookahead)
	{
		_frameSize = frameSize;
		_lookahead = lookahead;
	}
	public float PacketLoss
	{
		set
		{
		}
	}
	public int Delay
	{
		get
		{
			return _frameSize;
		}
	}
	public int Lookahead
	{
		get
		{
			return _lookahead;
		}
	}
	public ArraySegment<byte> Encode(ArraySegment<float> samples, ArraySegment<byte> output)
	{
		// The count is in bytes, so 960 floats need 3840 bytes of output. BlockCopy works in byte
		// offsets, which is why the source offset is scaled as well.
		var length = samples.Count * sizeof(float);
		Buffer.BlockCopy(samples.Array, samples.Offset * sizeof(float), output.Array, output.Offset, length);
		return new ArraySegment<byte>(output.Array, output.Offset, length);
	}
	public void Reset()
	{
	}
	public void Dispose()
	{
	}
}
