using UnityEngine;

public class GiftButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        // This runs on every enable. For the tutorial, the button hides only when the stored value
        // is exactly "false".
        if (!AppManager.instance.GetFyberManager().GetIsAdAvailable() 
            || PlayerPrefs.GetString("TutorialCompleted") == "false") {
            gameObject.SetActive(false);
        }
    }
}
