// Stand-in for the OS share sheet: keeps the last shared file path and logs it.
using UnityEngine;

public class MyNativeShare : MonoBehaviour
{
    public string LastSharedPath { get; private set; }

    public void Share(string path)
    {
        LastSharedPath = path;
        Debug.Log("Share: " + path);
    }
}
