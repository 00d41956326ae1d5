/*
 * Keeps an element's fixed id and raises its lifecycle events, while derived classes may override
 * the empty validation hooks.
 */
using System;
using JetBrains.Annotations;

public abstract partial class ElementBase
{
    private static readonly Assertions _assertions;

    private readonly string _id;

    [NotNull] public string Id
    {
        get { return _id; }
    }

    #region Events
    public event Action<ElementBase> Activated;

    public event Action<ElementBase> Deactivated;

    public event Action<ElementBase, string> RoomEntered;

    public event Action<ElementBase, string> RoomExited;

    public event Action<ElementBase> StateChanged;
    #endregion

    [CanBeNull] public DataSource Source
    {
        // This always returns null because there is no backing field.
        get { return null; }
    }

    internal ElementBase(string id)
    {
        _id = id;
    }

    internal void RaiseActivated()
    {
        // Copying the delegate first keeps a handler that unsubscribes between the null check and
        // the call from causing a null invocation.
        var h = Activated;
        if (h != null)
            h(this);
    }

    internal void RaiseDeactivated()
    {
        var h = Deactivated;
        if (h != null)
            h(this);
    }

    internal void RaiseStateChanged()
    {
        var h = StateChanged;
        if (h != null)
            h(this);
    }

    /// <summary>
    /// This does nothing by default, so subclasses override it to react to a validation result.
    /// </summary>
    internal virtual void OnEvent(ValidationResult result)
    {
    }

    internal virtual void OnEventCleared(ValidationResult result)
    {
    }
}
