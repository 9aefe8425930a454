/*
 * Holds a Unity Touch's fields in a writable object, so the gesture manager can feed both a real
 * finger and the hand-filled left mouse button through one code path.
 */
using UnityEngine;

namespace DorneBex.Utils.Gestures
{
	public class TouchProxy
	{
		//data members
		public int			fingerId			= -1;
		public Vector2		position			= Vector2.zero;
		public Vector2		deltaPosition		= Vector2.zero;
		public TouchPhase	phase;
		public bool			mouseButtonDown;
		
		public TouchProxy()
		{
		}
		
		public TouchProxy(Touch in_Touch)
		{
			position = 			in_Touch.position;
			deltaPosition =		in_Touch.deltaPosition;
			phase =				in_Touch.phase;
			fingerId =			in_Touch.fingerId;
		}
		
		
	}
}
