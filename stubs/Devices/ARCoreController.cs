// Stand-in for the ARCore session controller: keeps whether the game world has been placed.
using UnityEngine;

public class ARCoreController : MonoBehaviour
{
    public bool IsGameWorldPlaced { get; private set; }

    public void SetIsGameWorldPlaced(bool isPlaced) { IsGameWorldPlaced = isPlaced; }
}
