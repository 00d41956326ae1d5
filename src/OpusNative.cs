/*
 * Binds the libopus C library through P/Invoke and wraps its encoder and decoder state in
 * disposable classes. NativeEncoder and NativeDecoder each create one native state at 48000 Hz in
 * their constructor and throw if creation fails. Every later call then uses the handle stored at
 * index 0 of a HandleList. Settings are read and written through the variadic ctl functions as
 * integer requests. SampleBuffer runs libopus soft clipping and keeps per-channel memory from one
 * call to the next. The enums carry the integer codes libopus uses for errors, bandwidths,
 * applications and ctl requests.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
class OpusNative
{
	const string DllName = "opus";
	const CallingConvention Convention = CallingConvention.Cdecl;
	[NotNull]
	public static string GetVersionString()
	{
		// libopus returns a pointer to a static string. The text is copied into a managed string,
		// and the pointer is not freed here.
		return Marshal.PtrToStringAnsi(NativeMethods.GetVersionString());
	}
	static class NativeMethods
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_get_version_string")]
		internal static extern IntPtr GetVersionString();
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_encoder_create")]
		internal static extern IntPtr CreateEncoder(int samplingRate, int channels, int application, out int error);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_encoder_destroy")]
		internal static extern void DestroyEncoder(IntPtr encoder);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_encode_float")]
		internal static extern int EncodeFloat(IntPtr encoder, IntPtr pcm, int frameSize, IntPtr data, int maxDataBytes);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_decoder_create")]
		internal static extern IntPtr CreateDecoder(int samplingRate, int channels, out int error);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_decoder_destroy")]
		internal static extern void DestroyDecoder(IntPtr decoder);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_decode_float")]
		internal static extern int DecodeFloat(IntPtr decoder, IntPtr data, int length, IntPtr outputPcm, int frameSize, bool fec);
		/// <summary>
		/// opus_encoder_ctl is variadic, so it gets two bindings. Get requests pass a pointer to an
		/// int through ref, and set requests pass the int by value. The decoder bindings follow the
		/// same pattern.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_encoder_ctl")]
		internal static extern int GetEncoderCtl(IntPtr state, CtlRequest request, ref int value);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_encoder_ctl")]
		internal static extern int SetEncoderCtl(IntPtr state, CtlRequest request, int value);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_decoder_ctl")]
		internal static extern int GetDecoderCtl(IntPtr state, CtlRequest request, ref int value);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_decoder_ctl")]
		internal static extern int SetDecoderCtl(IntPtr state, CtlRequest request, int value);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport(DllName, CallingConvention = Convention, EntryPoint = "opus_pcm_soft_clip")]
		internal static extern void SoftClip(IntPtr outputPcm, int frameSize, int channels, float[] softClipMem);
		internal static int ReadEncoderCtl(IntPtr state, CtlRequest request, out int value)
		{
			// Zeroing the value first means callers read 0 if the native call writes nothing, for
			// example when it returns an error.
			value = default(int);
			return GetEncoderCtl(state, request, ref value);
		}
		internal static int WriteEncoderCtl(IntPtr state, CtlRequest request, int value)
		{
			return SetEncoderCtl(state, request, value);
		}
		internal static int ReadDecoderCtl(IntPtr state, CtlRequest request, out int value)
		{
			value = default(int);
			return GetDecoderCtl(state, request, ref value);
		}
		internal static int WriteDecoderCtl(IntPtr state, CtlRequest request, int value)
		{
			return SetDecoderCtl(state, request, value);
		}
	}
	public sealed class NativeEncoder : IDisposable
	{
		static readonly Assertions Assert;
		readonly HandleList<IntPtr> _encoder;
		/// <summary>
		/// Samples per channel in each frame that Encode passes to libopus. Callers must supply
		/// that many samples times the channel count.
		/// </summary>
		int _frameSize;
		bool _disposed;
		/// <summary>
		/// An encoder at 48000 Hz for voice, taking frames of frameSize samples per channel.
		/// </summary>
		public NativeEncoder(int channels, int frameSize)
		{
			int error;
			// The Voip application tunes the encoder for speech.
			var encoder = NativeMethods.CreateEncoder(OpusEncoderNode.SampleRate, channels, (int)OpusApplication.Voip, out error);
			if (error != (int)ErrorCode.Ok)
				throw new InvalidOperationException("opus_encoder_create failed: " + (ErrorCode)error);
			_encoder = new HandleList<IntPtr> { encoder };
			_frameSize = frameSize;
		}
		public int Bitrate
		{
			get
			{
				var value = default(int);
				GetCtl(CtlRequest.GetBitrateRequest, out value);
				return value;
			}
			set
			{
				SetCtl(CtlRequest.SetBitrateRequest, value);
			}
		}
		/// <summary>
		/// From 0 to 1: the share of packets that the encoder expects to be lost.
		/// </summary>
		public float PacketLoss
		{
			get
			{
				var value = default(int);
				GetCtl(CtlRequest.GetPacketLossPercRequest, out value);
				// libopus stores a whole percentage, so a stored 15 reads back as 0.15.
				return value / 100f;
			}
			set
			{
				// Math.Round uses round-half-to-even, so 0.125 becomes 12.5 and then 12, while
				// 0.135 becomes 14.
				SetCtl(CtlRequest.SetPacketLossPercRequest, (int)Math.Round(value * 100));
			}
		}
		public bool InbandFec
		{
			get
			{
				var value = default(int);
				GetCtl(CtlRequest.GetInbandFECRequest, out value);
				return value != 0;
			}
			set
			{
				SetCtl(CtlRequest.SetInbandFECRequest, value ? 1 : 0);
			}
		}
		/// <summary>
		/// The samples per channel that the encoder holds back before its output starts.
		/// </summary>
		public int Lookahead
		{
			get
			{
				var value = default(int);
				GetCtl(CtlRequest.GetLookaheadRequest, out value);
				return value;
			}
		}
		public unsafe int Encode(ArraySegment<float> pcmSamples, ArraySegment<byte> buffer)
		{
			// fixed pins both arrays so the garbage collector cannot move them during the native
			// call. buffer.Count caps how many bytes libopus may write.
			fixed (float* pcm = &pcmSamples.Array[pcmSamples.Offset])
			fixed (byte* data = &buffer.Array[buffer.Offset])
				return NativeMethods.EncodeFloat(_encoder[0], (IntPtr)pcm, _frameSize, (IntPtr)data, buffer.Count);
		}
		public void Reset()
		{
			// The ResetState request takes no argument in libopus, so the 0 only fills the
			// binding's parameter.
			SetCtl(CtlRequest.ResetState, 0);
		}
		int GetCtl(CtlRequest request, out int value)
		{
			return NativeMethods.ReadEncoderCtl(_encoder[0], request, out value);
		}
		int SetCtl(CtlRequest request, int value)
		{
			return NativeMethods.WriteEncoderCtl(_encoder[0], request, value);
		}
		public void Dispose()
		{
			// The flag stops a second Dispose from destroying the native state twice. Other
			// members do not check it, so Dispose must come after the last Encode, Reset or ctl
			// call.
			if (_disposed)
				return;
			_disposed = true;
			NativeMethods.DestroyEncoder(_encoder[0]);
		}
	}
	public sealed class NativeDecoder : IDisposable
	{
		static readonly Assertions Assert;
		readonly HandleList<IntPtr> _decoder;
		readonly int _channels;
		bool _disposed;
		public bool Ready { get; set; }
		/// <summary>
		/// A decoder producing 48000 Hz samples in the given number of channels.
		/// </summary>
		public NativeDecoder(int channels)
		{
			int error;
			var decoder = NativeMethods.CreateDecoder(OpusEncoderNode.SampleRate, channels, out error);
			if (error != (int)ErrorCode.Ok)
				throw new InvalidOperationException("opus_decoder_create failed: " + (ErrorCode)error);
			_decoder = new HandleList<IntPtr> { decoder };
			_channels = channels;
			Ready = true;
		}
		public void Dispose()
		{
			if (_disposed)
				return;
			_disposed = true;
			NativeMethods.DestroyDecoder(_decoder[0]);
		}
		/// <summary>
		/// Decodes the context's packet into output, or conceals it where the packet was lost;
		/// returns the samples written per channel, or a negative ErrorCode.
		/// </summary>
		public unsafe int Decode(ProcessContext context, ArraySegment<float> output)
		{
			// A lost packet leaves an empty segment, and so a null pointer for libopus to conceal.
			var packet = context.Packet.GetValueOrDefault();
			// Pinning a null or empty array yields a null pointer, and adding the offset of 0
			// keeps it null.
			fixed (float* pcm = &output.Array[output.Offset])
			fixed (byte* data = packet.Array)
				return NativeMethods.DecodeFloat(_decoder[0], (IntPtr)(data + packet.Offset), packet.Count, (IntPtr)pcm, output.Count / _channels, false);
		}
		public void Reset()
		{
			// Clears the decoder's history so the next packet decodes as if the stream had just
			// started.
			NativeMethods.WriteDecoderCtl(_decoder[0], CtlRequest.ResetState, 0);
		}
	}
	/// <summary>
	/// Soft-clips samples into [-1, 1], carrying each channel's clipping state from one call to the
	/// next.
	/// </summary>
	public sealed class SampleBuffer
	{
		readonly bool _enabled;
		/// <summary>
		/// Holds one float per channel, the soft-clip memory that libopus updates in place on each
		/// call. Its length also serves as the channel count.
		/// </summary>
		readonly float[] _buffer;
		public SampleBuffer(int channels, bool enabled)
		{
			_buffer = new float[channels];
			_enabled = enabled;
		}
		public unsafe void Clip(ArraySegment<float> samples)
		{
			if (!_enabled)
				return;
			fixed (float* pcm = &samples.Array[samples.Offset])
				NativeMethods.SoftClip((IntPtr)pcm, samples.Count / _buffer.Length, _buffer.Length, _buffer);
		}
		public void Clear()
		{
			// Zeroing the memory makes the next Clip behave as if no earlier samples had been
			// clipped.
			Array.Clear(_buffer, 0, _buffer.Length);
		}
	}
	/// <summary>
	/// These mirror the libopus error codes. Casting to this enum makes exception messages show a
	/// name rather than a bare number.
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
	public enum Bandwidth
	{
		Narrowband = 1101,
		Mediumband = 1102,
		Wideband = 1103,
		SuperWideband = 1104,
		Fullband = 1105
	}
	/// <summary>
	/// Application codes passed to opus_encoder_create. Only Voip is used here.
	/// </summary>
	enum OpusApplication
	{
		Voip = 2048,
		Audio = 2049,
		RestrictedLowLatency = 2051
	}
	/// <summary>
	/// libopus ctl request codes. Each set request is the even number directly before its matching
	/// get request.
	/// </summary>
	enum CtlRequest
	{
		SetBitrateRequest = 4002,
		GetBitrateRequest = 4003,
		SetInbandFECRequest = 4012,
		GetInbandFECRequest = 4013,
		SetPacketLossPercRequest = 4014,
		GetPacketLossPercRequest = 4015,
		GetLookaheadRequest = 4027,
		ResetState = 4028
	}
}
