/*
 * Gives IMovable a default: it is always interactable, returns shiftID, and leaves every drag
 * callback empty for subclasses to override. It also holds a small pair of pictogram ID and
 * comparison level.
 */
using protoUI;
using UnityEngine;
using UnityEngine.UI;

public class DropArea : MonoBehaviour, IMovable
{
    /// <summary>
    /// Defaults to 1 unless set in the Inspector or by a subclass.
    /// </summary>
    public int shiftID = 1;

    public virtual int GetShiftID()
    {
        return shiftID;
    }

    public virtual bool IsInteractable()
    {
        return true;
    }

    public virtual void OnDrop(GameObject target)
    {
        
    }

    public virtual void OnHover(GameObject target)
    {
    }

    public virtual void OnHoverStart(GameObject target)
    {
        
    }

    public virtual void OnHoverEnd(GameObject target)
    {
        
    }

    public virtual void OnStart()
    {
        
    }

    public virtual void OnEnd()
    {
        
    }
}

public class PictogramCompareResult
{
    public int ID;
    public double compareLevel;

    public PictogramCompareResult(int ID, double compareLevel)
    {
        this.ID = ID;
        this.compareLevel = compareLevel;
    }
}
