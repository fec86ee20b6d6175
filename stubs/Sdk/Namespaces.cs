// Stand-in for outside namespaces that the game only imports (SignalEventBridge, DeviceWrapper, AssemblyCSharp):
// nothing of them is used, but a namespace exists in metadata only when it holds a type.

namespace SignalEventBridge
{
    internal static class NamespaceAnchor
    {
    }
}

namespace DeviceWrapper
{
    internal static class NamespaceAnchor
    {
    }
}

namespace AssemblyCSharp
{
    internal static class NamespaceAnchor
    {
    }
}
