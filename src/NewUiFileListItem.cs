namespace AssetRipper.GUI;

/// <summary>
/// A node of the asset tree.
/// </summary>
public class NewUiFileListItem
{
	public object? AsObjectAsset { get; init; }
}
