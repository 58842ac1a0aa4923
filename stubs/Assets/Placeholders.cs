// Stand-in for the DOTween (DG.Tweening) and TDTK namespaces: the scripts import them but use nothing from them.
namespace DG.Tweening
{
	internal class Placeholder
	{
	}
}

namespace TDTK
{
	internal class Placeholder
	{
	}
}
