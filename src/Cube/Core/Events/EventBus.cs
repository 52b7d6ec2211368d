namespace Cube.Core.Events;

/// <summary>
/// Passes published events to every handler subscribed to their type.
/// </summary>
public static class EventBus
{
    private static readonly Dictionary<Type, List<Delegate>> _handlers = new();

    /// <summary>Calls <paramref name="handler"/> for every later published <typeparamref name="T"/>.</summary>
    public static void Subscribe<T>(Action<T> handler)
    {
        if (!_handlers.TryGetValue(typeof(T), out List<Delegate>? handlers))
        {
            handlers = [];
            _handlers[typeof(T)] = handlers;
        }
        handlers.Add(handler);
    }

    /// <summary>Calls every handler subscribed to <typeparamref name="T"/> with the event.</summary>
    public static void Publish<T>(T message)
    {
        if (!_handlers.TryGetValue(typeof(T), out List<Delegate>? handlers)) { return; }

        // A copy, so that a handler may subscribe another while the event is passed on.
        foreach (Action<T> handler in handlers.ToArray())
        {
            handler(message);
        }
    }
}
