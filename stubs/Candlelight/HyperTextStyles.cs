// Stand-in for Candlelight's HyperTextStyles (Candlelight.UI): the style sheet asset that a HyperText points at. The
// game only passes it on and reads none of its styles, so it holds none; Resources.Load fills nothing in it.
using UnityEngine;

namespace Candlelight.UI
{
	public class HyperTextStyles : ScriptableObject
	{
	}
}
