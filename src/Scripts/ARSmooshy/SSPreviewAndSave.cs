using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class SSPreviewAndSave : MonoBehaviour
{
    private string ScreenshotPath()
    {
        return Application.persistentDataPath + "/MyScreenshot.png";
    }

    public void TakeScreenshot(SelfieController.OnScreenshotTakenDelegate onScreenshotTaken)
    {
        StartCoroutine(CaptureAtEndOfFrame(onScreenshotTaken));
    }

    IEnumerator CaptureAtEndOfFrame(SelfieController.OnScreenshotTakenDelegate onScreenshotTaken)
    {
        yield return new WaitForEndOfFrame();

        Texture2D screenshot = ScreenCapture.CaptureScreenshotAsTexture();
        File.WriteAllBytes(ScreenshotPath(), screenshot.EncodeToPNG());
        Destroy(screenshot);

        if (onScreenshotTaken != null)
        {
            onScreenshotTaken();
        }
    }

    public void SaveScreenshot()
    {
        string savedPath = Application.persistentDataPath + "/Smooshy_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png";
        File.Copy(ScreenshotPath(), savedPath, true);
        Debug.Log("[SSPreviewAndSave] - SaveScreenshot: " + savedPath);
    }
}
