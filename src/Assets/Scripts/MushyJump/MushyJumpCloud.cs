using UnityEngine;

public class MushyJumpCloud : MonoBehaviour
{
    [SerializeField]
    private Sprite[] spriteVariations;
    private Vector2 lastCamPos;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = spriteVariations[Random.Range(0, spriteVariations.Length)];
    }

    // Update is called once per frame
    void Update()
    {
        // lastCamPos comes from the previous LateUpdate. Clouds drift up at 2 units per second,
        // but only on frames when the camera moved vertically.
        if (Camera.main.transform.position.y != lastCamPos.y)
        {
            transform.position = new Vector2(transform.position.x, transform.position.y + 2f * Time.deltaTime);
        }
    }

    private void LateUpdate()
    {
        lastCamPos = Camera.main.transform.position;
    }
}
