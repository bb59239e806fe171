/*
 * Exposes the build's one known scene, Boot at index 0, through a static getter and a read-only
 * list of all scenes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TypeSafe;

public sealed class SRScenes {
    private const String version = "1.3.2-Unity5";
    
    private static IList<Scene> scenes = new ReadOnlyCollection<Scene>(new Scene[] {new Scene("Boot", 0)});
    
    private SRScenes() {
    }
    
    public static Scene Boot { 
        get {
            return scenes[0];
        }
    }
    
    public static IList<Scene> All { 
        get {
            return scenes;
        }
    }
}
