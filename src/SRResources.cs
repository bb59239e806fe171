/*
 * Lists resource entries for the Resources folder and hands them to the helper utility to filter
 * by type or unload. The direct list is empty, and the recursive list is built from it once, on
 * first use, and then cached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using TypeSafe;

public sealed class SRResources {
    private const String version = "1.3.2-Unity5";
    
    /// <summary>
    /// This list is empty, so every getter and unload call below works on no entries.
    /// </summary>
    private static IList<IResource> children = new ReadOnlyCollection<IResource>(new IResource[] {});
    private static IList<IResource> __recursiveChildren;
    
    private SRResources() {
    }
    
    /// <summary>
    /// Get children of /Resources.
    /// </summary>
    public static IList<IResource> GetContents() {
        return children;
    }
    
    /// <summary>
    /// Get children of /Resources recursively.
    /// </summary>
    public static IList<IResource> GetContentsRecursive() {
        // After the first call the cached list is returned, so every caller gets the same
        // instance.
        if(__recursiveChildren != null) return __recursiveChildren;
        var accumulator = new List<IResource>();
        // Only the direct children are added and subfolders are not searched, so the recursive
        // result holds the same entries as GetContents.
        accumulator.AddRange(GetContents());
        __recursiveChildren = accumulator;
        return __recursiveChildren;
    }
    
    public static List<Resource<Type>> GetContents<Type>() where Type : UnityEngine.Object {
        return TypeSafeUtil.GetResourcesOfType<Type>(GetContents());
    }
    
    public static List<Resource<Type>> GetContentsRecursive<Type>() where Type : UnityEngine.Object {
        return TypeSafeUtil.GetResourcesOfType<Type>(GetContentsRecursive());
    }
    
    public static void UnloadAll() {
        TypeSafeUtil.UnloadAll(GetContents());
    }
    
    public static void UnloadAllRecursive() {
        TypeSafeUtil.UnloadAll(GetContentsRecursive());
    }
}
