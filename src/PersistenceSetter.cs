using UnityEngine;
using DorneBex.BaF;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Config;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class PersistenceSetter : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
