using UnityEngine;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// Marks a pesticide target placed by hand in the level editor. Level.SaveLevelData stores the
	/// markers' tiles as the level's pesticide targets, and Level.ClearLevel removes them when a
	/// level is built from its file.
	/// </summary>
	public class AirplaneEditorPlaceable : MonoBehaviour
	{
	}
}
