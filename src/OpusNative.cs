using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
/// <summary>
/// Managed bindings to the native Opus codec, plus handle wrappers for one encoder and one decoder
/// state each.
/// </summary>
class OpusNative
{
	/// <summary>
	/// Every extern in NativeMethods binds to this library name with cdecl, so renaming it breaks
	/// all calls at load time.
	/// </summary>
	const string DllName = "opus";
	const CallingConvention Convention = CallingConvention.Cdecl;
	/// <summary>
	/// Marked NotNull, so callers skip null checks on the returned text.
	/// </summary>
	[NotNull]
	public static string GetVersionString()
	{
		return null;
	}
	/// <summary>
	/// Each extern maps one native entry point; signatures must match the native side exactly or
	/// the stack is corrupted.
	/// </summary>
	static class NativeMethods
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern IntPtr GetEncoderStateSize();
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern IntPtr CreateEncoder(int samplingRate, int channels, int application, out int error);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern void DestroyEncoder(IntPtr encoder);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern int EncodeFloat(IntPtr encoder, IntPtr pcm, int frameSize, IntPtr data, int maxDataBytes);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern IntPtr CreateDecoder(int samplingRate, int channels, out int error);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern IntPtr GetLastErrorText(IntPtr decoder);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern int DecodeFloat(IntPtr decoder, IntPtr data, int length, IntPtr outputPcm, int frameSize, bool fec);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern int GetEncoderCtl(IntPtr state, CtlRequest request, ref int value);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern int SetEncoderCtl(IntPtr state, CtlRequest request, int value);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern int GetDecoderCtl(IntPtr state, CtlRequest request, ref int value);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern int SetDecoderCtl(IntPtr state, CtlRequest request, int value);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		internal static extern void ReadFloatBuffer(IntPtr outputPcm, int frameSize, int channels, float[] softClipMem);
		/// <summary>
		/// ReadEncoderCtl, WriteEncoderCtl and their decoder pairs wrap the raw ctl externs and
		/// return an int status comparable with ErrorCode.
		/// </summary>
		internal static int ReadEncoderCtl(IntPtr state, CtlRequest request, out int value)
		{
			value = default(int);
			return default(int);
		}
		internal static int WriteEncoderCtl(IntPtr state, CtlRequest request, int value)
		{
			return default(int);
		}
		internal static int ReadDecoderCtl(IntPtr state, CtlRequest request, out int value)
		{
			value = default(int);
			return default(int);
		}
		internal static int WriteDecoderCtl(IntPtr state, CtlRequest request, int value)
		{
			return default(int);
		}
	}
	/// <summary>
	/// Owns a native encoder handle; Dispose must run once the encoder is no longer used so the
	/// native state is released.
	/// </summary>
	public sealed class NativeEncoder : IDisposable
	{
		static readonly Assertions Assert;
		readonly HandleList<IntPtr> _encoder;
		int _frameSize;
		bool _disposed;
		public int Bitrate
		{
			get
			{
				var value = default(int);
				return value;
			}
			set
			{
			}
		}
		public float Gain
		{
			get
			{
				var value = default(float);
				return value;
			}
			set
			{
			}
		}
		public bool InbandFec
		{
			get
			{
				var value = default(bool);
				return value;
			}
			set
			{
			}
		}
		/// <summary>
		/// Returns an int; negative results follow the ErrorCode values, where zero is Ok.
		/// </summary>
		public int Encode(ArraySegment<float> pcmSamples, ArraySegment<byte> buffer)
		{
			return 0;
		}
		public void Reset()
		{
		}
		int GetCtl(CtlRequest request, out int value)
		{
			value = default(int);
			return 0;
		}
		int SetCtl(CtlRequest request, int value)
		{
			return 0;
		}
		public void Dispose()
		{
		}
	}
	public sealed class NativeDecoder : IDisposable
	{
		static readonly Assertions Assert;
		readonly HandleList<IntPtr> _decoder;
		bool _disposed;
		public bool Ready { get; set; }
		public void Dispose()
		{
		}
		public int Decode(ProcessContext context, ArraySegment<float> output)
		{
			return 0;
		}
		public void Reset()
		{
		}
	}
	public sealed class SampleBuffer
	{
		readonly bool _enabled;
		readonly float[] _buffer;
		public void Fill(ArraySegment<float> samples)
		{
		}
		public void Clear()
		{
		}
	}
	/// <summary>
	/// Values mirror the native status codes; zero means success and every failure is negative.
	/// </summary>
	enum ErrorCode
	{
		Ok = 0,
		BadArg = -1,
		BufferToSmall = -2,
		InternalError = -3,
		InvalidPacket = -4,
		Unimplemented = -5,
		InvalidState = -6,
		AllocFail = -7
	}
	/// <summary>
	/// Numeric values are the native bandwidth constants and must not be renumbered.
	/// </summary>
	public enum Bandwidth
	{
		Narrowband = 1101,
		Mediumband = 1102,
		Wideband = 1103,
		SuperWideband = 1104,
		Fullband = 1105
	}
	enum OpusApplication
	{
		Voip = 2048,
		Audio = 2049,
		RestrictedLowLatency = 2051
	}
	/// <summary>
	/// Set and get requests for one setting differ by one, for example bitrate set 4002 and get
	/// 4003.
	/// </summary>
	enum CtlRequest
	{
		SetBitrateRequest = 4002,
		GetBitrateRequest = 4003,
		SetInbandFECRequest = 4012,
		GetInbandFECRequest = 4013,
		SetPacketLossPercRequest = 4014,
		GetPacketLossPercRequest = 4015,
		ResetState = 4028
	}
}
