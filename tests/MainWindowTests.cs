using AssetRipper.Export.UnityProjects.Project;
using AssetRipper.GUI;
using AssetRipper.GUI.Components;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(Security.Tests.TestAppBuilder))]

namespace Security.Tests;

public class TestAppBuilder
{
	public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseSkia()
		.UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}

public class MainWindowTests
{
	private static MainWindow Open()
	{
		MainWindow window = new();
		window.Show();
		return window;
	}

	private static T Find<T>(Visual root) => root.GetVisualDescendants().OfType<T>().First();
	private static MenuItem Menu(MainWindow window, string header) => window.GetLogicalDescendants().OfType<MenuItem>().First(item => item.Header as string == header);

	private static void Click(MenuItem item)
	{
		item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
		Dispatcher.UIThread.RunJobs();
	}

	[AvaloniaFact]
	public void StartsOnTheOptionsScreenShowingTheSettings()
	{
		MainWindow window = Open();
		Assert.True(window.GetVisualDescendants().OfType<TextBlock>().First(text => text.Text == "Options").IsEffectivelyVisible);
		Assert.False(Find<TreeView>(window).IsEffectivelyVisible);
		Assert.Equal(11, window.GetVisualDescendants().OfType<ComboBox>().Count());
		Assert.Equal(TextExportMode.Txt, Find<ComboBox>(Find<TextExportConfigDropdown>(window)).SelectedItem);
	}

	[AvaloniaFact]
	public void OptionsWriteTheSettings()
	{
		MainWindow window = Open();
		Find<ComboBox>(Find<TextExportConfigDropdown>(window)).SelectedItem = TextExportMode.Bytes;
		Find<CheckBox>(window).IsChecked = true;
		MainWindowViewModel viewModel = (MainWindowViewModel)window.DataContext!;
		Assert.Equal(TextExportMode.Bytes, viewModel.TextExportMode);
		Assert.True(viewModel.IgnoreStreamingAssets);
	}

	[AvaloniaFact]
	public void LanguageMenuSwitchesEveryText()
	{
		MainWindow window = Open();
		MenuItem language = Menu(window, "Language");
		language.Open();
		Dispatcher.UIThread.RunJobs();
		MenuItem german = (MenuItem)language.ContainerFromIndex(0)!;
		Assert.Equal("Deutsch", german.Header);
		Assert.True(german.IsEnabled);

		Click(german);
		Assert.Equal("Datei", Menu(window, "Datei").Header);
		Assert.Contains(window.GetVisualDescendants().OfType<TextBlock>(), text => text.Text == "Optionen");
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

	[AvaloniaFact]
	public void LogsToTheConsole()
	{
		StringWriter output = new();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		Open();
		Console.SetOut(console);
		Assert.Contains("Export : Verbose : Available languages: de, en", output.ToString());
	}
}
