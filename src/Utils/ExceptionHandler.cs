/*
 * Logs each exception passed in as an error to the Unity console.
 */
using System;
using UnityEngine;

namespace DorneBex.Utils
{
	public class ExceptionHandler
	{
		public static void HandleException (Exception in_Exception)
		{
			Debug.LogError (in_Exception);
		}
	}
}
