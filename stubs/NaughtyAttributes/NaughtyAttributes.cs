// Stands in for NaughtyAttributes (inspector attributes): src only imports the namespace, so it holds a placeholder.
namespace NaughtyAttributes
{
    internal static class NaughtyAttributesPlaceholder
    {
    }
}
