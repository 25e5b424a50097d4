/*
 * A pooled memory card: ResetCard hides it and parks it aside, StartCard gives it a type and
 * scale, a click shows its face only while MemoryGameController allows flips, and the controller
 * later turns it back or marks it as paired.
 */
using UnityEngine;

public class MemoryGameCard : MonoBehaviour
{
    [SerializeField] private Sprite[] smooshySprites;
    [SerializeField] private Sprite[] backgroundSprites;
    [HideInInspector] public int cardType;
    [HideInInspector] public SpriteRenderer sr;
    [HideInInspector] public bool pairing;

    private bool InPlay;
    private bool foundPair;
    private MemoryGameController mgc;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        // sr must be fetched first because ResetCard writes to it.
        ResetCard();
    }

    public void SetMGC(MemoryGameController mgc) { this.mgc = mgc; }

    public void ResetCard()
    {
        pairing = InPlay = foundPair = false;
        cardType = 0;
        sr.sprite = backgroundSprites[1];
        sr.enabled = false;
        transform.localScale = new Vector3(.5f, .5f, .5f);
        transform.localPosition = new Vector3(100, 100, 0);
    }

    public void StartCard(int cardType, Vector3 newScale)
    {
        InPlay = true;
        this.cardType = cardType;
        sr.enabled = true;
        transform.localScale = newScale;
    }

    public bool IsInPlay() { return InPlay; }

    public void UnflipCard()
    {
        sr.sprite = backgroundSprites[1];
        pairing = false;
    }

    public void FoundPair() { foundPair = true; }

    private void FlipCard()
    {
        if (mgc.IsClickable())
        {
            sr.sprite = smooshySprites[cardType];
            pairing = true;
            mgc.CardTurned(this);
        }
    }

    private void OnMouseDown()
    {
        // pairing skips a card already face up; foundPair keeps matched and star cards from being
        // turned again.
        if (!pairing && !foundPair) FlipCard();
    }
}
