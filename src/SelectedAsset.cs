/*
 * Supplies the asset tabs for one asset: summary text, a TextAsset's text, a Texture2D decoded at
 * construction, a one-level field tree, and playback of an AudioClip's bytes. The player is
 * created on the first TogglePause; its events arrive off the UI thread and are posted to it,
 * where Show stores position and pause state and raises their change events.
 */
using System.ComponentModel;
using AssetRipper.Export.UnityProjects.Project;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using LibVLCSharp.Shared;

namespace AssetRipper.GUI;

/// <summary>
/// What the asset tabs show for the selected asset; an audio clip plays from its bytes in memory.
/// </summary>
public class SelectedAsset(Asset asset) : INotifyPropertyChanged
{
	/// <summary>
	/// Static, so one LibVLC instance serves every selected asset once first created.
	/// </summary>
	private static LibVLC? libVLC;
	private Media? media;
	private MediaPlayer? player;
	private long position;

	public event PropertyChangedEventHandler? PropertyChanged;

	public Asset Asset => asset;

	public string BasicInformation => $"Name: {asset.Name}\nClass: {asset.ClassName}\nPath ID: {asset.PathID}\nCollection: {asset.Collection}\nOriginal path: {asset.OriginalPath}\nSize: {asset.Data.Length} bytes";

	public bool HasTextData => asset.ClassName == "TextAsset";
	public string? TextAssetData => asset.Fields.GetValueOrDefault("m_Script") as string;

	public bool HasImageData => ImageData != null;
	public Bitmap? ImageData { get; } = asset.ClassName == "Texture2D" ? new Bitmap(new MemoryStream(asset.Data)) : null;

	public bool HasAudioData => asset.ClassName == "AudioClip";
	public bool IsPaused { get; private set; } = true;
	/// <summary>
	/// E.g. a position of 1500 ms in a clip whose m_Length is 2.0 reads "0:01 / 0:02"; an asset
	/// without m_Length makes this getter throw.
	/// </summary>
	public string PositionString => $"{TimeSpan.FromMilliseconds(position):m\\:ss} / {TimeSpan.FromSeconds((float)asset.Fields["m_Length"]):m\\:ss}";

	public bool YamlTreeIsSupported => asset.Fields.Count > 0;
	public YamlNode[] YamlTree => [new($"{asset.ClassName} {asset.Name}", asset.Fields.Select(pair => new YamlNode($"{pair.Key}: {pair.Value}", [])).ToArray())];

	public void TogglePause()
	{
		if (player == null)
		{
			Core.Initialize();
			media = new Media(libVLC ??= new LibVLC(), new StreamMediaInput(new MemoryStream(asset.Data)));
			player = new MediaPlayer(media);
			player.TimeChanged += (_, e) => Dispatcher.UIThread.Post(() => Show(e.Time, IsPaused));
			// At the end the display rewinds to 0:00 and shows paused, so the next toggle plays
			// again.
			player.EndReached += (_, _) => Dispatcher.UIThread.Post(() => { player.Stop(); Show(0, true); });
		}
		if (IsPaused)
			player.Play();
		else
			player.Pause();
		// Shows the new state at once rather than waiting for the player's next time event.
		Show(position, !IsPaused);
	}

	public void Stop() => player?.Stop();

	private void Show(long time, bool paused)
	{
		position = time;
		IsPaused = paused;
		PropertyChanged?.Invoke(this, new(nameof(PositionString)));
		PropertyChanged?.Invoke(this, new(nameof(IsPaused)));
	}
}

public record YamlNode(string DisplayName, YamlNode[] Children);
