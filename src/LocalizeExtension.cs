using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace AssetRipper.GUI;

/// <summary>
/// <c>{local:Localize key}</c>: the window's localized text for the key, following the chosen language.
/// </summary>
public class LocalizeExtension(string key) : MarkupExtension
{
	public override object ProvideValue(IServiceProvider serviceProvider)
		=> new Binding($"[{key}]") { Source = MainWindow.Instance!.LocalizationManager, Mode = BindingMode.OneWay };
}
