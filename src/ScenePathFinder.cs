/*
 * Builds a transform's hierarchy path from its root, such as "/Root/Child".
 */
using UnityEngine;

public class ScenePathFinder
{    
    public static string GetPath(Transform current)
    {
        if (current.parent == null)
           return "/" + current.name;
        return GetPath (current.parent) + "/" + current.name;
    }    
}
