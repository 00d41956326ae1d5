using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Dissonance.Config;
#nullable enable

internal class VoiceSettingsBinder : ChannelBase2
{
    private static readonly Assertions Log;

    private bool _running;

    /// <summary>
    /// Readonly, so processing is fixed for the binder's lifetime; only _running and _pendingFlush
    /// change.
    /// </summary>
    private readonly bool _processingEnabled;

    private VoiceSettingsBinder.SettingsBinding _settingsBinding;

    private VoiceSettingsBinder.ValueBinding _valueBinding;

    private bool _pendingFlush;

    protected override bool IsReady
    {
        get
        {
            return default(bool);
        }
    }

    public override bool Muted
    {
        set 
        {
        }
    }

    protected override void OnStop()
    {
    }

    public override void Dispose()
    {
    }

    protected override void OnStart()
    {
    }

    protected override void ProcessSamples(float[] samples)
    {
    }

    internal static VoiceContracts.IVoiceSession CreateSession()
    {
        return default(VoiceContracts.IVoiceSession);
    }

    internal int ComputeLevel(float[] samples)
    {
        return default(int);
    }

    static VoiceSettingsBinder()
    {
    }

    internal sealed class SettingsBinding : IDisposable
    {
        /// <summary>
        /// Native handles and the property-change subscriptions below are held together so one
        /// Dispose can release both.
        /// </summary>
        private readonly HandleList<IntPtr> _handles;

        private readonly List<PropertyChangedEventHandler> _subscriptions;

        /// <summary>
        /// Readonly, so whether this binding owns its handles is fixed when it is constructed.
        /// </summary>
        private readonly bool _ownsHandles;

        private ChannelMode _channelMode;

        private DenoiseMode _denoiseMode;

        private CodecSetting _codec;

        private ThresholdSetting _threshold;

        private ChannelMode CurrentChannelMode
        {
            get
            {
                return default(ChannelMode);
            }
            set
            {
            }
        }

        private DenoiseMode CurrentDenoiseMode
        {
            get
            {
                return default(DenoiseMode);
            }
            set
            {
            }
        }

        private CodecSetting CurrentCodec
        {
            get
            {
                return default(CodecSetting);
            }
            set
            {
            }
        }

        private ThresholdSetting CurrentThreshold
        {
            get
            {
                return default(ThresholdSetting);
            }
            set
            {
            }
        }

        /// <summary>
        /// The sample count is passed apart from the arrays, so it need not equal their length.
        /// </summary>
        public bool TryProcess(VoiceContracts.AudioFrame frame, float[] input, float[] output, int sampleCount, bool isSilent)
        {
            return default(bool);
        }

        public void Flush()
        {
        }

        private IntPtr CreateHandle()
        {
            return default(IntPtr);
        }

        private void ReleaseHandle(IntPtr handle)
        {
        }

        /// <summary>
        /// With no argument, force is true; callers wanting a lighter update must pass false
        /// explicitly.
        /// </summary>
        private bool ApplySettings(bool force = true)
        {
            return default(bool);
        }

        private void ResetState()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Keeps its own handle and subscription lists apart from SettingsBinding, and is disposed
    /// separately.
    /// </summary>
    internal sealed class ValueBinding : IDisposable
    {
        private bool _isActive;

        private float _level;

        private readonly HandleList<IntPtr> _handles;

        private readonly List<PropertyChangedEventHandler> _subscriptions;

        private bool IsActive
        {
            get
            {
                return default(bool);
            }
            set
            {
            }
        }

        public void Flush()
        {
        }

        public void Process(VoiceContracts.AudioFrame frame, float[] input, float[] output)
        {
        }

        public int MeasureLevel(float[] samples)
        {
            return default(int);
        }

        private void ResetState()
        {
        }

        public void Dispose()
        {
        }
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ByteStringHelper
{
    public static string CombineToString(byte[] first, byte[] second)
    {
        return null;
    }
}

public enum ActivationMode
{
    /// <summary>
    /// None is the zero value, so a default or unset ActivationMode reads as None.
    /// </summary>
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
    /// Both the device name and the returned buffer may be null, so callers must check the result
    /// before using it.
    /// </summary>
    [CanBeNull]
    AudioBuffer StartCapture([CanBeNull] string deviceName);

    void StopCapture();

    /// <summary>
    /// The subscriber must not be null, per its NotNull annotation.
    /// </summary>
    void Subscribe([NotNull] AudioSink subscriber);

    /// <summary>
    /// Returns a bool, unlike Subscribe, so callers can tell whether the subscriber was actually
    /// removed.
    /// </summary>
    bool Unsubscribe([NotNull] AudioSink subscriber);

    bool UpdateSubscribers();
}

public interface IPlayerTracker
{
    event Action<PeerEventArgs> PlayerJoined;

    event Action<PeerEventArgs> PlayerLeft;

    /// <summary>
    /// Carries two PeerEventArgs, one for each of the pair involved in the change.
    /// </summary>
    event Action<PeerEventArgs, PeerEventArgs> PlayerChanged;

    /// <summary>
    /// Callers get a read-only view; changes to the player set arrive through the events above.
    /// </summary>
    ReadOnlyCollection<PeerEventArgs> Players
    {
        get;
    }
    /// <summary>
    /// Settable, so tracking can be switched on and off at run time.
    /// </summary>
    bool IsTracking
    {
        get;
        set;
    }
}
