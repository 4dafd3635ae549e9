// Stand-in for the game engine's asset reader and project exporter, which no served package provides.
using System.Buffers.Binary;
using System.Text;
using System.Text.RegularExpressions;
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
	public bool IgnoreStreamingAssets { get; set; }
	public bool EnablePrefabOutlining { get; set; }
	public bool EnableStaticMeshSeparation { get; set; }
	public MeshExportFormat MeshExportFormat { get; set; }
	public AudioExportFormat AudioExportFormat { get; set; }
	public ShaderExportMode ShaderExportMode { get; set; }
	public ImageExportFormat ImageExportFormat { get; set; }
	public SpriteExportMode SpriteExportMode { get; set; }
	public BundledAssetsExportMode BundledAssetsExportMode { get; set; }
	public TerrainExportMode TerrainExportMode { get; set; }
	public TextExportMode TextExportMode { get; set; }
	public ScriptExportMode ScriptExportMode { get; set; }
	public ScriptContentLevel ScriptContentLevel { get; set; }
	public ScriptLanguageVersion ScriptLanguageVersion { get; set; }

	public void Log()
	{
		foreach (var property in typeof(ExportSettings).GetProperties())
			Logger.Info(LogCategory.Export, $"{property.Name}: {property.GetValue(this)}");
	}
}

public record Asset(string Collection, string ClassName, string Name, long PathID, string OriginalPath, byte[] Data)
{
	public Dictionary<string, object> Fields { get; } = new();
}

public class ProjectExporter(ExportSettings settings)
{
	public List<Asset> Assets { get; } = new();
	public string? Version { get; private set; }

	public void Load(IEnumerable<string> paths)
	{
		settings.Log();
		Assets.Clear();
		Version = null;
		foreach (string path in paths.Select(Path.TrimEndingDirectorySeparator))
			foreach (string file in Directory.Exists(path) ? Directory.GetFiles(path, "*", SearchOption.AllDirectories).Order().ToArray() : [path])
				if (!(settings.IgnoreStreamingAssets && Path.GetDirectoryName(file)!.Split(Path.DirectorySeparatorChar).Contains("StreamingAssets")))
					Assets.Add(Read(Path.GetRelativePath(Path.GetDirectoryName(path)!, file == path ? file : Path.GetDirectoryName(file)!), file));
		if (Assets.Count == 0)
			throw new FileNotFoundException("No file found in " + string.Join(", ", paths));
	}

	private Asset Read(string collection, string file)
	{
		byte[] data = File.ReadAllBytes(file);
		Version ??= Regex.Match(Encoding.Latin1.GetString(data, 0, Math.Min(256, data.Length)), @"\d+\.\d+\.\d+[abfpx]\d+") is { Success: true } match ? match.Value : null;
		// Here the file extension alone picks the class, unlike AssetRipper, which reads each
		// object's class from Unity's serialized files.
		string className = Path.GetExtension(file).ToLowerInvariant() switch
		{
			".txt" or ".json" or ".xml" or ".bytes" => "TextAsset",
			".png" => "Texture2D",
			".wav" => "AudioClip",
			_ => "RawData",
		};
		Asset asset = new(collection, className, Path.GetFileNameWithoutExtension(file), Assets.Count + 1, file, data);
		if (className != "RawData")
			asset.Fields["m_Name"] = asset.Name;
		if (className == "TextAsset")
			asset.Fields["m_Script"] = Encoding.UTF8.GetString(data);
		if (className == "Texture2D")
		{
			asset.Fields["m_Width"] = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			asset.Fields["m_Height"] = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
		}
		if (className == "AudioClip")
		{
			asset.Fields["m_Frequency"] = BitConverter.ToInt32(data, 24);
			asset.Fields["m_Channels"] = BitConverter.ToInt16(data, 22);
			asset.Fields["m_Length"] = BitConverter.ToInt32(data, data.AsSpan().IndexOf("data"u8) + 4) / (float)BitConverter.ToInt32(data, 28);
		}
		return asset;
	}

	/// <summary>
	/// This stub copies each file's bytes unchanged and uses only TextExportMode of the settings,
	/// while AssetRipper converts assets according to its export settings.
	/// </summary>
	public void Export(string folder, IEnumerable<Asset> assets)
	{
		foreach (Asset asset in assets)
		{
			string file = Path.Join(folder, "Assets", asset.ClassName, asset.Name + (asset.ClassName == "TextAsset" ? "." + settings.TextExportMode.ToString().ToLowerInvariant() : Path.GetExtension(asset.OriginalPath)));
			Directory.CreateDirectory(Path.GetDirectoryName(file)!);
			File.WriteAllBytes(file, asset.Data);
		}
	}
}
