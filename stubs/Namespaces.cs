// Stand-in for the Unity engine and its packages: namespaces that the scripts import and do not use.
// Empty namespaces leave no trace in an assembly, so this file is compiled with the scripts (src/Game.csproj).
namespace UnityEngine.AI { }
namespace Pathfinding { }
namespace UnityStandardAssets.ImageEffects { }
namespace Unity.Collections { }
