using System.ComponentModel;
using System.Runtime.CompilerServices;
using AssetRipper.Export.UnityProjects.Project;
using AssetRipper.GUI.Localizations;
using Avalonia.Input;

namespace AssetRipper.GUI;

/// <summary>
/// The state the main window binds to. The export options read and write the engine stand-in's settings.
/// </summary>
public class MainWindowViewModel : INotifyPropertyChanged
{
	private readonly ProjectExporter exporter = new();
	private bool hasFile, hasLoaded, isExporting;

	public event PropertyChangedEventHandler? PropertyChanged;

	public LocalizationManager LocalizationManager => MainWindow.Instance!.LocalizationManager;

	public bool HasFile { get => hasFile; set => Set(ref hasFile, value); }
	public bool HasLoaded { get => hasLoaded; set => Set(ref hasLoaded, value); }
	public bool IsExporting { get => isExporting; set => Set(ref isExporting, value); }

	#region Export options
	private ExportSettings Settings => exporter.Settings;
	public bool IgnoreStreamingAssets { get => Settings.IgnoreStreamingAssets; set => Settings.IgnoreStreamingAssets = value; }
	public bool EnablePrefabOutlining { get => Settings.EnablePrefabOutlining; set => Settings.EnablePrefabOutlining = value; }
	public bool EnableStaticMeshSeparation { get => Settings.EnableStaticMeshSeparation; set => Settings.EnableStaticMeshSeparation = value; }
	public MeshExportFormat MeshExportFormat { get => Settings.MeshExportFormat; set => Settings.MeshExportFormat = value; }
	public AudioExportFormat AudioExportFormat { get => Settings.AudioExportFormat; set => Settings.AudioExportFormat = value; }
	public ShaderExportMode ShaderExportMode { get => Settings.ShaderExportMode; set => Settings.ShaderExportMode = value; }
	public ImageExportFormat ImageExportFormat { get => Settings.ImageExportFormat; set => Settings.ImageExportFormat = value; }
	public SpriteExportMode SpriteExportMode { get => Settings.SpriteExportMode; set => Settings.SpriteExportMode = value; }
	public BundledAssetsExportMode BundledAssetsExportMode { get => Settings.BundledAssetsExportMode; set => Settings.BundledAssetsExportMode = value; }
	public TerrainExportMode TerrainExportMode { get => Settings.TerrainExportMode; set => Settings.TerrainExportMode = value; }
	public TextExportMode TextExportMode { get => Settings.TextExportMode; set => Settings.TextExportMode = value; }
	public ScriptExportMode ScriptExportMode { get => Settings.ScriptExportMode; set => Settings.ScriptExportMode = value; }
	public ScriptContentLevel ScriptContentLevel { get => Settings.ScriptContentLevel; set => Settings.ScriptContentLevel = value; }
	public ScriptLanguageVersion ScriptLanguageVersion { get => Settings.ScriptLanguageVersion; set => Settings.ScriptLanguageVersion = value; }
	#endregion

	#region Loading, selection and export
	public void OnFileDropped(DragEventArgs e) { }
	public void OnAssetSelected(NewUiFileListItem item, object asset) { }
	public void ExportAll() { }
	public void ExportSelectedAssetToProject() { }
	public void ExportSelectedAssetTypeToProject() { }
	#endregion

	private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
	{
		field = value;
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
