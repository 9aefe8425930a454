/*
 * Callback signature for reporting progress as a message and a float.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core
{
	public delegate void ProgressUpdateDelegate(string msg, float progress);
}
