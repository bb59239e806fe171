/*
 * Holds layer mask constants in which each value is a single bit, 1 shifted left by the layer
 * number used in SRLayers; for example, Ground is 1024, which is bit 10.
 */
using System;
using TypeSafe;

public sealed class SRLayerMask {
    private const String version = "1.3.2-Unity5";
    
    /// <summary>Includes all layers.</summary>
    public const Int32 All = -1;
    
    /// <summary>Includes no layers.</summary>
    public const Int32 None = 0;
    
    public const Int32 Default = 1;
    
    public const Int32 TransparentFX = 2;
    
    public const Int32 Ignore_Raycast = 4;
    
    public const Int32 Water = 16;
    
    public const Int32 UI = 32;
    
    public const Int32 PawnCollider = 256;
    
    public const Int32 WeaponCollider = 512;
    
    public const Int32 Ground = 1024;
    
    public const Int32 PawnDeadCollider = 4096;
    
    public const Int32 Hud = 8192;
    
    public const Int32 Prop = 16384;
    
    public const Int32 WeaponGrip = 32768;
    
    public const Int32 Spike = 65536;
    
    public const Int32 FixResolutionCanvas = 131072;
    
    /// <summary>
    /// Layer 31 sets the sign bit, so its one-bit mask reads as the most negative Int32 value.
    /// </summary>
    public const Int32 LiveTextureSystem = -2147483648;
    
    private SRLayerMask() {
    }
}
