namespace Cube.Core.Logging;

/// <summary>
/// Writes engine messages to the console, each with its level and the source that sent it.
/// </summary>
public static class Log
{
    /// <summary>Logs an error sent from a <typeparamref name="T"/>.</summary>
    public static void LogError<T>(string message, object sender) => Write("Error", typeof(T).Name, message);

    /// <summary>Logs an error; the source is the sender's type, or the sender itself when it is a type.</summary>
    public static void LogError(string message, object sender) => Write("Error", SourceOf(sender), message);

    /// <summary>Logs a warning sent from a <typeparamref name="T"/>.</summary>
    public static void LogWarning<T>(string message, object sender) => Write("Warning", typeof(T).Name, message);

    /// <summary>Logs a warning; the source is the sender's type, or the sender itself when it is a type.</summary>
    public static void LogWarning(string message, object sender) => Write("Warning", SourceOf(sender), message);

    /// <summary>Logs information sent from a <typeparamref name="T"/>.</summary>
    public static void LogInfo<T>(string message, object sender) => Write("Info", typeof(T).Name, message);

    /// <summary>Logs information; the source is the sender's type, or the sender itself when it is a type.</summary>
    public static void LogInfo(string message, object sender) => Write("Info", SourceOf(sender), message);

    private static string SourceOf(object sender) => (sender as Type ?? sender.GetType()).Name;

    private static void Write(string level, string source, string message) =>
        Console.WriteLine($"[{level}] {source}: {message}");
}
