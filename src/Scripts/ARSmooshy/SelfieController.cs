// The selfie modes' screenshot callback type.
using UnityEngine;

public class SelfieController : MonoBehaviour
{
    public delegate void OnScreenshotTakenDelegate();
}
