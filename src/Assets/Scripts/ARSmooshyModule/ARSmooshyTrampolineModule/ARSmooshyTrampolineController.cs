/*
 * Runs a trampoline round. InitGame places the smooshy above a newly created trampoline, and
 * StartGame hands the smooshy to physics. While moving is allowed, Update moves the trampoline to
 * wherever the screen-centre ray hits, and it ends the round once the smooshy falls below a local
 * height of -0.5. Scored and SetCanMoveTrampoline are called from outside to count bounces and to
 * gate the trampoline's movement. StopGame freezes and resets both objects, and DestroyGame also
 * removes the trampoline and restores the panels.
 */
using UnityEngine;
using TMPro;

public class ARSmooshyTrampolineController : MonoBehaviour
{
    [SerializeField] private GameObject trampolinePrefab = null;

    [SerializeField] private GameObject gamePanel = null;
    [SerializeField] private GameObject trampolinePanel = null;
    [SerializeField] private GameObject startButton = null;
    [SerializeField] private GameObject scoreText = null;

    private GameObject trampoline = null;
    private GameObject smooshy = null;

    private bool inGame = false;
    private int score = 0;

    private bool canMoveTrampoline = false;

    // Update is called once per frame
    void Update()
    {
        if (inGame)
        {
            if(canMoveTrampoline)
            {
                // The ray goes through the viewport centre, so the trampoline follows where the
                // camera points rather than any touch.
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                RaycastHit hit;

                // The inverted mask excludes "Ignore Raycast" and "Smooshy", so the ray cannot
                // land on the smooshy itself.
                int kLayerMask1 = 1 << LayerMask.NameToLayer("Ignore Raycast");

                int kLayerMask2 = 1 << LayerMask.NameToLayer("Smooshy");

                int kLayerMask = kLayerMask1 | kLayerMask2;

                kLayerMask = ~kLayerMask;

                // Does the ray intersect any objects excluding the player layer
                if (Physics.Raycast(ray, out hit, 1000f, kLayerMask))
                {
                    trampoline.transform.position = hit.point;
                    // The trampoline first snaps to the world hit point, and then its local y is
                    // forced to 0 so it stays on the controller's ground plane.
                    trampoline.transform.localPosition = new Vector3(trampoline.transform.localPosition.x, 0f, trampoline.transform.localPosition.z);
                }
            }

            if(smooshy.transform.localPosition.y < -0.5f)
            {
                StopGame();
            }
        }
    }

    public void InitGame()
    {
        gamePanel.SetActive(false);
        trampolinePanel.SetActive(true);

        smooshy = GameObject.FindGameObjectWithTag("SmooshyMushy");
        smooshy.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        smooshy.GetComponent<SmooshyMushy>().SetIsInTrampolineGame(true);

        trampoline = Instantiate(trampolinePrefab);
        trampoline.transform.parent = transform;
        trampoline.transform.localPosition = new Vector3(0f, 0f, 0f);

        // The trampoline stays still until SetCanMoveTrampoline(true) is called from outside, and
        // StartGame clears the flag again.
        canMoveTrampoline = false;
    }    

    public void Scored()
    {
        score++;
        scoreText.GetComponent<TextMeshProUGUI>().text = score.ToString();
    }

    public void StartGame()
    {
        inGame = true;
        startButton.SetActive(false);
        // Turning kinematic off lets gravity drop the smooshy onto the trampoline.
        smooshy.GetComponent<Rigidbody>().isKinematic = false;
        score = 0;
        canMoveTrampoline = false;

        scoreText.GetComponent<TextMeshProUGUI>().text = score.ToString();
    }

    public void StopGame()
    {
        inGame = false;
        startButton.SetActive(true);
        // Kinematic is turned back on before the position reset, so physics does not carry the
        // smooshy away from the restored spot.
        smooshy.GetComponent<Rigidbody>().isKinematic = true;
        smooshy.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        trampoline.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    public void DestroyGame()
    {
        // StopGame runs unconditionally here, so InitGame must have run first to create the
        // smooshy and trampoline references.
        StopGame();

        gamePanel.SetActive(true);
        trampolinePanel.SetActive(false);
        smooshy.transform.localPosition = new Vector3(0f, 0f, 0f);
        smooshy.GetComponent<SmooshyMushy>().SetIsInTrampolineGame(false);
        Destroy(trampoline);
    }

    public void SetCanMoveTrampoline(bool b)
    {
        canMoveTrampoline = b;
    }
}
