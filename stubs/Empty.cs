// Stand-in: namespaces that the scripts import and use nothing from: the audio package's
// DarkTonic.MasterAudio, Unity's generated AssemblyCSharp and UnityEngine.SceneManagement. A
// namespace exists for another assembly only through a type, hence one internal marker each.
namespace DarkTonic.MasterAudio { internal static class NamespaceMarker { } }
namespace AssemblyCSharp { internal static class NamespaceMarker { } }
namespace UnityEngine.SceneManagement { internal static class NamespaceMarker { } }
