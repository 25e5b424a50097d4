/*
 * Marks one spawn spot holding at most one mole; it parents the mole while it is out and restores
 * its earlier parent on removal, and GetUnusedPosition checks IsBeingUsed.
 */
using UnityEngine;

public class SquishASmooshyGamePosition : MonoBehaviour
{
    private SquishASmooshyGameMole mole;
    private Transform prevParent;
    [SerializeField]
    public int sortingLayer;

    public void AddMole(SquishASmooshyGameMole mole)
    {
        this.mole = mole;
        // SpawnMole detaches the mole first, so on that path this stores null.
        prevParent = mole.transform.parent;
        mole.gameObject.SetActive(true);
        mole.transform.parent = transform;
        mole.ActivateAndSetPosition(this);
    }

    public void RemoveMole()
    {
        if (mole != null)
        {
            mole.transform.parent = prevParent;
            prevParent = null;
            mole = null;
        }
    }

    public bool IsBeingUsed()
    {
        if (mole != null)
        {
            return true;
        }
        return false;
    }
}
