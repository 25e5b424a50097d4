// Stand-in for Unity's ScreenCapture: nothing is rendered here, so the screenshot is a blank 1x1 PNG, written (as on a phone) under Application.persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        private static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), blankPng);
        }
    }
}
