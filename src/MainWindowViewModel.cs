/*
 * Drives loading, asset selection and export through one ProjectExporter that gets this object as
 * its settings, so options set in the window are read when each load or export runs. Load and
 * Export are async void: they gather paths or a folder, run the exporter on a worker thread, then
 * set the results after the await. The properties declared here notify through Set.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using AssetRipper.Export.UnityProjects.Project;
using AssetRipper.GUI.Localizations;
using AssetRipper.Import.Logging;
using Avalonia.Input;
using Avalonia.Platform.Storage;

namespace AssetRipper.GUI;

/// <summary>
/// The state the main window binds to. The export options are its own settings, which the engine stand-in reads.
/// </summary>
public class MainWindowViewModel : ExportSettings, INotifyPropertyChanged
{
	private readonly ProjectExporter exporter;

	public event PropertyChangedEventHandler? PropertyChanged;

	public MainWindowViewModel() => exporter = new(this);

	public LocalizationManager LocalizationManager => MainWindow.Instance!.LocalizationManager;

	public bool HasFile { get; set => Set(ref field, value); }
	public bool HasLoaded { get; set => Set(ref field, value); }
	public bool IsExporting { get; set => Set(ref field, value); }
	public string? LoadingText { get; set => Set(ref field, value); }
	public string? UnityVersionText { get; set => Set(ref field, value); }
	public string? ExportingText { get; set => Set(ref field, value); }
	public List<NewUiFileListItem>? AssetFiles { get; set => Set(ref field, value); }
	public SelectedAsset? SelectedAsset { get; set => Set(ref field, value); }

	#region Loading, selection and export
	public async Task ShowOpenFileDialog() => Load(await MainWindow.Instance!.StorageProvider.OpenFilePickerAsync(new() { AllowMultiple = true }));
	public async Task ShowOpenFolderDialog() => Load(await MainWindow.Instance!.StorageProvider.OpenFolderPickerAsync(new()));
	public void OnFileDropped(DragEventArgs e) => Load(e.Data.GetFiles() ?? []);

	private async void Load(IEnumerable<IStorageItem> items)
	{
		// Items with no local path are dropped; if none remain, as with a cancelled picker's empty
		// list, nothing changes.
		string[] paths = items.Select(item => item.TryGetLocalPath()).OfType<string>().ToArray();
		if (paths.Length == 0)
			return;
		Reset();
		HasFile = true;
		// E.g. two dropped folders a and b fill the localized pattern's placeholder with "a, b".
		LoadingText = string.Format(LocalizationManager["loading_game_content_from"], string.Join(", ", paths));
		try
		{
			await Task.Run(() => exporter.Load(paths));
			// GroupBy keeps the order in which collections first appear, and each asset leaf reads
			// like "beep (AudioClip)".
			AssetFiles = exporter.Assets.GroupBy(asset => asset.Collection).Select(group => new NewUiFileListItem
			{
				DisplayAs = group.Key,
				SubItems = group.Select(asset => new NewUiFileListItem { DisplayAs = $"{asset.Name} ({asset.ClassName})", AsObjectAsset = asset }).ToList(),
			}).ToList();
			UnityVersionText = exporter.Version == null ? null : $"Unity {exporter.Version}";
			HasLoaded = true;
		}
		catch (Exception ex)
		{
			// Any load failure, such as the exporter finding no file, is logged and HasFile is
			// cleared; Reset already emptied the tree and version.
			Logger.Error(LogCategory.Import, $"Failed to load: {ex.Message}");
			HasFile = false;
		}
	}

	/// <summary>
	/// The version "2021.3.5f1" gives "2021.3.5", its leading digits and dots, which ends the
	/// release page address opened through the shell.
	/// </summary>
	public void OpenUnityDownloadPage() => Process.Start(new ProcessStartInfo($"https://unity.com/releases/editor/whats-new/{Regex.Match(exporter.Version!, @"^[\d.]+").Value}") { UseShellExecute = true });

	public void Reset()
	{
		SelectedAsset?.Stop();
		SelectedAsset = null;
		AssetFiles = null;
		UnityVersionText = null;
		HasLoaded = HasFile = false;
	}

	public void OnAssetSelected(NewUiFileListItem item, Asset asset)
	{
		// Stops the previous clip first, since its player would otherwise keep playing.
		SelectedAsset?.Stop();
		SelectedAsset = new SelectedAsset(asset);
	}

	public void ExportAll() => Export(asset => true);
	public void ExportSelectedAssetToProject() => Export(asset => asset == SelectedAsset?.Asset);
	/// <summary>
	/// With nothing selected, these two filters match no asset, so Export returns before showing a
	/// picker.
	/// </summary>
	public void ExportSelectedAssetTypeToProject() => Export(asset => asset.ClassName == SelectedAsset?.Asset.ClassName);

	private async void Export(Func<Asset, bool> filter)
	{
		Asset[] assets = HasLoaded ? exporter.Assets.Where(filter).ToArray() : [];
		// A cancelled picker or a folder without a local path ends the export with nothing
		// written.
		if (assets.Length == 0 || (await MainWindow.Instance!.StorageProvider.OpenFolderPickerAsync(new())).FirstOrDefault()?.TryGetLocalPath() is not string folder)
			return;
		ExportingText = string.Format(LocalizationManager["export_in_progress"], folder);
		IsExporting = true;
		await Task.Run(() => exporter.Export(folder, assets));
		IsExporting = false;
		Logger.Info(LogCategory.Export, $"Exported {assets.Length} assets to {folder}");
	}
	#endregion

	/// <summary>
	/// Raises PropertyChanged on every assignment, even of an equal value; CallerMemberName
	/// supplies the property's name.
	/// </summary>
	private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
	{
		field = value;
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
