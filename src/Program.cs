using Avalonia;

namespace AssetRipper.GUI;

public static class Program
{
	/// <summary>
	/// Windows drag and drop and clipboard need a single-threaded apartment main thread.
	/// </summary>
	[STAThread]
	public static void Main(string[] args) => AppBuilder.Configure<App>().UsePlatformDetect().StartWithClassicDesktopLifetime(args);
}
