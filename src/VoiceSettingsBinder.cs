/*
 * Runs captured voice frames through two native speexdsp preprocessor states in turn, both
 * configured from the shared VoiceSettings. The first suppresses noise, removes reverberation and
 * detects voice; the second applies only automatic gain. OnStart builds both bindings and OnStop
 * releases them, so ProcessSamples and ComputeLevel need a started channel. Each binding listens
 * to VoiceSettings.Instance.PropertyChanged and pushes changed values into its native state.
 * Setting Muted defers a rebuild of both states to the next frame, and each stage's RMS ratio is
 * stored in StageGains. The file also declares an activation enum and interfaces for voice capture
 * and player tracking.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Dissonance.Config;
#nullable enable

/// <summary>
/// Only CreateSession constructs it, and it always passes processingEnabled as true.
/// </summary>
internal class VoiceSettingsBinder : ChannelBase2
{
    private static readonly Assertions Log;

    /// <summary>
    /// Guards OnStart and OnStop, so repeated calls neither build a second pair of bindings nor
    /// dispose one twice.
    /// </summary>
    private bool _running;

    /// <summary>
    /// When false, ProcessSamples still performs a pending flush but leaves the samples untouched.
    /// </summary>
    private readonly bool _processingEnabled;

    private VoiceSettingsBinder.SettingsBinding _settingsBinding;

    private VoiceSettingsBinder.ValueBinding _valueBinding;

    /// <summary>
    /// Set by the Muted setter and cleared at the start of the next ProcessSamples, which then
    /// rebuilds both native states.
    /// </summary>
    private bool _pendingFlush;

    /// <summary>
    /// Frames hold this many mono samples at this rate.
    /// </summary>
    internal const int FrameSize = 480;

    /// <summary>
    /// With FrameSize this gives 48000 / 480 = 100 frames per second, so each frame covers 10 ms.
    /// </summary>
    internal const int SampleRate = 48000;

    private VoiceSettingsBinder(bool processingEnabled)
    {
        _processingEnabled = processingEnabled;
        // Index 0 holds the settings stage's gain and index 1 the gain stage's.
        StageGains = new float[2];
    }

    protected override bool IsReady
    {
        get
        {
            // Both bindings exist only between OnStart and OnStop.
            return _settingsBinding != null && _valueBinding != null;
        }
    }

    public override bool Muted
    {
        set 
        {
            base.Muted = value;
            _pendingFlush = true;
        }
    }

    protected override void OnStop()
    {
        if (!_running)
            return;
        _running = false;
        _settingsBinding.Dispose();
        _valueBinding.Dispose();
        _settingsBinding = null;
        _valueBinding = null;
    }

    public override void Dispose()
    {
        // Delegates to OnStop, so disposing an already stopped channel does nothing.
        OnStop();
    }

    protected override void OnStart()
    {
        if (_running)
            return;
        _settingsBinding = new SettingsBinding();
        _valueBinding = new ValueBinding();
        _running = true;
    }

    protected override void ProcessSamples(float[] samples)
    {
        if (_pendingFlush)
        {
            _pendingFlush = false;
            // The flush runs before the processingEnabled check, so it happens even when
            // processing is off.
            _settingsBinding.Flush();
            _valueBinding.Flush();
        }

        if (!_processingEnabled)
            return;

        // Neither binding reads the frame object; it is only passed along.
        var frame = new VoiceContracts.AudioFrame();
        var input = Rms(samples);
        // Works in place: samples is both input and output. When Muted, TryProcess zeros the
        // buffer and IsVoice becomes false.
        IsVoice = _settingsBinding.TryProcess(frame, samples, samples, samples.Length, Muted);
        // Measured between the two stages so each stage gets its own gain ratio.
        var cleaned = Rms(samples);
        _valueBinding.Process(frame, samples, samples);

        // A tiny floor keeps a silent frame's gain at 1.
        StageGains[0] = (cleaned + 1e-9f) / (input + 1e-9f);
        // If the gain stage is inactive it copies the samples unchanged, so this ratio comes out
        // at 1.
        StageGains[1] = (Rms(samples) + 1e-9f) / (cleaned + 1e-9f);
    }

    internal static VoiceContracts.IVoiceSession CreateSession()
    {
        return new VoiceSettingsBinder(true);
    }

    internal int ComputeLevel(float[] samples)
    {
        // _valueBinding is null before OnStart and after OnStop.
        return _valueBinding.MeasureLevel(samples);
    }

    private static float Rms(float[] samples)
    {
        var sum = 0.0;
        foreach (var sample in samples)
            sum += sample * sample;
        // An empty array divides 0 by 0 and yields NaN.
        return (float)Math.Sqrt(sum / samples.Length);
    }

    /// <summary>
    /// Runs one frame through a preprocessor state, which works on FrameSize 16 bit samples; true
    /// where the state reports voice.
    /// </summary>
    private static bool Run(IntPtr handle, float[] input, float[] output, int sampleCount)
    {
        // sampleCount must not exceed FrameSize; a shorter frame leaves the rest of pcm zero for
        // the native run.
        var pcm = new short[FrameSize];
        for (var i = 0; i < sampleCount; i++)
            pcm[i] = (short)Math.Clamp(input[i] * short.MaxValue, short.MinValue, short.MaxValue);
        // The native call rewrites pcm in place, and a nonzero result marks the frame as voice.
        var voice = NativeMethods.Run(handle, pcm) != 0;
        for (var i = 0; i < sampleCount; i++)
            output[i] = pcm[i] / (float)short.MaxValue;
        return voice;
    }

    private static void Subscribe(List<PropertyChangedEventHandler> subscriptions, PropertyChangedEventHandler handler)
    {
        // The handler is recorded so Unsubscribe can remove the same delegate instance, which a
        // lambda could not otherwise be.
        subscriptions.Add(handler);
        VoiceSettings.Instance.PropertyChanged += handler;
    }

    private static void Unsubscribe(List<PropertyChangedEventHandler> subscriptions)
    {
        foreach (var handler in subscriptions)
            VoiceSettings.Instance.PropertyChanged -= handler;
        subscriptions.Clear();
    }

    private static void ReleaseAll(HandleList<IntPtr> handles)
    {
        // Destroys every handle and empties the list, so ResetState can add a fresh handle at
        // index 0.
        foreach (var handle in handles)
            SettingsBinding.ReleaseHandle(handle);
        handles.Clear();
    }

    static VoiceSettingsBinder()
    {
    }

    internal sealed class SettingsBinding : IDisposable
    {
        private readonly HandleList<IntPtr> _handles;

        private readonly List<PropertyChangedEventHandler> _subscriptions;

        private readonly bool _ownsHandles;

        private ChannelMode _channelMode;

        private DenoiseMode _denoiseMode;

        private CodecSetting _codec;

        private ThresholdSetting _threshold;

        public SettingsBinding()
        {
            _handles = new HandleList<IntPtr>();
            _subscriptions = new List<PropertyChangedEventHandler>();
            _ownsHandles = true;
            ResetState();
            // Passes false so that only an actual change triggers native calls. The subscription
            // comes after ResetState, so a handle already exists when the first event arrives.
            Subscribe(_subscriptions, (sender, args) => ApplySettings(false));
        }

        private IntPtr Handle
        {
            // ResetState keeps exactly one handle in the list.
            get { return _handles[0]; }
        }

        /// <summary>
        /// Disabled turns noise suppression off; each level above it suppresses 15 dB more.
        /// </summary>
        private ChannelMode CurrentChannelMode
        {
            get
            {
                return _channelMode;
            }
            set
            {
                _channelMode = value;
                NativeMethods.Control(Handle, Request.SetDenoise, value == ChannelMode.Disabled ? 0 : 1);
                // Example: an enum value of 2 sets -15 × 3 = -45.
                NativeMethods.Control(Handle, Request.SetNoiseSuppress, -15 * ((int)value + 1));
            }
        }

        /// <summary>
        /// The more sensitive, the lower the probability from which a frame counts as voice.
        /// </summary>
        private DenoiseMode CurrentDenoiseMode
        {
            get
            {
                return _denoiseMode;
            }
            set
            {
                _denoiseMode = value;
                // Example: a value of 1 sets 60 and a value of 3 sets 20.
                NativeMethods.Control(Handle, Request.SetProbStart, 80 - 20 * (int)value);
            }
        }

        /// <summary>
        /// Disabled leaves reverberation; every other level removes it.
        /// </summary>
        private CodecSetting CurrentCodec
        {
            get
            {
                return _codec;
            }
            set
            {
                _codec = value;
                NativeMethods.Control(Handle, Request.SetDereverb, value == CodecSetting.Disabled ? 0 : 1);
            }
        }

        /// <summary>
        /// The probability that voice, once detected, must keep to go on counting as voice.
        /// </summary>
        private ThresholdSetting CurrentThreshold
        {
            get
            {
                return _threshold;
            }
            set
            {
                _threshold = value;
                // Example: a value of 0 sets 15 and a value of 2 sets 55.
                NativeMethods.Control(Handle, Request.SetProbContinue, 15 + 20 * (int)value);
            }
        }

        public bool TryProcess(VoiceContracts.AudioFrame frame, float[] input, float[] output, int sampleCount, bool isSilent)
        {
            if (isSilent)
            {
                // The muted path never touches the native state.
                Array.Clear(output, 0, sampleCount);
                return false;
            }
            return Run(Handle, input, output, sampleCount);
        }

        public void Flush()
        {
            ResetState();
        }

        /// <summary>
        /// Static so ValueBinding can create its state with the same frame size and rate.
        /// </summary>
        internal static IntPtr CreateHandle()
        {
            return NativeMethods.CreateState(FrameSize, SampleRate);
        }

        internal static void ReleaseHandle(IntPtr handle)
        {
            NativeMethods.DestroyState(handle);
        }

        private bool ApplySettings(bool force = true)
        {
            var settings = VoiceSettings.Instance;
            // ResetState relies on the default force of true, because a new handle starts with its
            // own defaults rather than the cached values.
            var changed = force
                || CurrentChannelMode != settings.ChannelMode
                || CurrentDenoiseMode != settings.DenoiseMode
                || CurrentCodec != settings.CodecSetting
                || CurrentThreshold != settings.ThresholdSetting;
            if (changed)
            {
                // Once any value differs, all four are reassigned and each setter makes its own
                // native call.
                CurrentChannelMode = settings.ChannelMode;
                CurrentDenoiseMode = settings.DenoiseMode;
                CurrentCodec = settings.CodecSetting;
                CurrentThreshold = settings.ThresholdSetting;
            }
            return changed;
        }

        private void ResetState()
        {
            ReleaseAll(_handles);
            _handles.Add(CreateHandle());
            // Voice detection is enabled before the settings apply their probability values.
            NativeMethods.Control(Handle, Request.SetVad, 1);
            ApplySettings();
        }

        public void Dispose()
        {
            Unsubscribe(_subscriptions);
            // The constructor always sets _ownsHandles to true, so the handles are released here.
            if (_ownsHandles)
                ReleaseAll(_handles);
        }
    }

    internal sealed class ValueBinding : IDisposable
    {
        private bool _isActive;

        /// <summary>
        /// Cached copy of VoiceSettings.Instance.Level as of the last ApplyLevel call.
        /// </summary>
        private float _level;

        private readonly HandleList<IntPtr> _handles;

        private readonly List<PropertyChangedEventHandler> _subscriptions;

        public ValueBinding()
        {
            _handles = new HandleList<IntPtr>();
            _subscriptions = new List<PropertyChangedEventHandler>();
            ResetState();
            Subscribe(_subscriptions, (sender, args) => ApplyLevel());
        }

        private bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
            }
        }

        public void Flush()
        {
            ResetState();
        }

        /// <summary>
        /// Brings the frame toward the level while active; passes it through unchanged while not.
        /// </summary>
        public void Process(VoiceContracts.AudioFrame frame, float[] input, float[] output)
        {
            if (IsActive)
                Run(_handles[0], input, output, input.Length);
            else
                Array.Copy(input, output, input.Length);
        }

        /// <summary>
        /// The frame's root mean square level in dB of full scale, down to -100.
        /// </summary>
        public int MeasureLevel(float[] samples)
        {
            // The 1e-5 floor gives 20 × log10(1e-5) = -100. RMS 0.1 gives -20, and full scale 1.0
            // gives 0.
            return (int)Math.Round(20 * Math.Log10(Math.Max(Rms(samples), 1e-5)));
        }

        private void ApplyLevel()
        {
            _level = VoiceSettings.Instance.Level;
            // Multiplied by short.MaxValue because the state works on 16 bit samples; for example,
            // 0.25 becomes 8191.75.
            NativeMethods.Control(_handles[0], Request.SetAgcLevel, _level * short.MaxValue);
            // A level of zero or below turns the stage into a plain copy.
            IsActive = _level > 0;
        }

        /// <summary>
        /// A fresh state that does automatic gain alone.
        /// </summary>
        private void ResetState()
        {
            ReleaseAll(_handles);
            _handles.Add(SettingsBinding.CreateHandle());
            // Noise suppression is turned off and gain control on, so this state leaves denoising
            // to SettingsBinding.
            NativeMethods.Control(_handles[0], Request.SetDenoise, 0);
            NativeMethods.Control(_handles[0], Request.SetAgc, 1);
            ApplyLevel();
        }

        public void Dispose()
        {
            Unsubscribe(_subscriptions);
            ReleaseAll(_handles);
        }
    }

    /// <summary>
    /// The speex_preprocess_ctl requests that the bindings make.
    /// </summary>
    private enum Request
    {
        SetDenoise = 0,
        SetAgc = 2,
        SetVad = 4,
        SetAgcLevel = 6,
        SetDereverb = 8,
        SetProbStart = 14,
        SetProbContinue = 16,
        SetNoiseSuppress = 18
    }

    /// <summary>
    /// Bindings to the preprocessor of the native libspeexdsp.
    /// </summary>
    private static class NativeMethods
    {
        /// <summary>
        /// The loader resolves this name to the platform's library file at run time.
        /// </summary>
        const string DllName = "speexdsp";
        const CallingConvention Convention = CallingConvention.Cdecl;

        [DllImport(DllName, CallingConvention = Convention, EntryPoint = "speex_preprocess_state_init")]
        internal static extern IntPtr CreateState(int frameSize, int samplingRate);
        [DllImport(DllName, CallingConvention = Convention, EntryPoint = "speex_preprocess_state_destroy")]
        internal static extern void DestroyState(IntPtr state);
        [DllImport(DllName, CallingConvention = Convention, EntryPoint = "speex_preprocess_run")]
        internal static extern int Run(IntPtr state, short[] samples);
        [DllImport(DllName, CallingConvention = Convention, EntryPoint = "speex_preprocess_ctl")]
        static extern int Ctl(IntPtr state, Request request, ref int value);
        [DllImport(DllName, CallingConvention = Convention, EntryPoint = "speex_preprocess_ctl")]
        static extern int Ctl(IntPtr state, Request request, ref float value);

        internal static int Control(IntPtr state, Request request, int value)
        {
            // The value is a by-value parameter passed on by reference, so the caller's variable
            // is never changed. The native result is returned, and the callers here ignore it.
            return Ctl(state, request, ref value);
        }

        internal static int Control(IntPtr state, Request request, float value)
        {
            return Ctl(state, request, ref value);
        }
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ByteStringHelper
{
    /// <summary>
    /// Returns null for every input and ignores both arrays.
    /// </summary>
    public static string CombineToString(byte[] first, byte[] second)
    {
        return null;
    }
}

/// <summary>
/// Members take the default numbering from 0, so None is 0.
/// </summary>
public enum ActivationMode
{
    None,
    VoiceActivation,
    PushToTalk,
    Open
}

public interface IVoiceCapture
{
    bool IsCaptureActive
    {
        get;
    }

    [CanBeNull]
    string SessionId
    {
        get;
    }

    TimeSpan Elapsed
    {
        get;
    }

    /// <summary>
    /// According to the annotations, deviceName may be null and the returned buffer may be null.
    /// </summary>
    [CanBeNull]
    AudioBuffer StartCapture([CanBeNull] string deviceName);

    void StopCapture();

    /// <summary>
    /// According to the annotations, subscriber must not be null here or in Unsubscribe.
    /// </summary>
    void Subscribe([NotNull] AudioSink subscriber);

    bool Unsubscribe([NotNull] AudioSink subscriber);

    bool UpdateSubscribers();
}

public interface IPlayerTracker
{
    event Action<PeerEventArgs> PlayerJoined;

    event Action<PeerEventArgs> PlayerLeft;

    /// <summary>
    /// This event carries two PeerEventArgs values, unlike the join and leave events, which carry
    /// one.
    /// </summary>
    event Action<PeerEventArgs, PeerEventArgs> PlayerChanged;

    ReadOnlyCollection<PeerEventArgs> Players
    {
        get;
    }
    /// <summary>
    /// Settable as well as readable, unlike the other members.
    /// </summary>
    bool IsTracking
    {
        get;
        set;
    }
}
