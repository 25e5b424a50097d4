/*
 * Plays the box shake sound through the UI sounds player cached in Awake.
 */
using UnityEngine;

public class LootBoxAnimHelper : MonoBehaviour
{

    UISoundsPlayer uiSoundsPlayer;

    // Use this for initialization
    void Awake()
    {
        uiSoundsPlayer = AppManager.instance.GetUISoundsPlayer();
    }

    public void ShakeTheBox()
    {
        uiSoundsPlayer.ShakeBox();
    }
}
