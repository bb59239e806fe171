// Small helpers the builders use to make objects as the editor would: named, parented, placed, with components.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// Brought in with using static, so the builders call Go, Child, InkChild and Menu unqualified.
    /// </summary>
    public static class Kit
    {
        public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent);
            // Set after parenting, so x and y are local to the parent, and z is always 0.
            go.transform.localPosition = new Vector3(x, y, 0);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
        {
            var c = go.AddComponent<T>();
            // Runs on the new component before the caller receives it.
            init?.Invoke(c);
            return c;
        }

        public static T Child<T>(Transform parent, string name, float x = 0, float y = 0, Action<T> init = null) where T : Component
        {
            return Go(name, parent, x, y).Add(init);
        }

        /// <summary>A blank sprite of the given size on the object.</summary>
        public static SpriteRenderer Sprite(this GameObject go, float w = 1, float h = 1, Color? color = null)
        {
            // An existing renderer is reused, so a second call replaces its sprite; the colour
            // defaults to white.
            var sr = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
            sr.sprite = EngineHost.NewSprite(go.name, w, h);
            sr.color = color ?? Color.white;
            return sr;
        }

        /// <summary>A sprite with the game's ink renderer on it.</summary>
        public static a3InkSpriterMkIIIRenderer Ink(this GameObject go, float w = 1, float h = 1,
            a3InkSpriterMkIIIRenderer.InkSpriteType type = a3InkSpriterMkIIIRenderer.InkSpriteType.Custom)
        {
            go.Sprite(w, h);
            // Adds the blank sprite first, then sets the renderer's type.
            return go.Add<a3InkSpriterMkIIIRenderer>(r => r.SpriteType = type);
        }

        public static a3InkSpriterMkIIIRenderer InkChild(Transform parent, string name, float x = 0, float y = 0, float w = 1, float h = 1)
        {
            return Go(name, parent, x, y).Ink(w, h);
        }

        /// <summary>Runs a [ContextMenu] item of a component, as the editor's menu does.</summary>
        public static void Menu(Component target, string item)
        {
            // Walks from the most derived type to its bases, with DeclaredOnly so each level is
            // searched once; the first match is invoked with no arguments, and ArgumentException
            // is thrown when no level has it.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.GetCustomAttribute<ContextMenu>()?.menuItem == item);
                if (m != null)
                {
                    m.Invoke(target, null);
                    return;
                }
            }
            throw new ArgumentException("no menu item " + item + " on " + target.GetType().Name);
        }
    }
}
