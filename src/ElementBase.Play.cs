/*
 * Declares the abstract state that every concrete element supplies: playback flags, volume, gain
 * and mute, tags, room, latency and readiness, plus node application and an internal reset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;

public abstract partial class ElementBase
{
    public abstract bool IsActive { get; }

    public abstract bool IsPaused { get; }

    public abstract float Volume { get; }

    public abstract ConnectionState? Mode { get; }

    public abstract float Gain { get; set; }

    public abstract bool IsMuted { get; set; }

    [NotNull] public abstract ReadOnlyCollection<string> Tags { get; }

    [CanBeNull] internal abstract IVoiceSource Receiver { get; }

    public abstract void ApplyNodes([NotNull] List<ModuleReference> nodes);

    [CanBeNull]
    public abstract ChannelRoom Room { get; internal set; }

    [CanBeNull]
    public abstract float? Latency { get; }

    public abstract bool IsReady { get; }

    internal abstract void Reset();
}
