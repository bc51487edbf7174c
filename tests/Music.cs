// Test helper: a music library under /sdcard/ (the Android path the code scans), made of copies of
// tests/data/beat.mp3 retagged with TagLib, and on request linked under /storage/; both are deleted afterwards.
using System;
using System.IO;

public sealed class Music : IDisposable
{
	public static readonly string Beat = Path.Combine(AppContext.BaseDirectory, "data", "beat.mp3");
	public readonly string Folder = Path.Combine("/sdcard", "visualizer-test-" + Guid.NewGuid().ToString("N"));

	string link;
	bool madeStorage;

	public Music() { Directory.CreateDirectory(Folder); }

	/// <summary>Makes the folder reachable under /storage/ too, as primary storage is on a device.</summary>
	public void AlsoUnderStorage()
	{
		madeStorage = !Directory.Exists("/storage");
		link = Path.Combine("/storage", Path.GetFileName(Folder));
		Directory.CreateDirectory("/storage");
		Directory.CreateSymbolicLink(link, Folder);
	}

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
		if (link != null) { Directory.Delete(link); if (madeStorage) Directory.Delete("/storage"); }
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}
