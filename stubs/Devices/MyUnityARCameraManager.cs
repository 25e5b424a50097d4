// Stand-in for the AR camera session (ARKit/ARCore plane detection): no camera here; the host reports each detected plane with DetectPlane.
using System.Collections.Generic;
using UnityEngine;

public class MyUnityARCameraManager : MonoBehaviour
{
    public bool IsPlaneDetectionOn { get; private set; } = true;
    private readonly List<GameObject> planes = new List<GameObject>();

    public void PlaneDetectionOn() { IsPlaneDetectionOn = true; }

    public void PlaneDetectionOff() { IsPlaneDetectionOn = false; }

    public void ResetScene()
    {
        foreach (GameObject plane in planes)
        {
            if (plane != null) Destroy(plane);
        }
        planes.Clear();
    }

    public GameObject DetectPlane(Vector3 center, Vector2 size)
    {
        if (!IsPlaneDetectionOn) return null;
        var plane = new GameObject("ARPlane");
        plane.tag = "ARPlane";
        plane.layer = 10;
        plane.transform.position = center;
        plane.AddComponent<BoxCollider>().size = new Vector3(size.x, 0.01f, size.y);
        planes.Add(plane);
        return plane;
    }
}
