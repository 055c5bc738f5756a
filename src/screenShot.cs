/*
 * Renders the camera on this object at its BoxCollider's size into a Texture2D. When TakeHiResShot
 * is called or "k" is pressed, LateUpdate writes the image as a PNG under persistentDataPath and
 * then frees the texture and sprite.
 */
using UnityEngine;
using System.IO;
using System;
using UnityEngine.UI;

public class screenShot : MonoBehaviour
{
    private bool takeHiResShot = false;
    private int resWidth = 2550; 
    private int resHeight = 3300;
    private static string fName;
    public static string ScreenShotName(int width, int height)
    {
        return string.Format("{0}/screen_{1}x{2}_{3}.png",
                             Application.persistentDataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    void LateUpdate()
    {
        // The |= keeps a request made through TakeHiResShot even when k is not pressed; the flag
        // is cleared after one shot.
        takeHiResShot |= Input.GetKeyDown("k");
        if (takeHiResShot)
        {
            // Only the file is kept, so the sprite and its texture are destroyed right away.
            Sprite shot = takeScreenShotFile();
            Destroy(shot.texture);
            Destroy(shot);
            takeHiResShot = false;
        }
    }
    public Sprite takeScreenShotFile()
    {
        Texture2D screenShot = takeScreenShotTexture();
        byte[] bytes = screenShot.EncodeToPNG();
        // resWidth and resHeight already hold the collider size set by takeScreenShotTexture, not
        // 2550x3300, so an 800x600 box gives "screen_800x600_<time>.png".
        string filename = ScreenShotName(resWidth, resHeight);

        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(filename);
        Sprite _sprite = Sprite.Create(screenShot, new Rect(0, 0, resWidth, resHeight), new Vector2(0.5f, 0.5f));
        return _sprite;
    }
    public Sprite takeScreenShotSprite()
    {
        Texture2D screenShot = takeScreenShotTexture();
       
        Sprite _sprite = Sprite.Create(screenShot, new Rect(0, 0, resWidth, resHeight), new Vector2(0.5f, 0.5f));
        return _sprite;
    }
    /// <summary>
    /// The collider size is truncated to int. The camera is enabled only for this render, and RGB24
    /// drops alpha. The caller owns the returned texture.
    /// </summary>
    public Texture2D takeScreenShotTexture()
    {
        var _cam = GetComponent<Camera>();
        BoxCollider box = GetComponent<BoxCollider>();
        resWidth = (int)box.size.x;
        resHeight = (int)box.size.y;
        setCaremaSize(_cam, resHeight);
        _cam.enabled = true; // JUST IN CASE 
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        _cam.targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        _cam.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        _cam.targetTexture = null;
        RenderTexture.active = null; // JUST IN CASE 
        Destroy(rt);
        _cam.enabled = false;
        screenShot.Apply();
        return screenShot;
    }
    void setCaremaSize(Camera cam, float boxYsize)
    {
        float _height = 1280;
        // A box height of 640 gives an orthographic size of 0.5.
        cam.orthographicSize = boxYsize / _height;
    }
}
