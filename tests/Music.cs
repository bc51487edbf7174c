// Test helper: a music library under /sdcard/ (the Android path the code scans), made of copies of
// tests/data/beat.mp3 retagged with TagLib; the folder is deleted afterwards.
using System;
using System.IO;

public sealed class Music : IDisposable
{
	public static readonly string Beat = Path.Combine(AppContext.BaseDirectory, "data", "beat.mp3");
	public readonly string Folder = Path.Combine("/sdcard", "visualizer-test-" + Guid.NewGuid().ToString("N"));

	public Music() { Directory.CreateDirectory(Folder); }

	/// <summary>Adds a copy of the test song; null tags stay unset, and a picture can be embedded.</summary>
	public string Add(string fileName, string artist, string album, string title, byte[] picture = null)
	{
		string path = Path.Combine(Folder, fileName);
		File.Copy(Beat, path);
		using (var file = TagLib.File.Create(path))
		{
			if (artist != null) file.Tag.Performers = new[] { artist };
			if (album != null) file.Tag.Album = album;
			if (title != null) file.Tag.Title = title;
			if (picture != null) file.Tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture(new TagLib.ByteVector(picture)) };
			file.Save();
		}
		return path;
	}

	public void Dispose()
	{
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}
