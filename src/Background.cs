using Avalonia.Controls;

namespace AssetRipper.GUI;

/// <summary>
/// A plain backdrop behind the transparent window, in the theme's own background colour.
/// </summary>
public class Background : Panel
{
	public Background() => Bind(BackgroundProperty, this.GetResourceObservable("SystemRegionBrush"));
}
