// Takes the AR screenshot and keeps copies; nothing is rendered here, so the picture is a blank 1x1 PNG.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class SSPreviewAndSave : MonoBehaviour
{
    private static readonly byte[] blankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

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

        File.WriteAllBytes(ScreenshotPath(), blankPng);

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
