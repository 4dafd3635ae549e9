// Stand-in for the game engine's asset reader and project exporter, which no served package provides.
using AssetRipper.Import.Logging;

namespace AssetRipper.Export.UnityProjects.Project;

public enum MeshExportFormat { Native, Glb }
public enum AudioExportFormat { Default, Wav, Native }
public enum ShaderExportMode { Dummy, Yaml, Disassembly }
public enum ImageExportFormat { Png, Bmp, Jpeg }
public enum SpriteExportMode { Yaml, Texture }
public enum BundledAssetsExportMode { GroupByAssetType, GroupByBundleName }
public enum TerrainExportMode { Yaml, Mesh, Heightmap }
public enum TextExportMode { Txt, Bytes }
public enum ScriptExportMode { Decompiled, Dll }
public enum ScriptContentLevel { Declarations, Full }
public enum ScriptLanguageVersion { CSharp7, CSharp9, Latest }

public class ExportSettings
{
	public bool IgnoreStreamingAssets;
	public bool EnablePrefabOutlining;
	public bool EnableStaticMeshSeparation;
	public MeshExportFormat MeshExportFormat;
	public AudioExportFormat AudioExportFormat;
	public ShaderExportMode ShaderExportMode;
	public ImageExportFormat ImageExportFormat;
	public SpriteExportMode SpriteExportMode;
	public BundledAssetsExportMode BundledAssetsExportMode;
	public TerrainExportMode TerrainExportMode;
	public TextExportMode TextExportMode;
	public ScriptExportMode ScriptExportMode;
	public ScriptContentLevel ScriptContentLevel;
	public ScriptLanguageVersion ScriptLanguageVersion;

	public void Log()
	{
		foreach (var field in GetType().GetFields())
			Logger.Info(LogCategory.Export, $"{field.Name}: {field.GetValue(this)}");
	}
}

public class ProjectExporter
{
	public ExportSettings Settings { get; } = new();
}
