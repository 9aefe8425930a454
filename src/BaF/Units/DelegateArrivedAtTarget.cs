/*
 * Parameterless callback signature for a unit reaching its movement target.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
	public delegate void DelegateArrivedAtTarget();
}
