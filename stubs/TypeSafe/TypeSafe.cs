// Stands in for the TypeSafe runtime that the generated SR* classes use: layers, sorting layers, scenes, resources.
using System.Collections.Generic;
using UnityEngine;

namespace TypeSafe
{
    public interface IResource
    {
        internal void Unload();
    }

    public class Resource<T> : IResource where T : Object
    {
        internal T m_Loaded;

        internal Resource()
        {
        }

        void IResource.Unload()
        {
            m_Loaded = null;
        }
    }

    public class Layer
    {
        readonly int m_Index;

        public Layer(string name, int index)
        {
            m_Index = index;
        }

        public static implicit operator int(Layer layer)
        {
            return layer.m_Index;
        }
    }

    public class SortingLayer
    {
        readonly int m_Id;

        public SortingLayer(string name, int id)
        {
            m_Id = id;
        }

        public static implicit operator int(SortingLayer layer)
        {
            return layer.m_Id;
        }
    }

    public class Scene
    {
        public Scene(string name, int index)
        {
        }
    }

    public static class TypeSafeUtil
    {
        public static List<Resource<T>> GetResourcesOfType<T>(IList<IResource> resources) where T : Object
        {
            var result = new List<Resource<T>>();
            foreach (var r in resources)
                if (r is Resource<T> t)
                    result.Add(t);
            return result;
        }

        public static void UnloadAll(IList<IResource> resources)
        {
            foreach (var r in resources)
                r.Unload();
        }
    }
}
