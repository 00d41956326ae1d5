using System;
using JetBrains.Annotations;

public sealed class MessageRelay
{
    public event Action<ChatMessage> ReferenceReceived;

    private readonly Func<AudioFormat> _formatProvider;

    public MessageRelay([NotNull] Func<AudioFormat> formatProvider)
    {
        _formatProvider = formatProvider;
    }

    /// <summary>
    /// Sends the text key to everyone in the room source.
    /// </summary>
    public void Register([NotNull] string source, [NotNull] string key)
    {
        _formatProvider().SendText(key, AuthToken.Room, source);
    }

    /// <summary>
    /// Sends the text key to the player target alone.
    /// </summary>
    public void Unregister([NotNull] string target, [NotNull] string key)
    {
        _formatProvider().SendText(key, AuthToken.Player, target);
    }

    internal void RaiseReferenceReceived(ChatMessage reference)
    {
        // Copying the delegate first means a handler unsubscribing between the check and the call
        // cannot cause a null invocation.
        var handler = ReferenceReceived;
        if (handler != null)
            handler(reference);
    }
}
