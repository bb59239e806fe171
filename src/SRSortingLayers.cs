/*
 * Exposes the named sorting layers as a fixed, read-only list, with one static getter per layer
 * and All for the full list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TypeSafe;


public sealed class SRSortingLayers {
    private const String version = "1.3.2-Unity5";
    
    /// <summary>
    /// Getters read entries by their position in this array, so position 0 is Default and position
    /// 5 is UltMask; the second constructor argument is not used as an index. Reordering the
    /// entries changes what each getter returns.
    /// </summary>
    private static IList<SortingLayer> layers = new ReadOnlyCollection<SortingLayer>(new SortingLayer[] {new SortingLayer("Default", 0), new SortingLayer("PawntEffectFar", -1159106405), new SortingLayer("Pawn", -883711757), new SortingLayer("PawnEffectNear", -36921059), new SortingLayer("Hud", 534247419), new SortingLayer("UltMask", -2027186415)});
    
    private SRSortingLayers() {
    }
    
    public static SortingLayer Default { 
        get {
            return layers[0];
        }
    }
    
    public static SortingLayer PawntEffectFar { 
        get {
            return layers[1];
        }
    }
    
    public static SortingLayer Pawn { 
        get {
            return layers[2];
        }
    }
    
    public static SortingLayer PawnEffectNear { 
        get {
            return layers[3];
        }
    }
    
    public static SortingLayer Hud { 
        get {
            return layers[4];
        }
    }
    
    public static SortingLayer UltMask { 
        get {
            return layers[5];
        }
    }
    
    public static IList<SortingLayer> All {
        get {
            return layers;
        }
    }
}
