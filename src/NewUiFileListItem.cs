using AssetRipper.Export.UnityProjects.Project;

namespace AssetRipper.GUI;

/// <summary>
/// A node of the asset tree: a collection holding its assets, or one asset.
/// </summary>
public class NewUiFileListItem
{
	public string DisplayAs { get; init; } = "";
	public List<NewUiFileListItem>? SubItems { get; init; }
	public Asset? AsObjectAsset { get; init; }
}
