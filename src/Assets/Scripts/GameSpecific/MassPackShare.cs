/*
 * Captures game camera and HUD camera images into one offscreen render texture, saves the result
 * as a JPEG under the persistent data path, and on Android hands that file to a share intent. A
 * capture normally starts with SaveScreenshotToRam, which renders the game camera at end of frame
 * and sets isScreenshotTaken_. AddHudToScreenshotAndSaveToDisc or ShareImage then reads the
 * texture, writes the file and clears the flag. Both capture steps run as coroutines, so the flag
 * is set only after the frame ends. ResetScreenshot rebuilds the texture when the screen size
 * changes.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class MassPackShare : SolvaVo.Collections.Singleton<MassPackShare>
{
    /// <summary>
    /// Size of the current render texture, kept so reads and rebuild checks use the dimensions it
    /// was created with.
    /// </summary>
    private int screenshotWidth_;
    private int screenshotHeight_;
    private RenderTexture screenshotRenderTexture_ = null;
    /// <summary>
    /// Set after the game camera has rendered into the texture and cleared by whichever save
    /// consumes it, so one capture is written at most once.
    /// </summary>
    private bool isScreenshotTaken_ = false;

    public MassPackShare()
    {
        // do nothing
    }

    /// <summary>
    /// Requested capture width, shared by all instances; CreateScreenshotTexture lowers it
    /// permanently to Screen.width when the screen is narrower.
    /// </summary>
    static private int screenshotWidthSet_ = 640;

    private void Awake()
    {
        CreateScreenshotTexture();
    }

    private void OnDestroy()
    {
        // Releases the render texture and clears the active target, so no later read points at the
        // destroyed texture.
        Object.Destroy(screenshotRenderTexture_);
        screenshotRenderTexture_ = null;
        RenderTexture.active = null;
    }

    /// <summary>
    /// Only reads Instance and calls an empty method, so its effect is whatever reading Instance
    /// does.
    /// </summary>
    public static void Initialization()
    {
        var instance = MassPackShare.Instance;
        instance.DoNothing();
    }

    private void DoNothing()
    {
        // do nothing
    }

    private void CreateScreenshotTexture()
    {
        if (screenshotWidthSet_ > Screen.width)
        {
            screenshotWidthSet_ = Screen.width;
        }

        screenshotWidth_ = screenshotWidthSet_;
        // Height keeps the screen aspect using integer division, e.g. a 1920x1080 screen gives
        // 640x360.
        screenshotHeight_ = screenshotWidth_ * Screen.height / Screen.width;

        // The 24 requests a depth buffer, so cameras rendering here can depth-test.
        screenshotRenderTexture_ = new RenderTexture(screenshotWidth_, screenshotHeight_, 24);
    }

    public static void ResetScreenshot()
    {
        MassPackShare.Instance._ResetScreenshot();
    }

    private void _ResetScreenshot()
    {
        // Drops any pending capture even when the texture is kept.
        isScreenshotTaken_ = false;

        int width = screenshotWidthSet_;
        // Recomputes the size for the current screen; after a rotation from 1920x1080 to 1080x1920
        // this gives 640*1920/1080 = 1137, which differs from 360 and forces a rebuild.
        int height = width * Screen.height / Screen.width;

        if ((screenshotWidth_ != width) || (screenshotHeight_ != height))
        {
            QuaneRen.Log("_ResetScreenshot");

            Object.Destroy(screenshotRenderTexture_);
            CreateScreenshotTexture();
        }
    }

    public static bool IsScreenshotTaken()
    {
        return MassPackShare.Instance._IsScreenshotTaken();
    }

    private bool _IsScreenshotTaken()
    {
        return isScreenshotTaken_;
    }

    public static void SaveScreenshotToRam(Camera _gameCamera)
    {
        MassPackShare.Instance._SaveScreenshotToRam(_gameCamera);
    }

    private void _SaveScreenshotToRam(Camera _gameCamera)
    {
        StartCoroutine(TakeScreenshotToRam(_gameCamera));
    }

    System.Collections.IEnumerator TakeScreenshotToRam(Camera _gameCamera)
    {
        QuaneRen.Log("TakeScreenshotToRam");
        if (_gameCamera != null)
        {
            // Defers the render until the current frame has finished rendering.
            yield return new WaitForEndOfFrame();

            _gameCamera.targetTexture = screenshotRenderTexture_;
            _gameCamera.Render();
            // Restoring null sends the camera back to drawing on screen.
            _gameCamera.targetTexture = null;

            // With a null camera the coroutine ends without setting the flag, so later saves write
            // nothing new.
            isScreenshotTaken_ = true;
       }
    }

    public static void AddHudToScreenshotAndSaveToDisc(Camera _hudCamera, string _imageName)
    {
        MassPackShare.Instance._AddHudToScreenshotAndSaveToDisc(_hudCamera, _imageName);
    }

    private void _AddHudToScreenshotAndSaveToDisc(Camera _hudCamera, string _imageName)
    {
        StartCoroutine(_AddHudToScreenshotAndSaveToDiscCoroutine(_hudCamera, _imageName));
    }

	private IEnumerator _AddHudToScreenshotAndSaveToDiscCoroutine(Camera _hudCamera, string _imageName)
    {

        if (_hudCamera != null)
        {
            // The HUD camera is switched on only for this capture and switched off again at the
            // end.
            _hudCamera.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();

            // Renders the HUD into the same texture as the game image; whether it overlays that
            // image depends on this camera's clear flags.
            _hudCamera.targetTexture = screenshotRenderTexture_;
            _hudCamera.Render();
            _hudCamera.targetTexture = null;

            // Without a prior game capture the HUD is rendered but nothing is written.
            if (isScreenshotTaken_)
            {
                string path = Path.Combine(Application.persistentDataPath, _imageName);

                isScreenshotTaken_ = false;
                // ReadPixels copies from RenderTexture.active, so the capture texture must be made
                // active before the read and released right after.
                RenderTexture.active = screenshotRenderTexture_;

                // RGB24 drops alpha, which JPEG cannot store anyway.
                Texture2D screenshotTexture = new Texture2D(screenshotWidth_, screenshotHeight_, TextureFormat.RGB24, false);

                screenshotTexture.ReadPixels(new Rect(0.0f, 0.0f, screenshotWidth_, screenshotHeight_), 0, 0);

                RenderTexture.active = null;

                byte[] bytes = screenshotTexture.EncodeToJPG();

                File.WriteAllBytes(path, bytes);

                Object.Destroy(screenshotTexture);
            }

            _hudCamera.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resamples source to a new texture of the target size with bilinear filtering. incX reduces
    /// to 1/targetWidth and incY to 1/targetHeight, so pixel i maps to normalized coordinates ((i %
    /// targetWidth)/targetWidth, (i / targetWidth)/targetHeight); for a 4x2 target, i = 5 samples
    /// (0.25, 0.5). The source must be readable for GetPixelBilinear.
    /// </summary>
    Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        Color[] resultPixels = result.GetPixels(0);

        float incX = (1.0f / source.width) * ((float)source.width / targetWidth);
        float incY = (1.0f / source.height) * ((float)source.height / targetHeight);

        for (int i = 0; i < resultPixels.Length; i++)
        {
            resultPixels[i] = source.GetPixelBilinear(incX * ((float)i % targetWidth), incY * Mathf.Floor(i / targetWidth));
        }

        result.SetPixels(resultPixels, 0);
        // Apply uploads the written pixels to the GPU copy.
        result.Apply();

        return result;
    }

    public static bool ShareImage(string _shareText, string _imageName)
    {
        return MassPackShare.Instance._ShareImage(_shareText, _imageName);
    }

    private bool _ShareImage(string _shareText, string _imageName)
    {
        string path = Path.Combine(Application.persistentDataPath, _imageName);

        // When no fresh capture is pending this step is skipped, and any file already at path from
        // an earlier save is shared instead.
        if (isScreenshotTaken_)
        {
            isScreenshotTaken_ = false;
            RenderTexture.active = screenshotRenderTexture_;

            Texture2D screenshotTexture = new Texture2D(screenshotWidth_, screenshotHeight_, TextureFormat.RGB24, false);

            screenshotTexture.ReadPixels(new Rect(0, 0, screenshotWidth_, screenshotHeight_), 0, 0);

            RenderTexture.active = null;

            try
            {
                byte[] bytes = screenshotTexture.EncodeToJPG();
                File.WriteAllBytes(path, bytes);
            }
            catch (System.Exception e)
            {
                QuaneRen.Log("Screenshot Exception: " + e.ToString());
                // Removes a partially written file so the existence check below does not share it.
                File.Delete(path);
            }

            Object.Destroy(screenshotTexture);
        }

        // Only Android builds a share; every other platform returns false, even after writing the
        // file.
        if (Application.platform == RuntimePlatform.Android)
        {
            // Returns false when no file has been written under this name.
            if (!File.Exists(path))
            {
                return false;
            }

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

            // Intent builder calls return the intent as a new Java reference, which is disposed
            // immediately to release it.
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND")).Dispose();
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), _shareText).Dispose();

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
            // Uri.fromFile gives a file URI pointing at the JPEG in the app's persistent data
            // path.
            AndroidJavaObject fileUri = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), fileUri).Dispose();
            intentObject.Call<AndroidJavaObject>("setType", "image/jpeg").Dispose();

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            // Opens the system share flow with the text, the image stream and the JPEG MIME type
            // attached.
            currentActivity.Call("startActivity", intentObject);

            // Releases every Java reference created above.
            fileUri.Dispose();
            fileObject.Dispose();
            uriClass.Dispose();
            currentActivity.Dispose();
            unity.Dispose();
            intentObject.Dispose();
            intentClass.Dispose();

            return true;
        }

        return false;
    }
}
