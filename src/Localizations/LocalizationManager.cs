/*
 * Loads every embedded .txt resource once into a key-to-text map per language, named by the
 * resource name without ".txt". Keys are looked up in the active language's map, and a missing key
 * gives back the key itself. Apply switches the language and raises the events that bound views
 * listen to.
 */
using System.ComponentModel;
using System.Globalization;

namespace AssetRipper.GUI.Localizations;

/// <summary>
/// Serves the active language's texts from one file of <c>key=value</c> lines per language,
/// falling back to the key.
/// </summary>
public class LocalizationManager : INotifyPropertyChanged
{
	private static readonly Dictionary<string, Dictionary<string, string>> Texts = typeof(LocalizationManager).Assembly
		.GetManifestResourceNames().Where(name => name.EndsWith(".txt")).ToDictionary(name => name[..^".txt".Length], Read);

	private string activeLanguage = "en";

	public event PropertyChangedEventHandler? PropertyChanged;

	public IReadOnlyList<SupportedLanguage> SupportedLanguages => Texts.Keys.Order().Select(code => new SupportedLanguage(this, code)).ToList();

	public string this[string key] => Texts[activeLanguage].GetValueOrDefault(key, key);

	/// <summary>
	/// Splits at line feeds and trims each line, so a trailing carriage return goes, then splits
	/// each line at its first '=' only: "a=b=c" gives key "a" and text "b=c".
	/// </summary>
	private static Dictionary<string, string> Read(string resource)
	{
		using StreamReader reader = new(typeof(LocalizationManager).Assembly.GetManifestResourceStream(resource)!);
		return reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
			.Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
	}

	public class SupportedLanguage(LocalizationManager manager, string languageCode)
	{
		public string LanguageCode => languageCode;
		public string DisplayName => CultureInfo.GetCultureInfo(languageCode).NativeName;
		public bool IsActive => manager.activeLanguage == languageCode;

		public void Apply()
		{
			manager.activeLanguage = languageCode;
			// Bindings to the indexer refresh on "Item" only.
			manager.PropertyChanged?.Invoke(manager, new PropertyChangedEventArgs("Item"));
			// SupportedLanguages builds new items on every read and IsActive raises no event of
			// its own, so this event is what refreshes each item's IsActive.
			manager.PropertyChanged?.Invoke(manager, new PropertyChangedEventArgs(nameof(SupportedLanguages)));
		}

		public override string ToString() => DisplayName;
	}
}
