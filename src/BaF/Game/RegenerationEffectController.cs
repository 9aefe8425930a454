using UnityEngine;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// The effect shown over a field tile while it regenerates. RegenerateResources creates it
	/// under the tile and destroys it when the tile is full; the effect itself is the prefab's
	/// particles and needs no logic of its own.
	/// </summary>
	public class RegenerationEffectController : MonoBehaviour
	{
	}
}
