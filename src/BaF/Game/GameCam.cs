/*
 * Moves a camera that orbits a pivot, its root transform, over the level. Each LateUpdate it aims
 * at the pivot and runs any move begun by MoveTo. While the game runs it also handles
 * press-and-drag panning, the glide after a drag is released, border scrolling, pinch and
 * mouse-wheel zoom, and a zoom-dependent pitch. Drag, AutoMove, AutoScroll and the MoveTo lerp all
 * add to m_CameraPivotPosition, which is clamped to the level bounds and written to the pivot at
 * the end of the frame. Awake registers the singleton, Start caches the camera and screen values,
 * and OnLevelLoaded takes the x/z bounds from the hex grid's collider and then moves to the
 * beehive.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.BaF.UI;
using DorneBex.BaF.ScriptSequence;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;

namespace DorneBex.BaF.Game
{
	public class GameCam : MonoBehaviour 
	{
		/// <summary>
		/// Only the first GameCam to wake is stored here; any later one destroys its own game
		/// object in Awake. Instance() returns null until that first Awake has run.
		/// </summary>
		private static GameCam	g_Instance				= null;

		public static GameCam Instance()
		{
			return g_Instance;
		}

		/// <summary>
		/// Level bounds. x and z are replaced by the hex grid collider bounds on level load. y
		/// keeps its inspector value: it limits camera height in both zoom paths and sets the zoom
		/// level used by SetCamAngle.
		/// </summary>
		[SerializeField] Vector3 		m_MinPosition 			= Vector3.zero;
		[SerializeField] Vector3 		m_MaxPosition 			= Vector3.zero;
		/// <summary>
		/// Lerp factor per second for the pivot during a MoveTo. At 60 fps a value of 5 covers
		/// about 8% of the remaining distance each frame.
		/// </summary>
		[SerializeField] float	 		m_MovementSmoothing		= 5.0f;
		[SerializeField] float			m_PerspectiveZoomSensitivity			= 0.1f;
		[SerializeField] float			m_OrtographicZoomSensitivity			= 0.01f;
		[SerializeField] float 			m_PerspectiveMouseWheelZoomSensitivity 	= 1.0f;
		[SerializeField] float 			m_PitchSensitivity 				= 1.0f;
		/// <summary>
		/// Zoom keeps the camera-to-pivot distance in this range, and auto-zoom runs only while the
		/// distance is strictly inside it.
		/// </summary>
		[SerializeField] float 			m_MinDistanceToPivot 	= 5.0f;
		[SerializeField] float 			m_MaxDistanceToPivot 	= 7.0f;
		/// <summary>
		/// Used in two units: as a screen-pixel threshold, scaled by m_PixelRatio, for starting a
		/// drag, and as the minimum average release speed that starts a glide.
		/// </summary>
		[SerializeField] float			m_MinDragDistance 		= 30.0f;
		/// <summary>
		/// Evaluated over the glide's normalized time, from 0 to 1 across m_AutoScrollTime, to
		/// scale the release velocity.
		/// </summary>
		[SerializeField] AnimationCurve m_AutoDragCurve;
		[SerializeField] float		    m_AutoScrollTime 		= 2.0f;
		[SerializeField] float			m_CurveScale			= 1.0f;
		[SerializeField] AnimationCurve m_DistanceToAngleOffsetCurve;
		[SerializeField] AnimationCurve m_DistanceToZOffsetCurve;
		/// <summary>
		/// Set as a fraction of screen width and turned into pixels in Start.
		/// </summary>
		[SerializeField] float			m_ScrollBorderWidth;
		[SerializeField] float			m_MaxBorderScrollSpeed;
		[SerializeField] float			m_TimeToMaxBorderScrollSpeed;
		[SerializeField] AnimationCurve m_ScrollBorderSpeedCurve;

		[SerializeField] Camera m_OrthoCam;
		/// <summary>
		/// Perspective matrix captured in Start. At m_CamLerp 1 it is used unchanged, and at 0 the
		/// ortho camera's matrix is used.
		/// </summary>
		[SerializeField] Matrix4x4 m_ProjectionMatrix;
		[SerializeField] Matrix4x4 m_CurrentProjectionMatrix;

		[SerializeField] float m_CamLerp;
		Vector3 m_StartLocalPosition;

		/// <summary>
		/// Ring buffer of five recent drag velocities in world units per second. Drag writes the
		/// slot at m_VelocityIndex, and AutoMove averages all slots and zeroes them on release.
		/// </summary>
		private List<Vector2> m_PreviousVelocities = new List<Vector2>();
		private int m_VelocityIndex;
		private bool m_AllowDragging = true;
			
		private Vector2 m_NextInitialTouchPosition;
		private Vector3 m_Velocity;
		private Transform m_CameraPivot;
		private Vector3 m_CameraPivotPosition;
		private float m_ZoomLevel;

		/// <summary>
		/// Finger spread on the previous pinch frame. A value of 0 means there was no previous
		/// frame, so no zoom step is taken.
		/// </summary>
		private float m_PreviousDistance 	= 0.0f;
		private Vector2 m_InitialTouchPosition;
		private Vector3 m_TargetPosition;
		private bool m_AutoMovementActive	= false;
		private bool m_AutoZoomActive	= false;
		private float m_AutoZoomDistance = 0.0f;

		private float m_DraggingResetTimer;

		private HexGrid m_HexGrid;
		/// <summary>
		/// Screen width over an 800-pixel reference. On a 1600-wide screen it is 2, so a drag
		/// threshold of 30 becomes 60 pixels.
		/// </summary>
		private float m_PixelRatio = 1.0f;
		
		private bool	m_DragDetected 	= false;
		/// <summary>
		/// Drag state from the last frame with input enabled. AutoMove compares it with
		/// m_DragDetected to find the frame a drag is released.
		/// </summary>
		private bool	m_PreviousDragDetected 	= false;

		private float 	m_DistanceToPivot;

		/// <summary>
		/// Blocks zoom, drag and glide. It is set when a press starts off the ground or on the
		/// beetle ball layer, or by DisableInputTemporarily. It is cleared once nothing is pressed
		/// and no MoveTo is running.
		/// </summary>
		private bool	m_DisableInput;
		private bool	m_TouchOnUI;

		private Camera	m_Camera;

		/// <summary>
		/// Total ground distance dragged, passed to ScriptSequenceManager as the CameraDrag value.
		/// </summary>
		private float 	m_TravelDistance;

		private Vector3 m_CurrentAutoScrollVelocity;

		private float 	m_CurrentAutoScrollTime;
		
		/// <summary>
		/// Ground point under the press when it began. The pivot is the camera's root, so moving it
		/// moves the camera, and this point stays under the finger.
		/// </summary>
		private Vector3 m_WorldSpacePositionTouchOne;

		private float m_CurrentBorderScrollTime;

		/// <summary>
		/// Smoothed camera rotation. The zero vector means it has not been set, and LateUpdate then
		/// seeds it from the current rotation.
		/// </summary>
		private Vector3 m_CurrentEulerAngles;

		public float distanceToPivot		{ get { return m_DistanceToPivot; } }
		public Vector3 pivotPosition		{ get { return m_CameraPivotPosition; } }


		public delegate void DelegateAutoMovementFinished () ;
		/// <summary>
		/// Raised once, when a MoveTo reaches its target on the ground plane and any auto-zoom has
		/// finished.
		/// </summary>
		public event DelegateAutoMovementFinished OnAutoMovementFinished;

		public delegate void DelegateCameraPositionUpdated () ;
		/// <summary>
		/// Raised at the end of every LateUpdate, after the clamped pivot position has been
		/// written.
		/// </summary>
		public event DelegateCameraPositionUpdated OnCameraPositionUpdated;

		void Awake()
		{
			if (g_Instance == null)
			{
				g_Instance = this;
				// Removing the handler before adding it keeps it from being registered twice.
				Level.OnLevelLoaded -= OnLevelLoaded;
				Level.OnLevelLoaded += OnLevelLoaded;
			}
			else
			{
				Destroy(gameObject);
			}
		}

		void Start()
		{
			m_PixelRatio = Screen.width / 800.0f;
			// For example, 0.05 on a 1600-pixel screen gives an 80-pixel border. This runs once,
			// in Start.
			m_ScrollBorderWidth *= Screen.width;
			m_CameraPivot = transform.root;
			m_CameraPivotPosition = m_CameraPivot.position;
			
			for (int i = 0; i < 5; ++i)
			{
				// Five slots, so a release averages the last five drag frames. Unfilled slots
				// still count as zero.
				m_PreviousVelocities.Add(Vector3.zero);
			}

			m_Camera = GetComponent<Camera>();
			m_ProjectionMatrix = m_Camera.projectionMatrix;
			m_StartLocalPosition = transform.localPosition;
			// Clamp holds the curve's last key for inputs past its end.
			m_ScrollBorderSpeedCurve.postWrapMode = WrapMode.Clamp;

		}

		void OnEnable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GUIManager.OnHexMenuOpened -= OnHexMenuOpened;
			
			GestureManager.OnGestureDetected += OnGestureDetected;
			GUIManager.OnHexMenuOpened += OnHexMenuOpened;

			// OnDisable detaches it; the registered camera attaches it again.
			if (g_Instance == this)
			{
				Level.OnLevelLoaded -= OnLevelLoaded;
				Level.OnLevelLoaded += OnLevelLoaded;
			}
		}

		void OnDisable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GUIManager.OnHexMenuOpened -= OnHexMenuOpened;
			Level.OnLevelLoaded -= OnLevelLoaded;
		}


		void LateUpdate()
		{
			// LookAt resets the rotation every frame, so SetCamAngle reapplies its pitch offset on
			// top of this base.
			transform.LookAt(m_CameraPivot.position);

			if (m_CurrentEulerAngles == Vector3.zero)
			{
				m_CurrentEulerAngles = transform.localRotation.eulerAngles;
			}

			// During an interruptible MoveTo, a press on any collider cancels it.
			if (m_AutoMovementActive && m_AllowDragging && GestureManager.Instance().GetMouseTouch().mouseButtonDown == true)
			{
				RaycastHit hit = new RaycastHit();

				if (GestureManager.Instance().GetTouchRaycastData(GestureManager.Instance().GetTouchPosition(), ref hit) && hit.collider != null)
				{
					m_AutoMovementActive = false;
				}
			}		

			if (m_AutoMovementActive && !m_DragDetected)
			{
				// The move keeps the pivot's height and uses unscaled time, so it also runs while
				// time is paused.
				m_CameraPivotPosition = Vector3.Lerp(m_CameraPivotPosition, new Vector3(m_TargetPosition.x, m_CameraPivotPosition.y, m_TargetPosition.z), m_MovementSmoothing * Time.unscaledDeltaTime);
				m_DistanceToPivot = Vector3.Distance(m_CameraPivotPosition, transform.position);

				// Auto-zoom stops at once if the distance touches either limit, so a requested
				// distance outside the range is never reached.
				if (m_DistanceToPivot > m_MinDistanceToPivot && m_DistanceToPivot < m_MaxDistanceToPivot && m_AutoZoomActive)
				{

					// For example, distance 6.5 with target 5.5 gives offset 1. At dt 0.016 that
					// is a Zoom delta of 0.32, or 0.032 units forward at sensitivity 0.1.
					float offset = m_DistanceToPivot - m_AutoZoomDistance;

					// Zoom step is proportional to the remaining offset, so it slows as it nears
					// the requested distance; unscaled like the move, so it also runs while paused.
					Zoom(Time.unscaledDeltaTime * offset * 20.0f);

					if (Mathf.Abs(offset) < 0.1f)
					{
						m_AutoZoomActive = false;
					}
				}
				else
				{
					m_AutoZoomActive = false;
				}

				// Arrival is within 0.1 units on the ground plane, and only after any auto-zoom
				// has ended.
				if (Vector3.Distance(new Vector3(m_CameraPivotPosition.x, 0.0f, m_CameraPivotPosition.z), new Vector3(m_TargetPosition.x, 0.0f, m_TargetPosition.z)) < 0.1f 
					&& !m_AutoZoomActive)
				{
					m_AutoMovementActive = false;

					if(OnAutoMovementFinished != null)
					{
						OnAutoMovementFinished();
					}
				}
			}

			// Dragging and input come back only once nothing is pressed and no MoveTo is running.
			if (Input.touchCount == 0 && !GestureManager.Instance().IsMouseButtonDown()
				&& !m_AutoMovementActive)
			{
				m_AllowDragging = true;
				m_DisableInput = false;
			}

			if (GameLoop.Instance().IsGameRunning())
			{
				// A mouse-style press counts with one touch or with none, and the frame it was
				// released also counts, so DetectDrag sees the Ended phase.
				if ((GestureManager.Instance().IsMouseButtonDown() && Input.touchCount == 1) 
					|| (GestureManager.Instance().IsMouseButtonDown() && Input.touchCount == 0) 
					|| GestureManager.Instance().WasMouseButtonDown())
				{
					if (m_AllowDragging)
					{
						DetectDrag();
					}
				}
				else
				{
					// Releasing clears the pinch baseline and the drag flag, and AutoMove turns
					// that into a glide.
					m_PreviousDistance = 0.0f;
					m_DragDetected = false;
				}

				if (!m_DisableInput)
				{
					m_CurrentBorderScrollTime = 0;
					// With exactly two touches, pinch zoom runs and turns dragging off until every
					// finger is lifted.
					if (Input.touchCount == 2)
					{
						PitchZoom();
					}
						
					MouseWheelZoom();
					Drag();
					AutoMove();
				
					m_PreviousDragDetected = m_DragDetected;
				}
				else if (m_DragDetected && !m_TouchOnUI)
				{
					// Border scrolling only runs when input was blocked after a drag had already
					// been detected, as when a drag leaves the ground, and the press was not over
					// UI.
					AutoScroll();
				}
			}

			SetCamAngle();
			// Pivot x and z are clamped to the level bounds and y is forced to 0. For example, x
			// of 12 with bounds from -10 to 10 becomes 10. This runs even when the game is not
			// running.
			m_CameraPivotPosition =  new Vector3(Mathf.Min(Mathf.Max(m_CameraPivotPosition.x, m_MinPosition.x), m_MaxPosition.x), 0.0f, Mathf.Min(Mathf.Max(m_CameraPivotPosition.z, m_MinPosition.z), m_MaxPosition.z));
			m_CameraPivot.position = m_CameraPivotPosition;

			if(OnCameraPositionUpdated != null)
			{
				OnCameraPositionUpdated();
			}
		}

		/// <summary>
		/// Blends the perspective and ortho projection matrices element by element, and slides the
		/// camera's local position between the ortho camera's and its start position, by m_CamLerp
		/// clamped to [0,1].
		/// </summary>
		void LerpProjectionMatrix()
		{
			m_CamLerp = Mathf.Clamp01(m_CamLerp);

			Matrix4x4 lerpedMatrix = new Matrix4x4();

			for (int i = 0; i < 4; ++i)
			{
				for (int j = 0; j < 4; ++j)
				{
					lerpedMatrix[i,j] = m_ProjectionMatrix[i,j] * m_CamLerp + m_OrthoCam.projectionMatrix[i,j] * (1.0f - m_CamLerp); 
				}
			}

			m_CurrentProjectionMatrix = lerpedMatrix;

			transform.localPosition = Vector3.Lerp(m_OrthoCam.transform.localPosition, m_StartLocalPosition, m_CamLerp);
			m_Camera.projectionMatrix = lerpedMatrix;
		}

		void MouseWheelZoom()
		{
			if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraZoom))
			{
				return;
			}

			if (Input.GetAxis("Mouse ScrollWheel") != 0)
			{
				// A positive wheel value moves the camera forward, toward the pivot.
				Vector3 newPosition = transform.position + transform.forward * Input.GetAxis("Mouse ScrollWheel") * m_PerspectiveMouseWheelZoomSensitivity;
				m_DistanceToPivot = Vector3.Distance(m_CameraPivotPosition, newPosition);

				if (m_DistanceToPivot < m_MinDistanceToPivot || m_DistanceToPivot > m_MaxDistanceToPivot)
				{
					m_DistanceToPivot = Mathf.Max(m_MinDistanceToPivot, Mathf.Min(m_MaxDistanceToPivot, m_DistanceToPivot));
					// An out-of-range result is placed on the view ray at the clamped distance
					// from the pivot.
					newPosition = m_CameraPivotPosition - transform.forward * m_DistanceToPivot;
				}

				// A move that would leave the camera height range is dropped.
				if (newPosition.y >= m_MinPosition.y && newPosition.y <= m_MaxPosition.y)
				{
					transform.position = newPosition;
				}
			}
		}

		/// <summary>
		/// Pans the pivot toward the side of the screen the pointer points to from the centre.
		/// Speed grows with how deep the pointer is inside the border.
		/// </summary>
		void AutoScroll()
		{
			if (m_TouchOnUI)
			{
				return;
			}

			if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraDrag))
			{
				return;
			}

			if (!GestureManager.Instance().IsMouseButtonDown()
				&& !GestureManager.Instance().WasMouseButtonDown())
			{
				return;
			}

			TouchProxy touch = GestureManager.Instance().GetMouseTouch();
			Vector2 position = touch.position;

			Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);

			Vector2 direction = position - center;
			direction.Normalize();


			// With the pointer inside the inner rectangle, no panning happens and the timer runs
			// down four times faster than it rises.
			if (position.x < Screen.width - m_ScrollBorderWidth && position.x > m_ScrollBorderWidth && position.y > m_ScrollBorderWidth && position.y < Screen.height - m_ScrollBorderWidth) 
			{
				m_CurrentBorderScrollTime = Mathf.Min(m_CurrentBorderScrollTime, m_TimeToMaxBorderScrollSpeed);
				m_CurrentBorderScrollTime -= Time.unscaledDeltaTime * 4.0f;
				return;
			}


			// Depth into the deepest border. With an 80-pixel border and x = 20, the depth is 60,
			// so the curve is evaluated at 0.75.
			float scrollDistance = 0.0f;

			if (position.x < m_ScrollBorderWidth)
			{
				scrollDistance = m_ScrollBorderWidth - position.x;
			}
			else if (position.x > Screen.width - m_ScrollBorderWidth)
			{
				scrollDistance = touch.position.x + m_ScrollBorderWidth - Screen.width;
			}

			if (position.y < m_ScrollBorderWidth)
			{
				scrollDistance = Mathf.Max(m_ScrollBorderWidth - position.y, scrollDistance);

			}
			else if (position.y > Screen.height - m_ScrollBorderWidth)
			{
				scrollDistance = Mathf.Max(touch.position.y + m_ScrollBorderWidth - Screen.height, scrollDistance);
			}


			m_CurrentBorderScrollTime += Time.unscaledDeltaTime;
			// Screen x maps to world x and screen y maps to world z.
			Vector3 offset = new Vector3(direction.x, 0, direction.y) * m_ScrollBorderSpeedCurve.Evaluate(scrollDistance / m_ScrollBorderWidth) * Time.unscaledDeltaTime * m_MaxBorderScrollSpeed;
			m_CameraPivotPosition += offset;
		}

		void SetCamAngle()
		{
			// Height in the range mapped to 1 at the lowest and 0 at the highest. For example, min
			// 2, max 10 and y 4 give 0.75.
			float zoomLevel = 1.0f - (transform.position.y - m_MinPosition.y) / (m_MaxPosition.y - m_MinPosition.y);

			Vector3 eulerAngles = transform.localRotation.eulerAngles;
			eulerAngles.x -= m_DistanceToAngleOffsetCurve.Evaluate(zoomLevel) * m_CurveScale;

			Quaternion rotation = transform.localRotation;
			// Moves half way to the new angles each frame, which softens changes in pitch.
			m_CurrentEulerAngles = Vector3.Lerp(m_CurrentEulerAngles, eulerAngles, 0.5f);
			rotation.eulerAngles = m_CurrentEulerAngles;
			transform.localRotation = rotation;
		}

		void AutoMove()
		{
			if (!m_DragDetected)
			{
				// On the release frame, the glide velocity is the average of the five slots. Below
				// m_MinDragDistance the glide timer is set to full, so no glide runs.
				if (m_PreviousDragDetected)
				{
					m_Velocity = Vector3.zero;

					foreach (Vector2 v in m_PreviousVelocities)
					{
						m_Velocity += new Vector3(v.x, 0, v.y);
					}

					// For example, slots (10,0), (10,0) and three zeros average to (4,0,0).
					m_Velocity /= m_PreviousVelocities.Count;

					for (int i = 0; i < m_PreviousVelocities.Count; ++i)
					{
						m_PreviousVelocities[i] = Vector3.zero;
					}

					m_VelocityIndex = 0;


					m_CurrentAutoScrollVelocity = m_Velocity;
					m_CurrentAutoScrollTime = 0;

					if (m_Velocity.magnitude < m_MinDragDistance)
					{
						m_CurrentAutoScrollTime = m_AutoScrollTime;
					}
				}
				else if (m_CurrentAutoScrollTime < m_AutoScrollTime)
				{

					m_CurrentAutoScrollTime += Time.unscaledDeltaTime;
					// Each frame the pivot moves by the release velocity times the curve value
					// times the frame time.
					m_CurrentAutoScrollVelocity = m_Velocity * m_AutoDragCurve.Evaluate(m_CurrentAutoScrollTime / m_AutoScrollTime) * Time.unscaledDeltaTime;

					m_CameraPivotPosition += m_CurrentAutoScrollVelocity;
				}
			}
		}


		void PitchZoom()
		{
			if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraZoom))
			{
				return;
			}

			m_AllowDragging = false; //When using 2 fingers, camera should not be dragged.

			//Get Two First fingers (if there are more than two fingers, only two will be taken into account)
			TouchProxy finger1 = new TouchProxy(Input.GetTouch(0));
			TouchProxy finger2 = new TouchProxy(Input.GetTouch(1));

			float distance = (finger1.position - finger2.position).magnitude;
			// Spreading the fingers gives a positive delta, which zooms in.
			float delta = distance - m_PreviousDistance;

			m_ZoomLevel += delta;

			if (m_PreviousDistance != 0)
			{
				Zoom(delta);
			}

			m_PreviousDistance = distance;
		}

		/// <summary>
		/// Orthographic cameras change their size instead of moving. Either way, a perspective
		/// position outside the height range is not applied, yet it is still returned.
		/// </summary>
		Vector3 Zoom(float delta)
		{
			Vector3 newPosition = transform.position;

			if (m_Camera.orthographic) 
			{       
				m_Camera.orthographicSize += (- delta) * m_OrtographicZoomSensitivity;
			}
			else
			{
				newPosition = transform.position + transform.forward * delta * m_PerspectiveZoomSensitivity;
				m_DistanceToPivot = Vector3.Distance(m_CameraPivotPosition, newPosition);

				if (m_DistanceToPivot < m_MinDistanceToPivot || m_DistanceToPivot > m_MaxDistanceToPivot)
				{
					m_DistanceToPivot = Mathf.Max(m_MinDistanceToPivot, Mathf.Min(m_MaxDistanceToPivot, m_DistanceToPivot));
					// The clamped distance is scaled by m_PitchSensitivity, so at 1.0 the camera
					// sits exactly on the limit.
					newPosition = m_CameraPivotPosition - transform.forward * m_DistanceToPivot * m_PitchSensitivity;
				}
			} 

			if (newPosition.y >= m_MinPosition.y && newPosition.y <= m_MaxPosition.y)
			{
				transform.position = newPosition;
			}
			
			return newPosition;
		}

		void DetectDrag()
		{
			TouchProxy touch;

			// The mouse-style touch is used while it is pressed or was just released; otherwise
			// the first real touch is used.
			if (GestureManager.Instance().IsMouseButtonDown() || GestureManager.Instance().WasMouseButtonDown())
			{
				touch = GestureManager.Instance().GetMouseTouch();
			}
			else
			{
				touch = new TouchProxy(Input.GetTouch(0));
			}

			switch (touch.phase)
			{
				case TouchPhase.Began:
				m_InitialTouchPosition = touch.position;
				m_DraggingResetTimer =  0.0f;

				m_Velocity = Vector3.zero; 

				m_DisableInput = false;
				m_TouchOnUI = false;

				// A press that misses the ground blocks input for that press, and it is flagged as
				// on UI if the pointer is over a UI object.
				if (!GetGroundTouchPosition(ref m_WorldSpacePositionTouchOne))
				{
					m_DisableInput = true;
					if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
					{
						m_TouchOnUI = true;
					}
				}

				RaycastHit hit = GestureManager.Instance().GetTouchRaycastData(touch.position);
				// A press on the beetle ball layer leaves the camera still.
				if(hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("DungBeetleBall")) 
				{
					m_DisableInput = true;
				}

				break;

				case TouchPhase.Moved:

				// A drag starts only once the press has moved farther than the scaled threshold
				// from its start.
				if ((touch.position - m_InitialTouchPosition).magnitude > m_MinDragDistance * m_PixelRatio)
				{
					m_DragDetected = true;
				}

				break;

				case TouchPhase.Ended:
				case TouchPhase.Canceled:

				m_DisableInput = false;
				m_TouchOnUI = false;

				break;
			}
		}

		void Drag()
		{
			if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraDrag))
			{
				return;
			}

			if (!m_DragDetected)
			{
				return;
			}

			// A detected drag cancels any MoveTo.
			m_AutoMovementActive = false;

			Vector3 worldSpacePosition = Vector3.zero;

			// If the pointer leaves the ground mid-drag, input is blocked, and LateUpdate then
			// runs border scrolling instead.
			if (!GetGroundTouchPosition(ref worldSpacePosition))
			{
				m_DisableInput = true;
				return;
			}

			Vector3 offset = -worldSpacePosition + m_WorldSpacePositionTouchOne;
			m_TravelDistance += offset.magnitude;

			InteractionData data = new InteractionData();

			data.fValue = m_TravelDistance;

			ScriptSequenceManager.ValidateInteraction(InteractionType.CameraDrag, data);

			offset.y = 0;

			m_CameraPivotPosition += offset;

			// The per-frame offset is divided by frame time to give a speed, and the index wraps
			// back to 0 after slot four.
			m_PreviousVelocities[m_VelocityIndex] = new Vector2(offset.x, offset.z) / Time.unscaledDeltaTime;
			++m_VelocityIndex;

			if (m_VelocityIndex > m_PreviousVelocities.Count - 1)
			{
				m_VelocityIndex -= m_PreviousVelocities.Count;
			}
		}

		/// <summary>
		/// Starts a smooth move of the pivot to in_Position on the ground plane, with optional
		/// auto-zoom toward in_DistanceToPivot. in_AllowDrag decides whether a press can cancel the
		/// move and start a drag.
		/// </summary>
		public void MoveTo (Vector3 in_Position, bool in_AllowDrag = false, bool in_Zoom = false, float in_DistanceToPivot = 0.0f)
		{

			m_TargetPosition = in_Position;

			m_AutoMovementActive = true;
			m_AllowDragging = in_AllowDrag;
			m_DragDetected = false;
			m_PreviousDistance = 0.0f;

			m_AutoZoomActive = in_Zoom;
			m_AutoZoomDistance = in_DistanceToPivot;
		}

		bool GetGroundTouchPosition(ref Vector3 in_WorldPosition)
		{
			RaycastHit hit = new RaycastHit();

			int layerMask = LayerMask.NameToLayer("CameraGround");
			// The layer index is shifted into a one-bit mask, so the ray tests only the
			// CameraGround layer.
			layerMask = 1 << layerMask;

			bool collided = GestureManager.Instance().GetTouchRaycastData(GestureManager.Instance().GetTouchPosition(), ref hit, layerMask);
			
			// The point is written even when the ray misses, so callers must check the return
			// value.
			in_WorldPosition = hit.point;

			return collided;
		}

		public void DisableInputTemporarily()
		{
			m_DisableInput = true;
		}


		void OnGestureDetected(Gesture in_Gesture)
		{
			try
			{
				if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraDrag))
				{
					return;
				}

			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		void OnHexMenuOpened(HexMenu in_HexMenu)
		{


			try
			{


			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		void OnLevelLoaded()
		{
			try
			{
				// Bounds come from the grid collider's world-space box, and only x and z are set.
				// Any exception is passed to ExceptionHandler, which leaves the old bounds in
				// place.
				m_HexGrid = Level.Instance().GetHexGrid();
				Collider hexGridCollider = m_HexGrid.GetComponent<Collider>();
				m_MinPosition.x = hexGridCollider.bounds.min.x;
				m_MaxPosition.x = hexGridCollider.bounds.max.x;
				m_MinPosition.z = hexGridCollider.bounds.min.z;
				m_MaxPosition.z = hexGridCollider.bounds.max.z;

				// Move camera to beehive with no dragging allowed
				MoveTo(BeeHive.Instance().transform.position, in_AllowDrag: false, in_Zoom: false, in_DistanceToPivot: 0.0f);

			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}


	}
}
