/*
 * Sealed class holding only a version string; its private constructor blocks instances.
 */
using System;
using TypeSafe;

public sealed class SRAnimators {
    private const String version = "1.3.2-Unity5";
    
    private SRAnimators() {
    }
}
