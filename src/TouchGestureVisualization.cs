namespace DorneBex {
	using UnityEngine;
	using UnityEngine.UI;
	using DorneBex.Utils;
	using System.Collections;

	// This script contains a coroutine that animates an icon and indicator
	// continusously from one point to another. It is used as a visual indicator in 
	// tutorials. 
	public class TouchGestureVisualization : MonoBehaviour {
		[SerializeField] private float m_AnimationSpeed;
		[SerializeField] private AnimationCurve m_AnimationCurve;
		[SerializeField] private Image m_Icon;

		private bool m_Cancel;

		private Vector3 m_StartWorldPosition = Vector3.zero;
		private Vector3 m_EndWorldPosition = Vector3.zero;
		private Vector2 m_StartScreenPosition = Vector2.zero;
		private Vector2 m_EndScreenPosition = Vector2.zero;

		public void Initialise(Vector2 in_StartPoint, Vector2 in_EndPoint) {
			m_StartScreenPosition = in_StartPoint;
			m_EndScreenPosition = in_EndPoint;
			Initialise ();
		}


		public void Initialise(Vector3 in_StartPoint, Vector2 in_EndPoint) {
			m_StartWorldPosition = in_StartPoint;
			m_EndScreenPosition = in_EndPoint;
			Initialise ();
		}

		public void Initialise(Vector2 in_StartPoint, Vector3 in_EndPoint) {
			m_StartScreenPosition = in_StartPoint;
			m_EndWorldPosition = in_EndPoint;
			Initialise ();
		}

		public void Initialise(Vector3 in_StartPoint, Vector3 in_EndPoint) {
			m_StartWorldPosition = in_StartPoint;
			m_EndWorldPosition = in_EndPoint;
			Initialise ();
		}

		private void Initialise() {
			Canvas canvas = GetComponent<Canvas> ();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			canvas.overrideSorting = true;
			// Puts this canvas at sorting order 9 in front of lower-ordered screen content.
			canvas.sortingOrder = 9;	// Pointer to overall Screen but below BaF MessageOverlay.
			// Each Initialise call starts another Animate coroutine; earlier ones keep running
			// until Stop.
			m_Cancel = false;
			StartCoroutine (Animate ());
		}

		public void Stop() {
			m_Cancel = true;
		}


		private IEnumerator Animate() {

			// Do this until coroutne is Stopped
			while(!m_Cancel) {

				// compute start and end point by converting world or screen positions to Viewport space. This is screen space normalized
				Vector3 startPoint = m_StartWorldPosition != Vector3.zero ? 
											Camera.main.WorldToViewportPoint (m_StartWorldPosition) : 
											Camera.main.ScreenToViewportPoint (new Vector3(m_StartScreenPosition.x, m_StartScreenPosition.y, 0));
				Vector3 endPoint = m_EndWorldPosition != Vector3.zero ? 
											Camera.main.WorldToViewportPoint (m_EndWorldPosition) : 
											Camera.main.ScreenToViewportPoint (new Vector3(m_EndScreenPosition.x, m_EndScreenPosition.y, 0));			
				
				// Set z to once higher, because image should be behind the Tutorial Canvas during animation
				startPoint.z = endPoint.z = 100; 

				// Set work position to start position
				Vector3 workPosition = startPoint;

				// move while no point is at the same position. For this in each iteration the direction is computed
				// and after that correctected until both points have the same position
				while(workPosition != endPoint) {
					// compute start and end point by converting world or screen positions to Viewport space. This is screen space normalized
					startPoint = m_StartWorldPosition != Vector3.zero ? 
												Camera.main.WorldToViewportPoint (m_StartWorldPosition) : 
												Camera.main.ScreenToViewportPoint (new Vector3(m_StartScreenPosition.x, m_StartScreenPosition.y, 0));
					endPoint = m_EndWorldPosition != Vector3.zero ? 
												Camera.main.WorldToViewportPoint (m_EndWorldPosition) : 
												Camera.main.ScreenToViewportPoint (new Vector3(m_EndScreenPosition.x, m_EndScreenPosition.y, 0));
					startPoint.z = endPoint.z = 100;
					
					// compute directional vector between work and end position
					Vector3 direction = endPoint - workPosition;

					// normalized viewport distances from start to end and start to work position
					float totalDistance = (endPoint - startPoint).magnitude;
					// This equals the distance covered from the start. It goes negative if the
					// work point overshoots.
					float elapsedDistance = totalDistance - direction.magnitude; 

					// if still on a distance
					if((totalDistance - elapsedDistance) > 0.01f) {
						// determine speed factor for animation curve ( slow in fast out)
						float factor = m_AnimationCurve.Evaluate (totalDistance > 0 ? (elapsedDistance / totalDistance) : 1);

						// compute normalized direction and set work point along the line
						workPosition += direction.normalized * m_AnimationSpeed * factor * Time.unscaledDeltaTime;

						// set the Icon Position to work position
						m_Icon.rectTransform.position = Camera.main.ViewportToScreenPoint (workPosition);
					} else {// otherwise jump to target for next loop
						workPosition = endPoint;
					}

					// End update loop for one frame
					yield return new WaitForEndOfFrame ();
				}

				// Wait For one second between animation loops
				yield return StartCoroutine(Pause(1f));
			}

			yield return null;
		}


		/// <summary>
		/// Uses real time so the gap between loops still runs while timeScale is 0.
		/// </summary>
		private IEnumerator Pause(float in_Seconds)
		{
			float pauseEndTime = Time.realtimeSinceStartup + in_Seconds;
			while (Time.realtimeSinceStartup < pauseEndTime)
			{
				yield return 0;
			}
		}
	}
}
