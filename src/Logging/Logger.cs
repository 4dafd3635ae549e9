namespace AssetRipper.Import.Logging;

public enum LogCategory
{
	Export,
}

/// <summary>
/// Writes each message to the console with its category and level.
/// </summary>
public static class Logger
{
	public static void Verbose(LogCategory category, string message) => Log(category, nameof(Verbose), message);
	public static void Info(LogCategory category, string message) => Log(category, nameof(Info), message);

	private static void Log(LogCategory category, string level, string message) => Console.WriteLine($"{category} : {level} : {message}");
}
