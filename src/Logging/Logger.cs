/*
 * Writes each entry to the console as one line, with category, level and message joined by " : ",
 * e.g. "Import : Error : Failed to load: …", which the tests capture.
 */
namespace AssetRipper.Import.Logging;

public enum LogCategory
{
	Export,
	Import,
}

public static class Logger
{
	public static void Verbose(LogCategory category, string message) => Log(category, nameof(Verbose), message);
	public static void Info(LogCategory category, string message) => Log(category, nameof(Info), message);
	public static void Error(LogCategory category, string message) => Log(category, nameof(Error), message);

	private static void Log(LogCategory category, string level, string message) => Console.WriteLine($"{category} : {level} : {message}");
}
