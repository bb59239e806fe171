// Stands in for the engine's UnityEngine.AI namespace: src only imports it, so it holds a placeholder.
namespace UnityEngine.AI
{
    internal static class AIPlaceholder
    {
    }
}
