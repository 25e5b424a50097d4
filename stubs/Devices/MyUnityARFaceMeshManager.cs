// Stand-in for the ARKit face tracking session: the face's expression is set from outside (the host) on its ExpressionDetector.
using UnityEngine;

public class MyUnityARFaceMeshManager : MonoBehaviour
{
    public static MyUnityARFaceMeshManager instance;
    private readonly ExpressionDetector expressionDetector = new ExpressionDetector();

    private void Awake() { instance = this; }

    private void OnDestroy() { if (instance == this) instance = null; }

    public ExpressionDetector GetExpressionDetector() { return expressionDetector; }
}

public class ExpressionDetector
{
    public bool isTongue, isSmile, isFrown;

    public bool GetIsTongue() { return isTongue; }
    public bool GetIsSmile() { return isSmile; }
    public bool GetIsFrown() { return isFrown; }
}
