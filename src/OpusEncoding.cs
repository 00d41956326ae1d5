using System;
class OpusEncoderNode : AudioNode, IDisposable
{
	static readonly Assertions Assert;
	readonly OpusNative.NativeEncoder _encoder;
	static readonly int[] FrameSizes;
	/// <summary>
	/// The encoder runs at 48000 Hz; at this rate a 960 sample frame lasts 20 ms.
	/// </summary>
	public const int SampleRate = 48000;
	readonly int _frameSize;
	public int Lookahead
	{
		get
		{
			return default(int);
		}
	}
	public float Gain
	{
		set
		{
		}
	}
	public int Delay
	{
		get
		{
			return default(int);
		}
	}
	/// <summary>
	/// Chooses the frame size in samples from the channel options, drawing on the FrameSizes table.
	/// </summary>
	static int SelectFrameSize(ChannelOptions options)
	{
		var result = default(int);
		return result;
	}
	public static int GetChannelCount(ChannelSource source)
	{
		var result = default(int);
		return result;
	}
	/// <summary>
	/// The returned segment covers only the encoded bytes written into output.
	/// </summary>
	public ArraySegment<byte> Encode(ArraySegment<float> samples, ArraySegment<byte> output)
	{
		var result = default(ArraySegment<byte>);
		return result;
	}
	public void Reset()
	{
	}
	public void Dispose()
	{
	}
}
class OpusProcessorNode : AudioClock, IDisposable
{
	readonly AudioBuffer _settings;
	public AudioBuffer Settings
	{
		get
		{
			return null;
		}
	}
	public void Reset()
	{
	}
	public int Process(ProcessContext context, ArraySegment<float> output)
	{
		var result = default(int);
		return result;
	}
	public void Dispose()
	{
	}
}
/// <summary>
/// Frame node with its own lookahead and frame size; Delay and Lookahead report sample counts for
/// pipeline timing.
/// </summary>
class OpusFrameNode : AudioNode, IDisposable
{
	readonly int _lookahead;
	readonly int _frameSize;
	public float Gain
	{
		set
		{
		}
	}
	public int Delay
	{
		get
		{
			return default(int);
		}
	}
	public int Lookahead
	{
		get
		{
			return default(int);
		}
	}
	public ArraySegment<byte> Encode(ArraySegment<float> samples, ArraySegment<byte> output)
	{
		var result = default(ArraySegment<byte>);
		return result;
	}
	public void Reset()
	{
	}
	public void Dispose()
	{
	}
}
