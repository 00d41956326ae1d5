using System;

/// <summary>
/// What a caller of the voice preprocessing sees.
/// </summary>
internal static class VoiceContracts
{
    /// <summary>
    /// A preprocessing session: start it, hand it frames of samples, take the processed frames,
    /// stop it and dispose of it.
    /// </summary>
    public interface IVoiceSession : IDisposable
    {
        /// <summary>
        /// While muted the frames come out silent; a change takes effect from the next frame.
        /// </summary>
        bool Muted { get; set; }

        /// <summary>
        /// Whether the latest frame held voice.
        /// </summary>
        bool IsVoice { get; }

        /// <summary>
        /// The gain, output level over input level, that each processing stage applied to the
        /// latest frame, in the order the stages run.
        /// </summary>
        float[] StageGains { get; }

        void Start();

        /// <summary>
        /// Processes one frame in place and returns it.
        /// </summary>
        float[] Process(float[] samples);

        void Stop();
    }

    /// <summary>
    /// What the bindings are told of a frame.
    /// </summary>
    public struct AudioFrame
    {
    }
}

/// <summary>
/// A processing channel: the session's public side over the steps that a channel writes.
/// </summary>
internal abstract class ChannelBase2 : VoiceContracts.IVoiceSession
{
    protected abstract bool IsReady { get; }

    public virtual bool Muted { get; set; }

    public bool IsVoice { get; protected set; }

    public float[] StageGains { get; protected set; }

    protected abstract void OnStart();

    protected abstract void OnStop();

    public abstract void Dispose();

    protected abstract void ProcessSamples(float[] samples);

    public void Start()
    {
        OnStart();
    }

    public void Stop()
    {
        OnStop();
    }

    public float[] Process(float[] samples)
    {
        if (IsReady)
            ProcessSamples(samples);
        return samples;
    }
}
