using System;
using JetBrains.Annotations;

public sealed class MessageRelay
{
    public event Action<ResourceReference> ReferenceReceived;

    private readonly Func<AudioFormat> _formatProvider;

    public void Register([NotNull] string source, [NotNull] string key)
    {
    }

    public void Unregister([NotNull] string target, [NotNull] string key)
    {
    }

    internal void RaiseReferenceReceived(ResourceReference reference)
    {
        // Copying the delegate first means a handler unsubscribing between the check and the call
        // cannot cause a null invocation.
        var handler = ReferenceReceived;
        if (handler != null)
            handler(reference);
    }
}
