/*
 * UITable subclass that lists child cells in hierarchy order or sorted by name, and can remove
 * every child before repositioning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// In major we created this class in order to remtove alphabetical order on item list in few places.
public class UITableExt : UITable
{
    public UITableExt()
    {
        
    }

    public List<GameObject> GetCells()
    {
        List<GameObject> result = new List<GameObject>();

        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);

            if (t)
            {
                // Inactive children are left out only when hideInactive is set.
                if (!hideInactive || NGUITools.GetActive(t.gameObject))
                    result.Add(t.gameObject);
            }
        }
        return result;
    }

    /// <summary>
    /// string.Compare is culture-sensitive, so the order can differ from a plain ordinal sort.
    /// </summary>
    public static int SortByName(GameObject a, GameObject b) { return string.Compare(a.name, b.name); }

    public List<GameObject> GetSortedCells()
    {
        List<GameObject> result = GetCells();

        result.Sort(SortByName);

        return result;
    }

    public void RemoveAllCells()
    {
        List<GameObject> children = new List<GameObject>();

        for (int i = 0; i < transform.childCount; ++i)
        {
            children.Add(transform.GetChild(i).gameObject);
        }

        // Object.Destroy takes effect only at the end of the frame, so children are detached
        // first. That way Reposition no longer sees them.
        transform.DetachChildren();

        foreach (GameObject child in children)
        {
            GameObject.Destroy(child);
        }

        Reposition();
    }
}
