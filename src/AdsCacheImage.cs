/*
 * Caches ad images per game name. A key is the game name plus a suffix. PlayerPrefs keeps the
 * image URL under that key, and a PNG named after the same key sits in the persistent data folder.
 * CacheBackground and CacheIcon record the URL. IsDownloadedBackground and IsDownloadedIcon report
 * a hit only when the stored URL matches and the file exists. GetBackgroundFromDevice and
 * GetIconFromDevice load that file as a Sprite.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class AdsCacheImage
{
    public const string extendNameBackground = "_background";
    public const string extendNameIcon = "_icon";
    public AdsCacheImage()
    {
    }

    bool IsDownLoaded(string key, string url)
    {
        string urlDownloaded = string.Empty;
        urlDownloaded = PlayerPrefs.GetString(key, string.Empty);
        // A different URL stored under the key counts as a miss even when the file exists.
        if (!string.IsNullOrEmpty(urlDownloaded) && urlDownloaded.CompareTo(url) == 0)
        {

            string path = Path.Combine(Application.persistentDataPath, key + ".png");
            

            if (File.Exists(path))
            {

                return true;
            }
        }
        
        return false;
    }

    void CacheImageToDevice(string filename, Texture2D image)
    {
        string path = Path.Combine(Application.persistentDataPath, filename + ".png");
        Debug.Log(path);
        var data = image.EncodeToPNG();
        File.WriteAllBytes(path, data);
    }

    Sprite GetImageFromDevice(string fileName)
    {

        string path = Path.Combine(Application.persistentDataPath, fileName + ".png");
        if (File.Exists(path))
        {
            var rawData = File.ReadAllBytes(path);
            // The 2x2 size is only a starting size, since LoadImage resizes the texture to the
            // decoded image.
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(rawData);
            try
            {

                // A Vector2.zero pivot puts the sprite origin at its bottom-left corner.
                var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                return sprite;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }


        }
        // A missing file or a failed Sprite.Create gives null.
        return null;
    }

    public void CacheBackground(string gameName, string url)
    {
        // For example, game name "game1" gives key "game1_background", which is also the PNG file
        // name.
        string key = gameName + extendNameBackground;
        PlayerPrefs.SetString(key, url);
        PlayerPrefs.Save();
    }

    public void CacheIcon(string gameName, string url)
    {
        string key = gameName + extendNameIcon;
        PlayerPrefs.SetString(key, url);
        PlayerPrefs.Save();
    }

    public bool IsDownloadedBackground(string gameName,string url)
    {
        string key = gameName + extendNameBackground;
        return IsDownLoaded(key, url);
    }

    public bool IsDownloadedIcon(string gameName, string url)
    {
        string key = gameName + extendNameIcon;
        return IsDownLoaded(key, url);
    }

    public Sprite GetBackgroundFromDevice(string gameName)
    {
        string fileName = gameName + extendNameBackground;
        return GetImageFromDevice(fileName);
    }

    public Sprite GetIconFromDevice(string gameName)
    {
        string fileName = gameName + extendNameIcon;
        return GetImageFromDevice(fileName);
    }
}
