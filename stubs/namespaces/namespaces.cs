// Stand-in for DG.Tweening (DOTween), Pixelplacement and UnityEngine.Networking: the scripts only
// name these namespaces in a `using`, so they are declared empty here and compiled into the game
// assembly.
namespace DG.Tweening
{
}

namespace Pixelplacement
{
}

namespace UnityEngine.Networking
{
}
