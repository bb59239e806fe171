/// <summary>
/// Marks types that report whether their instance is a singleton object.
/// </summary>
internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
