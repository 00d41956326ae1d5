using System;
using System.Collections.Generic;

// Types that the other files only name in their signatures: each has its plainest declaration.

public class Assertions
{
}

public class Message<T>
{
}

public class ValidationResult
{
}

public class MessageFrame
{
}

public class ErrorCode
{
}

public class StreamKey
{
}

public class ModuleReference
{
}

public class SymbolTable
{
}

public class ValueFactory
{
}

public class ValueLoader
{
}

public class TimingOptions
{
}

public class StyledLayer
{
}

public class CreationContext
{
}

public class SpeakerState
{
}

public interface CachePolicy
{
}

/// <summary>
/// The format of a stream of samples.
/// </summary>
public sealed class AudioBuffer
{
    public readonly int SampleRate;
    public readonly int Channels;

    public AudioBuffer(int sampleRate, int channels)
    {
        SampleRate = sampleRate;
        Channels = channels;
    }
}

/// <summary>
/// Native handles owned together and released together.
/// </summary>
internal sealed class HandleList<T> : List<T>
{
}

/// <summary>
/// The packet to decode, or no packet where it was lost.
/// </summary>
internal readonly struct ProcessContext
{
    public readonly ArraySegment<byte>? Packet;

    public ProcessContext(ArraySegment<byte>? packet)
    {
        Packet = packet;
    }
}

/// <summary>
/// A text message received from another player.
/// </summary>
public sealed class ChatMessage
{
    public ChatMessage(string senderNickname, string message)
    {
        SenderNickname = senderNickname;
        Message = message;
    }

    public string SenderNickname { get; }

    public string Message { get; }
}

/// <summary>
/// How readily the voice detector holds on to voice once detected.
/// </summary>
public enum ThresholdSetting
{
    Low,
    Medium,
    High
}
