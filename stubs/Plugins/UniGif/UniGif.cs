// Stand-in for the UniGif plug-in: decodes a GIF's frames with StbImageSharp into textures of its size.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using StbImageSharp;
using UnityEngine;

public static class UniGif
{
    public class GifTexture
    {
        public Texture2D texture2d;

        public GifTexture(Texture2D texture2d)
        {
            this.texture2d = texture2d;
        }
    }

    /// <summary>callback(frames, loop count (-1 without a loop extension), width, height); null frames when the bytes are no GIF.</summary>
    public static IEnumerator GetTextureListCoroutine(byte[] bytes, Action<List<GifTexture>, int, int, int> callback, FilterMode filterMode, TextureWrapMode wrapMode)
    {
        var frames = new List<GifTexture>();
        int width = 0, height = 0;
        try
        {
            width = bytes[6] | bytes[7] << 8;
            height = bytes[8] | bytes[9] << 8;
            foreach (var frame in ImageResult.AnimatedGifFramesFromStream(new MemoryStream(bytes), ColorComponents.RedGreenBlueAlpha))
            {
                frames.Add(new GifTexture(new Texture2D(frame.Width, frame.Height)));
            }
        }
        catch (Exception e)
        {
            Debug.LogError("UniGif: " + e.Message);
            frames = null;
        }
        yield return null;
        callback(frames, LoopCount(bytes), width, height);
    }

    static int LoopCount(byte[] bytes)
    {
        int at = Encoding.ASCII.GetString(bytes).IndexOf("NETSCAPE2.0", StringComparison.Ordinal);
        return at < 0 || at + 14 >= bytes.Length ? -1 : bytes[at + 13] | bytes[at + 14] << 8;
    }
}
