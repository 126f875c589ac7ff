/*
 * Downloads an image from a URL, shows it on a UI Image, and saves a PNG copy under the app's
 * persistent data folder. The request is sent at once and returns before the image arrives. The
 * callback turns the response into a texture, writes it to disk through CacheImageToDevice, then
 * builds the sprite.
 */
using System;
using System.IO;
using BestHTTP;
using Newtonsoft.Json;
using ALLATRO.SDK.Ads.Responses;
using UnityEngine;
using UnityEngine.UI;

namespace ALLATRO.SDK.Ads
{
    public class AdsServices
    {
        /// <summary>
        /// The key becomes the cached file name, key + ".png".
        /// </summary>
        public static void LoadImageFromUrl(String url, Image image,String key = "a")
        {
            new BestHTTP.HTTPRequest(new Uri(url),
                                            (HTTPRequest request, HTTPResponse response) =>
                                            {
                                                // Any exception while decoding, caching or building
                                                // the sprite is logged, and the image keeps its
                                                // previous sprite.
                                                try
                                                {
                                                    Texture2D texture = response.DataAsTexture2D;
                                                    CacheImageToDevice(key, texture);
                                                    // The sprite covers the whole texture and has a
                                                    // bottom-left pivot (Vector2.zero).
                                                    image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Debug.LogError(ex);
                                                }
                                            }).Send();
        }

        private static void CacheImageToDevice(string filename, Texture2D image)
        {
            string baseDir = Path.GetFullPath(Application.persistentDataPath);
            // GetFullPath resolves ".." segments in the key, so the check below sees the real
            // target folder.
            string path = Path.GetFullPath(Path.Combine(baseDir, filename + ".png"));
            // The trailing separator stops a sibling folder whose name starts with the same text,
            // such as "data2" next to "data", from passing the prefix test.
            string basePrefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            if (!path.StartsWith(basePrefix, StringComparison.Ordinal))
            {
                Debug.LogError("Image cache path is outside the data folder: " + path);
                return;
            }
            Debug.Log(path);
            var byteArray = image.EncodeToPNG();
            File.WriteAllBytes(path, byteArray);
        }
    }
}
