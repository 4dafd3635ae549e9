/*
 * Builds a labelled drop-down for one enum option: a text block bound one way to OptionTitle,
 * above a combo box that lists every value of the enum and is bound two ways to SelectedValue.
 * SelectedValue also binds two ways by default, so a choice in the box flows through to whatever
 * setting the control is bound to, and a change of that setting shows in the box. Each closed
 * subclass fixes the enum for one export option.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using AssetRipper.Export.UnityProjects.Project;

namespace AssetRipper.GUI.Components;

/// <summary>
/// An option's title over a combo box of every value of <typeparamref name="T"/>.
/// </summary>
public class BaseConfigurationDropdown<T> : StackPanel where T : struct, Enum
{
	public static readonly StyledProperty<string?> OptionTitleProperty =
		AvaloniaProperty.Register<BaseConfigurationDropdown<T>, string?>(nameof(OptionTitle));
	public static readonly StyledProperty<T> SelectedValueProperty =
		AvaloniaProperty.Register<BaseConfigurationDropdown<T>, T>(nameof(SelectedValue), defaultBindingMode: BindingMode.TwoWay);

	public BaseConfigurationDropdown()
	{
		Children.Add(new TextBlock { [!TextBlock.TextProperty] = this[!OptionTitleProperty] });
		// Enum.GetValues lists the members sorted by value, and SelectedValue starts at
		// default(T), the zero member; for TextExportMode that is Txt, which the box shows
		// selected before anything is set.
		Children.Add(new ComboBox { ItemsSource = Enum.GetValues<T>(), [!SelectingItemsControl.SelectedItemProperty] = this[!!SelectedValueProperty] });
	}

	public string? OptionTitle { get => GetValue(OptionTitleProperty); set => SetValue(OptionTitleProperty, value); }
	public T SelectedValue { get => GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }
}

public class MeshExportConfigDropdown : BaseConfigurationDropdown<MeshExportFormat> { }
public class AudioExportConfigDropdown : BaseConfigurationDropdown<AudioExportFormat> { }
public class ShaderExportConfigDropdown : BaseConfigurationDropdown<ShaderExportMode> { }
public class ImageExportConfigDropdown : BaseConfigurationDropdown<ImageExportFormat> { }
public class SpriteExportConfigDropdown : BaseConfigurationDropdown<SpriteExportMode> { }
public class BundledAssetsExportConfigDropdown : BaseConfigurationDropdown<BundledAssetsExportMode> { }
public class TerrainExportConfigDropdown : BaseConfigurationDropdown<TerrainExportMode> { }
public class TextExportConfigDropdown : BaseConfigurationDropdown<TextExportMode> { }
public class ScriptExportModeConfigDropdown : BaseConfigurationDropdown<ScriptExportMode> { }
public class ScriptContentLevelConfigDropdown : BaseConfigurationDropdown<ScriptContentLevel> { }
public class ScriptLanguageVersionConfigDropdown : BaseConfigurationDropdown<ScriptLanguageVersion> { }
