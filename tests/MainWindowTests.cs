/*
 * Drives the MainWindow headlessly through its menus, tree, tabs and drag-and-drop, checking state
 * through its MainWindowViewModel DataContext. Game builds a temporary game folder for the
 * exporter to load. Drop and Export wait in polling loops, since the view model's Load and Export
 * are async void and give nothing to await. Menu items are found by English headers, the language
 * active at start.
 */
using AssetRipper.Export.UnityProjects.Project;
using AssetRipper.GUI;
using AssetRipper.GUI.Components;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System.Reflection;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(Security.Tests.TestAppBuilder))]

namespace Security.Tests;

public class TestAppBuilder
{
	/// <summary>
	/// Renders with Skia rather than headless drawing, so bitmaps are really encoded and decoded,
	/// as the saved PNG and the image tab need.
	/// </summary>
	public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseSkia()
		.UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}

// A folder picker that picks Folder.
public class Picker : DispatchProxy
{
	public IStorageFolder Folder = null!;

	/// <summary>
	/// Every call through the proxy, whatever its method, returns a completed task holding the one
	/// folder; the view model's export calls only the folder picker.
	/// </summary>
	protected override object? Invoke(MethodInfo? method, object?[]? args) => Task.FromResult<IReadOnlyList<IStorageFolder>>([Folder]);
}

public class MainWindowTests
{
	private static MainWindow Open()
	{
		MainWindow window = new();
		window.Show();
		return window;
	}

	private static MainWindowViewModel VM(MainWindow window) => (MainWindowViewModel)window.DataContext!;
	private static TextBlock Options(MainWindow window) => window.GetVisualDescendants().OfType<TextBlock>().First(text => text.Text == "Options");
	private static T Find<T>(Visual root) => root.GetVisualDescendants().OfType<T>().First();
	private static MenuItem Menu(MainWindow window, string header) => window.GetLogicalDescendants().OfType<MenuItem>().First(item => item.Header as string == header);

	private static void Click(MenuItem item)
	{
		item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
		// Runs queued dispatcher work, so a click's handlers run up to their first pending await
		// before the test goes on.
		Dispatcher.UIThread.RunJobs();
	}

	[AvaloniaFact]
	public void StartsOnTheOptionsScreenShowingTheSettings()
	{
		MainWindow window = Open();
		Assert.True(Options(window).IsEffectivelyVisible);
		Assert.False(Find<TreeView>(window).IsEffectivelyVisible);
		// One combo box per dropdown subclass, eleven in all.
		Assert.Equal(11, window.GetVisualDescendants().OfType<ComboBox>().Count());
		Assert.Equal(TextExportMode.Txt, Find<ComboBox>(Find<TextExportConfigDropdown>(window)).SelectedItem);
	}

	[AvaloniaFact]
	public void LanguageMenuSwitchesEveryText()
	{
		MainWindow window = Open();
		MenuItem language = Menu(window, "Language");
		// Opening the submenu and running jobs creates the item containers that ContainerFromIndex
		// reads.
		language.Open();
		Dispatcher.UIThread.RunJobs();
		// Languages are ordered by code, so the first item is expected to be German.
		MenuItem german = (MenuItem)language.ContainerFromIndex(0)!;
		Assert.Equal("Deutsch", german.Header);
		Assert.True(german.IsEnabled);

		Click(german);
		Assert.Equal("Datei", Menu(window, "Datei").Header);
		Assert.Contains(window.GetVisualDescendants().OfType<TextBlock>(), text => text.Text == "Optionen");
		// The now active language's item is expected disabled and the other enabled, which relies
		// on SupportedLanguages being rebuilt on Apply.
		Assert.False(((MenuItem)language.ContainerFromIndex(0)!).IsEnabled);
		Assert.True(((MenuItem)language.ContainerFromIndex(1)!).IsEnabled);
	}

	[AvaloniaFact]
	public void ExitClosesTheWindow()
	{
		MainWindow window = Open();
		bool closed = false;
		window.Closed += (_, _) => closed = true;
		Click(Menu(window, "Exit"));
		Assert.True(closed);
	}

	private static async Task<MainWindowViewModel> Drop(MainWindow window, string folder)
	{
		DataObject data = new();
		data.Set(DataFormats.Files, new[] { (await window.StorageProvider.TryGetFolderFromPathAsync(folder))! });
		window.RaiseEvent(new DragEventArgs(DragDrop.DropEvent, data, window, default, KeyModifiers.None));
		MainWindowViewModel viewModel = VM(window);
		// LoadingText is set before Load's first await, so it is already there when the event
		// returns.
		Assert.StartsWith("Loading game content from", viewModel.LoadingText);
		// Waits until loading ends, either loaded or failed with HasFile cleared; there is no
		// timeout.
		while (viewModel.HasFile && !viewModel.HasLoaded)
			await Task.Delay(10);
		return viewModel;
	}

	private static string Game()
	{
		// Dropping this Data folder names collections relative to its parent: Data and
		// Data/StreamingAssets.
		string data = Directory.CreateTempSubdirectory().FullName + "/Data";
		Directory.CreateDirectory(data + "/StreamingAssets");
		// The version string sits within the first 256 bytes, where the exporter searches for it.
		File.WriteAllText(data + "/notes.txt", "2021.3.5f1 hello");
		File.WriteAllText(data + "/StreamingAssets/extra.txt", "");
		// A small WAV file built byte by byte, whose header the exporter reads for frequency,
		// channels and length.
		File.WriteAllBytes(data + "/beep.wav", [.. "RIFF\0\0\0\0WAVEfmt \x10\0\0\0\x01\0\x01\0@\x1f\0\0@\x1f\0\0\x01\0\x08\0data\0\x3f\0\0"u8, .. new byte[16128]]);
		new WriteableBitmap(new PixelSize(4, 3), new Vector(96, 96)).Save(data + "/pic.png");
		return data;
	}

	[AvaloniaFact]
	public async Task DropLoadsTheTreeAndTheVersionAndResetClearsThem()
	{
		MainWindow window = Open();
		MainWindowViewModel viewModel = await Drop(window, Game());
		Assert.Equal(["Data", "Data/StreamingAssets"], viewModel.AssetFiles!.Select(group => group.DisplayAs));
		Assert.Equal(["beep (AudioClip)", "notes (TextAsset)", "pic (Texture2D)"], viewModel.AssetFiles[0].SubItems!.Select(item => item.DisplayAs));
		Assert.Equal("Unity 2021.3.5f1", viewModel.UnityVersionText);

		Click(Menu(window, "Reset"));
		Assert.Null(viewModel.AssetFiles);
		Assert.True(Options(window).IsEffectivelyVisible);
	}

	[AvaloniaFact]
	public async Task SkippedStreamingAssetsLeaveNothingToLoadAndTheErrorIsLogged()
	{
		MainWindow window = Open();
		// Relies on the first check box being the one that skips StreamingAssets, so after the
		// deletions only the skipped extra.txt is left.
		Find<CheckBox>(window).IsChecked = true;
		string game = Game();
		File.Delete(game + "/notes.txt");
		File.Delete(game + "/pic.png");
		File.Delete(game + "/beep.wav");
		StringWriter output = new();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		Assert.False((await Drop(window, game)).HasFile);
		Console.SetOut(console);
		Assert.Contains("Import : Error : Failed to load: No file found", output.ToString());
	}

	[AvaloniaFact]
	public void CancelledPickersChangeNothing()
	{
		MainWindow window = Open();
		Click(Menu(window, "Open File"));
		Click(Menu(window, "Open Folder"));
		Assert.False(VM(window).HasFile);
	}

	[AvaloniaFact]
	public async Task SelectingAnAssetInTheTreeShowsItsTabs()
	{
		MainWindow window = Open();
		MainWindowViewModel viewModel = await Drop(window, Game());
		TreeView tree = Find<TreeView>(window);
		// Items 0 to 2 are beep, notes and pic, in that order; tab 2 is expected to show the
		// Image.
		tree.SelectedItem = viewModel.AssetFiles![0].SubItems![2];
		Find<TabControl>(window).SelectedIndex = 2;
		Dispatcher.UIThread.RunJobs();
		Assert.Equal(new Size(4, 3), Find<Image>(window).Source!.Size);
		Assert.Equal(["m_Name: pic", "m_Width: 4", "m_Height: 3"], viewModel.SelectedAsset!.YamlTree[0].Children.Select(node => node.DisplayName));
		tree.SelectedItem = viewModel.AssetFiles[0].SubItems![1];
		Assert.Equal("2021.3.5f1 hello", viewModel.SelectedAsset!.TextAssetData);

		tree.SelectedItem = viewModel.AssetFiles[0].SubItems![0];
		SelectedAsset audio = viewModel.SelectedAsset!;
		audio.TogglePause();
		// Polls up to 300 times, 10 ms apart, while the position still shows its starting text.
		for (int i = 0; i < 300 && audio.PositionString == "0:00 / 0:02"; i++)
			await Task.Delay(10);
		Assert.Equal("0:01 / 0:02", audio.PositionString);
	}

	private static async Task<string[]> Export(string header, TextExportMode mode = TextExportMode.Txt)
	{
		MainWindow window = Open();
		// Chosen before the drop; the two-way binding is expected to carry it into the view
		// model's TextExportMode, which export reads.
		Find<ComboBox>(Find<TextExportConfigDropdown>(window)).SelectedItem = mode;
		MainWindowViewModel viewModel = await Drop(window, Game());
		Find<TreeView>(window).SelectedItem = viewModel.AssetFiles![0].SubItems![1];
		string folder = Directory.CreateTempSubdirectory().FullName;
		IStorageProvider picker = DispatchProxy.Create<IStorageProvider, Picker>();
		((Picker)picker).Folder = (await window.StorageProvider.TryGetFolderFromPathAsync(folder))!;
		// Swaps TopLevel's private storage provider field so the window's StorageProvider returns
		// the proxy; SetValue throws if the field is not found.
		typeof(TopLevel).GetField("_storageProvider", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(window, picker);
		Click(Menu(window, header));
		Assert.Equal($"Exporting assets to {folder}…", viewModel.ExportingText);
		while (viewModel.IsExporting)
			await Task.Delay(10);
		// Paths are made relative to the Assets folder and sorted, e.g. "TextAsset/notes.txt".
		return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(file => Path.GetRelativePath(folder + "/Assets", file)).Order().ToArray();
	}

	[AvaloniaFact]
	public async Task ExportAllWritesEveryAssetUnderItsClass()
		=> Assert.Equal(["AudioClip/beep.wav", "TextAsset/extra.txt", "TextAsset/notes.txt", "Texture2D/pic.png"], await Export("Export all"));

	[AvaloniaFact]
	public async Task ExportSelectedWritesTheSelectedAssetOnly() => Assert.Equal(["TextAsset/notes.txt"], await Export("Export selected"));

	[AvaloniaFact]
	public async Task ExportSelectedTypeWritesEveryAssetOfThatClassWithTheChosenTextExtension()
		=> Assert.Equal(["TextAsset/extra.bytes", "TextAsset/notes.bytes"], await Export("Export selected type", TextExportMode.Bytes));
}
