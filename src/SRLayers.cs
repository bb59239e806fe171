/*
 * Exposes the project's named layers as a fixed, read-only list, with one static getter per layer
 * and All for the whole list. Each getter reads the list by position, not by layer number, and the
 * two differ once the numbers skip: Water sits at position 3 but carries layer number 4.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TypeSafe;


public sealed class SRLayers {
    private const String version = "1.3.2-Unity5";
    
    /// <summary>
    /// The getters below depend on this order, so inserting or removing an entry shifts every later
    /// position and their hard-coded indexes must change with it. The read-only wrapper stops
    /// callers of All from adding or removing entries.
    /// </summary>
    private static IList<Layer> layers = new ReadOnlyCollection<Layer>(new Layer[] {new Layer("Default", 0), new Layer("TransparentFX", 1), new Layer("Ignore Raycast", 2), new Layer("Water", 4), new Layer("UI", 5), new Layer("PawnCollider", 8), new Layer("WeaponCollider", 9), new Layer("Ground", 10), new Layer("PawnDeadCollider", 12), new Layer("Hud", 13), new Layer("Prop", 14), new Layer("WeaponGrip", 15), new Layer("Spike", 16), new Layer("FixResolutionCanvas", 17), new Layer("LiveTextureSystem", 31)});
    
    private SRLayers() {
    }
    
    public static Layer Default { 
        get {
            return layers[0];
        }
    }
    
    public static Layer TransparentFX { 
        get {
            return layers[1];
        }
    }
    
    public static Layer Ignore_Raycast { 
        get {
            return layers[2];
        }
    }
    
    public static Layer Water { 
        get {
            return layers[3];
        }
    }
    
    public static Layer UI { 
        get {
            return layers[4];
        }
    }
    
    public static Layer PawnCollider { 
        get {
            return layers[5];
        }
    }
    
    public static Layer WeaponCollider { 
        get {
            return layers[6];
        }
    }
    
    public static Layer Ground { 
        get {
            return layers[7];
        }
    }
    
    public static Layer PawnDeadCollider { 
        get {
            return layers[8];
        }
    }
    
    public static Layer Hud { 
        get {
            return layers[9];
        }
    }
    
    public static Layer Prop { 
        get {
            return layers[10];
        }
    }
    
    public static Layer WeaponGrip { 
        get {
            return layers[11];
        }
    }
    
    public static Layer Spike { 
        get {
            return layers[12];
        }
    }
    
    public static Layer FixResolutionCanvas { 
        get {
            return layers[13];
        }
    }
    
    /// <summary>
    /// Position 14 is the last entry and holds layer number 31.
    /// </summary>
    public static Layer LiveTextureSystem { 
        get {
            return layers[14];
        }
    }
    
    /// <summary>
    /// Returns the same shared read-only list on every call.
    /// </summary>
    public static IList<Layer> All {
        get {
            return layers;
        }
    }
}
