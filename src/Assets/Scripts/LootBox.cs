/*
 * A tappable box that plays an opening sequence and then spawns a smooshy through the UIManager
 * found by tag. Update polls for a tap each frame; OpenLootBox schedules every step with timed
 * Invokes, and isOpened stops it running twice.
 */
using UnityEngine;

public class LootBox : MonoBehaviour
{

    public Animator anim;
    public ParticleSystem particles;
    public bool isOpened;
    BoxCollider boxCollider;

    public GameObject modLootBoxGeo;

    UIManager uiManager;

    public int smooshyID;

    // Called on start up before anything else
    void Awake()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

    // Use this for initialization
    void Start()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GetIsTapped() && !isOpened)
        {
            OpenLootBox();
        }
    }

    public void OpenLootBox()
    {
        AppManager.instance.GetUISoundsPlayer().OpenBox();

        // From the tap: particles at 0.01 s, animation at 0.25 s, geometry hidden and smooshy
        // spawned at 2.7 s, object destroyed at 6 s. Invoke finds methods by name, so renaming one
        // silently drops that step.
        Invoke("PlayAnimation", 0.25f);
        Invoke("PlayParticles", 0.01f); //have to call in a seperate invoke for timing
        Invoke("RemoveLootBoxGeo", 2.7f);
        Invoke("DestroyLootBox", 6.00f);

        isOpened = true;

        //Unlock the smooshy
        Invoke("InstantiateSmooshy", 2.7f);
    }

    bool GetIsTapped()
    {
        if (Input.GetButtonUp("Fire1") && Camera.main)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                // Only a hit on this object's own collider counts, not one on a child.
                if (hit.transform == transform)
                {

                    return true;
                }
            }
        }

        return false;
    }

    public void SetSmooshyID(int id)
    {
        smooshyID = id;
    }

    void DestroyLootBox()
    {
        Destroy(gameObject);
    }

    void RemoveLootBoxGeo()
    {
        modLootBoxGeo.SetActive(false);
    }

    void PlayParticles()
    {
        particles.Play();
    }

    void InstantiateSmooshy()
    {
        uiManager.InstantiateSmooshy(smooshyID, true);
    }

    void PlayAnimation()
    {
        anim.Play("Open");
    }
}
