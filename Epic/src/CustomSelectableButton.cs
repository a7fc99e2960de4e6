/*
 * Button whose directional navigation can be pinned to explicit neighbours. For each direction it
 * tries the assigned Selectable, then its backup, and otherwise falls back to Unity's normal
 * navigation lookup. A target counts only while its GameObject is active in the hierarchy, so
 * hidden neighbours are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomSelectableButton : Button {

    /// <summary>
    /// Each direction has a primary and a backup field. Both are optional, and a null field means
    /// that step is skipped.
    /// </summary>
    [SerializeField] private Selectable upSelectable = null;
    [SerializeField] private Selectable upSelectableBackup = null;
    [SerializeField] private Selectable downSelectable = null;
    [SerializeField] private Selectable downSelectableBackup = null;
    [SerializeField] private Selectable leftSelectable = null;
    [SerializeField] private Selectable leftSelectableBackup = null;
    [SerializeField] private Selectable rightSelectable = null;
    [SerializeField] private Selectable rightSelectableBackup = null;

    /// <summary>
    /// All four overrides follow one rule. E.g. if upSelectable's panel is hidden but
    /// upSelectableBackup is active, Up moves to the backup; if neither is active,
    /// base.FindSelectableOnUp decides.
    /// </summary>
    public override Selectable FindSelectableOnUp()
    {
        if (upSelectable != null && upSelectable.gameObject.activeInHierarchy)
        {
            return upSelectable;
        }
        else if (upSelectableBackup != null && upSelectableBackup.gameObject.activeInHierarchy)
        {
            return upSelectableBackup;
        }
        else
        {
            return base.FindSelectableOnUp();
        }
    }

    public override Selectable FindSelectableOnDown()
    {
        if (downSelectable != null && downSelectable.gameObject.activeInHierarchy)
        {
            return downSelectable;
        }
        else if (downSelectableBackup != null && downSelectableBackup.gameObject.activeInHierarchy)
        {
            return downSelectableBackup;
        }
        else
        {
            return base.FindSelectableOnDown();
        }
    }

    public override Selectable FindSelectableOnLeft()
    {
        if (leftSelectable != null && leftSelectable.gameObject.activeInHierarchy)
        {
            return leftSelectable;
        }
        else if (leftSelectableBackup != null && leftSelectableBackup.gameObject.activeInHierarchy)
        {
            return leftSelectableBackup;
        }
        else
        {
            return base.FindSelectableOnLeft();
        }
    }

    public override Selectable FindSelectableOnRight()
    {
        if (rightSelectable != null && rightSelectable.gameObject.activeInHierarchy)
        {
            return rightSelectable;
        }
        else if (rightSelectableBackup != null && rightSelectableBackup.gameObject.activeInHierarchy)
        {
            return rightSelectableBackup;
        }
        else
        {
            return base.FindSelectableOnRight();
        }
    }
}
