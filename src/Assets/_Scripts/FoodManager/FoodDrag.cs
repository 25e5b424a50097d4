/*
 * Lets the player drag a food object with the mouse and drop it on the character to eat it.
 * OnMouseDown stores the offset between the pointer and the object's screen position, and
 * OnMouseDrag keeps that offset while moving the object. OnMouseUp starts a check that either
 * feeds the character and destroys the food, or puts the food back where it started. All three
 * mouse handlers do nothing while the food shop screen is active.
 */
using System.Collections;
using UnityEngine;

/*
 * Used for touching and dragging the food objects (grey cubes) so they can be eaten
 * Part of Food Manager UI
*/

public class FoodDrag : MonoBehaviour
{
    private Vector3 distance;
    private float posX, posY;
    private GameObject smooshy;
    private Vector3 originalPosition;
    public int foodID;
    private UIManager uiManager;

    
    void Start()
    {
        // The start position is recorded before anything moves the object; a drop away from the
        // character sends it back here.
        originalPosition = transform.position;
        smooshy = GameObject.FindGameObjectWithTag("SmooshyMushy");
        transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);    
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

  
    void OnMouseDown()
    {
        if (enabled)
        {
            if (!uiManager.GetIsFoodShopScreenActive())
            {
                // The screen-space z stored here is reused as the depth in OnMouseDrag, so the
                // object stays at the same distance from the camera while dragged.
                distance = Camera.main.WorldToScreenPoint(transform.position);
                posX = Input.mousePosition.x - distance.x;
                posY = Input.mousePosition.y - distance.y;
            }
        }
    }

    void OnMouseDrag()
    {
        if (enabled)
        {
            if (!uiManager.GetIsFoodShopScreenActive())
            {
                Vector3 curPos = new Vector3(Input.mousePosition.x - posX, Input.mousePosition.y - posY, distance.z);
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(curPos);
                transform.position = worldPos;
            }
        }
    }

    void OnMouseUp()
    {
        if (enabled)
        {
            if (!uiManager.GetIsFoodShopScreenActive())
            {
                StartCoroutine("FoodPositionCheck");
            }
        }
    }

    IEnumerator FoodPositionCheck()
    {
        smooshy = GameObject.FindGameObjectWithTag("SmooshyMushy");
            
        // The target point is 0.2 units above the character's pivot, and the drop counts when the
        // food lies within 0.65 units of it.
        if (Vector3.Distance(new Vector3(smooshy.transform.position.x, smooshy.transform.position.y + 0.2f, smooshy.transform.position.z), transform.position) < 0.65f)
        {
            smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.EatSit, true);
            AppManager.instance.GetFoodManager().EatFood(foodID);

            // The tutorial moves on only while the stored flag reads "false".
            if(PlayerPrefs.GetString("TutorialCompleted") == "false")
            {
                uiManager.tutorialManager.NextTutorialStep();
            }

            // A 0.5 second delay before the object is removed.
            Invoke("DestroyFood", 0.5f);
        }
        else
        {
            print("returnToOriginalPosition");

            for(float i = 0; i <= 1; i += Time.deltaTime)
            {
                // Lerp with t of 1 returns originalPosition, so the food is back at its start by
                // the first pass of the loop.
                this.transform.position = Vector3.Lerp(transform.position, originalPosition, 1f);
            }
        }
        yield return null;
    }

    private void DestroyFood()
    {
        Destroy(this.gameObject);
    }
}
