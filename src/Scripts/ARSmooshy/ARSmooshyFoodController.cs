/*
 * Lets the player drag food from a holder and throw it at the smooshy. InitGame finds the smooshy
 * by tag, shows the food UI and enables input. Update then picks food under the pointer on press
 * and keeps it at the pointer while held. On release it either throws the food along its recent
 * drag direction or returns it. Bringing food close enough feeds the smooshy directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ARSmooshyFoodController : MonoBehaviour
{
    [SerializeField]
    private GameObject gamePanel = null;
    [SerializeField]
    private GameObject foodPanel = null;
    [SerializeField]
    private GameObject foodHolder = null;


    private GameObject smooshy = null;
    private GameObject foodObject = null;
    private Vector3 foodObjectStartPos;
    private bool isInit;
    /// <summary>
    /// Recent world positions of the held food, at most 11 after each enqueue; the oldest entry is
    /// the start of the throw direction.
    /// </summary>
    private Queue<Vector3> foodObjectLastPosQueue;

    void Update()
    {
        if (isInit)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                // Only colliders on the Food layer are hit, and food that is already thrown is not
                // picked again.
                int layerMask = 1 << LayerMask.NameToLayer("Food");
                if (Physics.Raycast(ray, out RaycastHit hit, 1000f, layerMask))
                {
                    if (hit.transform.tag == "Food" && !hit.transform.gameObject.GetComponent<ARSmooshyFood>().GetIsInWorld())
                    {
                        foodObject = hit.transform.gameObject;
                        foodObjectStartPos = foodObject.transform.localPosition;
                        foodObjectLastPosQueue = new Queue<Vector3>();
                    }
                }
            }

            if (Input.GetButtonUp("Fire1") && foodObject)
            {
                // Direction is the current position minus the oldest kept one, so it spans roughly
                // the last eleven frames. The drag branch also runs on the press frame, so an
                // entry is normally queued before release. Example: moving 0.05 over those frames
                // passes the 0.01 check and is thrown.
                Vector3 direction = foodObject.transform.position - foodObjectLastPosQueue.Dequeue();
                Debug.Log("dir mag: " + direction.magnitude+ " queue legnth: "  + foodObjectLastPosQueue.Count);
                if (direction.magnitude > 0.01)
                {
                    Debug.Log("throw");
                    foodObject.GetComponent<ARSmooshyFood>().Throw(this, foodObjectStartPos, foodHolder, direction, smooshy);
                    foodObject = null;

                }
                else
                {
                    Debug.Log("dont throw - reset");
                    Reset();
                }
            }


            else if (foodObject)
            {
                // Keeps the food under the pointer, 0.15 units in front of the camera.
                Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.15f));
                foodObject.transform.position = pos;

                // Coming within 0.35 of the smooshy counts as feeding: the smooshy starts eating
                // and the food snaps back without being thrown.
                if (Vector3.Distance(smooshy.transform.position, foodObject.transform.position) < 0.35f)
                {

                    smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.EatingAR, false);
                    Reset();
                }
                else
                {
                    // Dropping one entry before adding keeps the window at about ten frames.
                    if (foodObjectLastPosQueue.Count > 10)
                    {
                        foodObjectLastPosQueue.Dequeue();
                    }
                    foodObjectLastPosQueue.Enqueue(foodObject.transform.position);
                }
            }
        }
    }


    /// <summary>
    /// Returns the held food to its saved local position and clears the selection; foodObject must
    /// be set when this is called.
    /// </summary>
    private void Reset()
    {
        foodObject.transform.localPosition = foodObjectStartPos;
        foodObject = null;
    }

    public void InitGame()
    {
        AppManager.instance.GetAnalyticsManager().ReportARModeStarted("feed_smooshy");

        gamePanel.SetActive(false);
        foodPanel.SetActive(true);
        foodHolder.SetActive(true);

        smooshy = GameObject.FindGameObjectWithTag("SmooshyMushy");
        smooshy.GetComponent<SmooshyMushy>().RotateTo(new Vector3(0, 0, 0), 3f);
        smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.Idle, false);
        AppManager.instance.GetUISoundsPlayer().StopMusic();


        isInit = true;
    }

    public void DestroyGame()
    {
        gamePanel.SetActive(true);
        foodPanel.SetActive(false);
        foodHolder.SetActive(false);
    }

}
