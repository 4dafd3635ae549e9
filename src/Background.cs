/*
 * A panel painted with the theme's SystemRegionBrush, following its changes.
 */
using Avalonia.Controls;

namespace AssetRipper.GUI;

public class Background : Panel
{
	public Background() => Bind(BackgroundProperty, this.GetResourceObservable("SystemRegionBrush"));
}
