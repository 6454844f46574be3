// Stand-in for Anima2D, a 2D skeletal animation package: the sprite mesh's sorting order only.
namespace Anima2D
{
	public class SpriteMeshInstance : UnityEngine.MonoBehaviour
	{
		public int sortingOrder;
	}
}
