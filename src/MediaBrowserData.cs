/*
 * Plain data holders for the media browser: raw file records, an artist, album and song tree
 * linked by integer ids, a cache of flat lists, a saved browser position, and a queued artwork
 * load. The classes have no behaviour; other classes fill them in and read them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.UI;
using VRStandardAssets.Utils;


//XML class, used for loading the media in the directory.
public class MediaFile {
    public string artistName;
    public string songName;
    public string albumName;
    public string fileName;

    public string filePath;

    public float length;
}

public class Artist {
    public int id;
    public string name;

    /// <summary>
    /// Initialized inline so a new Artist never has a null album list. Album.songs and the three
    /// MediaCache lists are set up the same way.
    /// </summary>
    public List<Album> albums = new List<Album>();
}

public class Album {

    public int id;

    public string name;

    public int artistId;

    public int artistAlbumId;

    public List<Song> songs = new List<Song>();
}

public class Song {
    public int id;

    public int artistId;

    public int albumId;

    public string artistName;

    public string name;

    public float length;

    public string filePath;
    public string fileName;
}
public class MediaCache {
    public List<Artist> mediaArtists = new List<Artist>();
    public List<Album> mediaAlbums = new List<Album>();
    public List<Song> mediaSongs = new List<Song>();
}


public class ViewHistoryInstance {

    public UIMediaBrowser.mediaViews view;

    public int artistId;

    public int albumId;

    public int viewOffset;
}

public class LoadArtworkQueueItem {
    /// <summary>
    /// Holds the index of the button whose artwork should load, not a reference to the button.
    /// </summary>
    public int button;

    public string filePath;
}
