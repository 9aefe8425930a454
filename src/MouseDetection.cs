/*
 * Sets a custom cursor once at start, then checks for a mouse forever, showing the cursor only
 * while one is present and waiting m_DetectionInterval seconds through TimeUtils between checks.
 */
using System.Collections;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex
{
	/// <summary>
	/// Detects whether a mouse is present every few seconds.
	/// </summary>
	public class MouseDetection : MonoBehaviour
	{
		[SerializeField]
		private Texture2D m_CursorTexture;

		[SerializeField]
		private Vector2 m_CursorHotspot = Vector2.zero;

		[SerializeField]
		private CursorMode m_CursorMode;
		
		[SerializeField]
		private float m_DetectionInterval = 10.0f;

		private void Start()
		{
			StartCoroutine(DetectMouse());
			Cursor.SetCursor(m_CursorTexture, m_CursorHotspot, m_CursorMode);
		}

		private IEnumerator DetectMouse()
		{
			for(;;)
			{
				bool showCursor = Input.mousePresent;
				// Visibility is written only when it differs from the detected state.
				if(Cursor.visible != showCursor)
				{
					Cursor.visible = showCursor;
				}
				yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(m_DetectionInterval));
			}
		}
	}
}
