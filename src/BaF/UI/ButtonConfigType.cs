/*
 * Dialog button layouts; None is -1, so Ok is 0 and YesNo is 1.
 */
using UnityEngine;

namespace DorneBex.BaF.UI
{
	////////////////////////////////////////////////////////////////////////////////
	//
	public enum ButtonConfigType
	{
		None = -1,
		Ok,
		YesNo
	}
}
