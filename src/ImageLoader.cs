using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Downloads pictures, such as the friends' avatars, and sets them as an image's sprite.
/// </summary>
public class ImageLoader : Singleton<ImageLoader>
{
    private readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

    /// <summary>
    /// With useCache, a picture already downloaded is used again.
    /// </summary>
    public void LoadImage(string url, Image image, bool useCache)
    {
        if (useCache && cache.TryGetValue(url, out Sprite cached))
        {
            image.sprite = cached;
            return;
        }
        new HTTPRequest(new Uri(url), HTTPMethods.Get, (request, response) =>
        {
            Texture2D texture = new Texture2D(2, 2);
            if (!response.IsSuccess || !texture.LoadImage(response.Data))
            {
                Debug.LogError("ImageLoader Error " + url);
                return;
            }
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (useCache)
            {
                cache[url] = sprite;
            }
            image.sprite = sprite;
        }).Send();
    }
}
