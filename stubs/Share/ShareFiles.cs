// Stand-in only, for the share plugins (TwitterManager, InstagramManager): instead of posting,
// writes the text and the image under Application.persistentDataPath/shared.
using System;
using System.IO;
using UnityEngine;

internal static class ShareFiles
{
    static int count;

    // Writes <prefix>_<n>.txt and, when there is an image, <prefix>_<n>.png; returns false on an IO error.
    public static bool Write(string prefix, string text, Texture2D image)
    {
        try
        {
            string dir = Path.Combine(Application.persistentDataPath, "shared");
            Directory.CreateDirectory(dir);
            count++;
            string name = prefix + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + count;
            File.WriteAllText(Path.Combine(dir, name + ".txt"), text ?? string.Empty);
            if (image != null)
            {
                byte[] png = image.EncodeToPNG();
                if (png != null)
                    File.WriteAllBytes(Path.Combine(dir, name + ".png"), png);
            }
            Debug.Log("Shared (" + prefix + ") to " + Path.Combine(dir, name));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Share write failed: " + e.Message);
            return false;
        }
    }
}
