// Stand-in for the ARCore session controller: until the game world is placed, keeps it on the detected plane at the screen's centre.
using UnityEngine;

public class ARCoreController : MonoBehaviour
{
    public Transform gameWorld;
    public bool IsGameWorldPlaced { get; private set; }

    public void SetIsGameWorldPlaced(bool isPlaced) { IsGameWorldPlaced = isPlaced; }

    private void Update()
    {
        if (!IsGameWorldPlaced && gameWorld != null && Camera.main != null
            && Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out RaycastHit hit, 30f, 1 << 10))
            gameWorld.position = hit.point;
    }
}
