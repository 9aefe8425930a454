/*
 * Turns raw input into gesture events each frame, copying the left mouse button into a TouchProxy
 * so it runs through the same single-finger logic as a lone real touch. Update picks the input
 * source, lets HandleSingleFingerGestures move the shared m_CurrentGesture through TouchStart,
 * LongTouch, swipe or Tap as touch phases arrive, then fires OnGestureDetected only on the frame
 * the type changes to something other than NONE. Tap counting, a double-tap window and a cooldown
 * after each sent gesture sit between detection and dispatch. Raycast helpers find the scene
 * object under a screen point for the gesture and for other callers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DorneBex.Utils.Gestures
{
    public class GestureManager : MonoBehaviour
    {
        public delegate void GestureDetected(Gesture in_Gesture);
        /// <summary>
        /// Handlers receive the live m_CurrentGesture, not a copy; one that keeps the reference
        /// sees it change later, for instance a directional swipe renamed Swipe right after its own
        /// event.
        /// </summary>
        public static event GestureDetected OnGestureDetected;

        /// <summary>
        /// Pixel distance from the press point that a move must exceed before the release counts as
        /// a swipe instead of a tap.
        /// </summary>
        [SerializeFieldAttribute]
        private float m_SwipeDistanceThreshold = 50.0f;

        /// <summary>
        /// Unscaled seconds of stationary frames a touch must exceed before it becomes LongTouch.
        /// </summary>
        [SerializeField]
        private float m_LongTouchTimeThreshold = 0.25f;

        /// <summary>
        /// Unscaled seconds after the first Tap in which a second Tap becomes DoubleTap.
        /// </summary>
        [SerializeField]
        private float m_MaxDoubleTapDelay = 0.2f;

        /// <summary>
        /// After any sent gesture other than TouchStart, plain Tap events are held back for this
        /// many unscaled seconds; other types still go out.
        /// </summary>
        [SerializeField]
        private float m_CooldownTime = 0.25f;

        private float m_CooldownTimer = 0.0f;

        private Gesture m_CurrentGesture = new Gesture();

        private Gesture m_PreviousGesture = new Gesture();

        private int m_DefaultLayerMask;

        private float m_LongTouchTimer = 0.0f;

        /// <summary>
        /// Set once a move passes the swipe threshold and kept until release even if the finger
        /// returns near its start; while set, long-touch timing stops.
        /// </summary>
        private bool m_SwipeDetected = false;

        private TouchProxy m_MouseTouch = new TouchProxy();

        /// <summary>
        /// Mouse-button state at the end of the previous Update, compared with the current state to
        /// find press and release frames.
        /// </summary>
        private bool m_PreviousMouseButtonDown = false;

        private int m_TapCount = 0;

        private float m_TapTimer = 0.0f;

        private Camera m_UICamera = null;

        // Singleton.
        private static GestureManager s_Instance = null;

        // Inititialise.
        void Awake()
        {
            // Instance the singleton.
            if (s_Instance == null)
            {
                s_Instance = this;

                // One bit per named layer; this mask is used whenever a raycast caller passes zero
                // as its custom mask.
                m_DefaultLayerMask = (1 << LayerMask.NameToLayer("WorkerBee")) | (1 << LayerMask.NameToLayer("Building")) | (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("DungBeetleBall")) | (1 << LayerMask.NameToLayer("Pickup")) | (1 << LayerMask.NameToLayer("Cage"));
            }
            //could not figure out another way to kill GestureManager correctly
            else
            {
                // OnDestroy clears the singleton only when it points at this object, so removing a
                // duplicate leaves the first instance registered.
                DestroyImmediate(gameObject);
            }
		}

        // Start.
        void Start()
        {
            FindUICamera();
        }

        void OnLevelWasLoaded(int in_Level)
        {
            try
            {
                FindUICamera();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (m_CooldownTimer > 0.0f)
            {
                // Counts down in unscaled time, so the cooldown also runs out while timeScale is
                // zero.
                m_CooldownTimer -= Time.unscaledDeltaTime;
            }

            // Type before this frame's processing; the event step below compares against it.
            Gesture.Type previousType = m_CurrentGesture.type;

            switch (Input.touchCount)
            {
                case 0:
                    // The mouse flag here is still last frame's, so on a release frame the reset
                    // waits one frame and the mouse path below can still finish the gesture as a
                    // Tap or swipe.
                    if ((m_CurrentGesture.type != Gesture.Type.NONE) && !m_MouseTouch.mouseButtonDown)
                    {
                        m_CurrentGesture.Reset();
                    }
                    break;
                case 1:
                    // A touch that also reads as the held mouse is handled once, below.
                    if (!m_MouseTouch.mouseButtonDown)
                    {
                        HandleSingleFingerGestures();
                    }
                    break;
                case 2:
                    HandleTwoFingerGestures();
                    break;
            }
            
            UpdateMouseTouch();
            
            // True while the button is held and on the single release frame, when
            // m_PreviousMouseButtonDown still holds the earlier true; on other frames the mouse
            // path is skipped.
            if (m_MouseTouch.mouseButtonDown || (!m_MouseTouch.mouseButtonDown && (m_MouseTouch.mouseButtonDown != m_PreviousMouseButtonDown)))
            {
                // So that the mouse is detected after this frame when the mouse button is released.
                HandleSingleFingerGestures();
            }

            // Each type is reported once: a LongTouch held for many frames keeps the same type and
            // stays silent, and the reset to NONE is never sent.
            if ((m_CurrentGesture.type != previousType) && (m_CurrentGesture.type != Gesture.Type.NONE))
            {
                if (m_CurrentGesture.type == Gesture.Type.Tap)
                {
                    // The count grows even when this Tap is later held back by the cooldown.
                    m_TapCount++;
                    if (m_TapCount == 1)
                    {
                        m_TapTimer = 0.0f;
                        m_PreviousGesture = m_CurrentGesture.Clone();
                    }
                    else if (m_TapCount == 2)
                    {
                        // The rename happens before the cooldown check, so a quick second tap goes
                        // out as DoubleTap although the first Tap started the cooldown; the first
                        // tap was already sent as a plain Tap.
                        m_CurrentGesture.type = Gesture.Type.DoubleTap;
                        m_TapCount = 0;
                    }
                }
                
                if (OnGestureDetected != null)
                {
                    // While the cooldown is in effect, taps are not sent.
                    bool sendGesture = true;
                    if (m_CooldownTimer > 0.0f)
                    {
                        // Only plain Tap is blocked: 0.1 s after a swipe, with the 0.25 s default,
                        // a Tap is dropped but a LongTouch is sent.
                        sendGesture = m_CurrentGesture.type != Gesture.Type.Tap;
                    }

                    if (sendGesture)
                    {
                        OnGestureDetected(m_CurrentGesture);
                        
                        // Just in case buildings and comb code relies on the swipe gestures.
                        if(m_CurrentGesture.type == Gesture.Type.SwipeDown || 
                           m_CurrentGesture.type == Gesture.Type.SwipeLeft || 
                           m_CurrentGesture.type == Gesture.Type.SwipeUp || 
                           m_CurrentGesture.type == Gesture.Type.SwipeRight) 
                        {
                            // The same object is resent renamed Swipe and keeps that type, which
                            // becomes next frame's previous type, and the cooldown below is then
                            // started for it.
                            m_CurrentGesture.type = Gesture.Type.Swipe;   
                            OnGestureDetected(m_CurrentGesture);  
                        }
                        
                        // Start the cooldown for every gesture but a touch start.
                        if (m_CurrentGesture.type != Gesture.Type.TouchStart)
                        {
                            m_CooldownTimer = m_CooldownTime;
                        }
                    }
                }
            }

            if (m_TapCount > 0)
            {
                // The window is checked before time is added, so with the 0.2 s default at 60 fps
                // the count clears on the first frame whose total has reached 0.2 s, about 12
                // frames after the first tap.
                if (m_TapTimer >= m_MaxDoubleTapDelay)
                {
                    m_TapCount = 0;
                }
                
                m_TapTimer += Time.unscaledDeltaTime;
            }

            // Saved last so the next frame's UpdateMouseTouch and mouse-path test compare against
            // this frame's state.
            m_PreviousMouseButtonDown = m_MouseTouch.mouseButtonDown;
        }

        void UpdateMouseTouch()
        {
            // A press and release within one frame leave the flag false with no change, so such a
            // click gets no Began or Ended phase.
            if (Input.GetMouseButtonDown(0))
            {
                m_MouseTouch.mouseButtonDown = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                m_MouseTouch.mouseButtonDown = false;
            }

            // Delta from the stored position; on the first frame that position is zero, so the
            // delta equals the whole mouse position.
            m_MouseTouch.deltaPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - m_MouseTouch.position;
            m_MouseTouch.position = Input.mousePosition;
            
            // A changed button state yields Began or Ended for exactly one frame.
            if (m_PreviousMouseButtonDown != m_MouseTouch.mouseButtonDown)
            {
                if (m_MouseTouch.mouseButtonDown)
                {
                    m_MouseTouch.phase = TouchPhase.Began;
                }
                else
                {
                    m_MouseTouch.phase = TouchPhase.Ended;
                }
            }
            else
            {
                if (m_MouseTouch.mouseButtonDown)
                {
                    // The threshold is one pixel per second of frame time, about 0.017 px at 60
                    // fps, so almost any motion counts as Moved.
                    if (m_MouseTouch.deltaPosition.magnitude > (1.0f * Time.unscaledDeltaTime))
                    {
                        m_MouseTouch.phase = TouchPhase.Moved;
                    }
                    else
                    {
                        m_MouseTouch.phase = TouchPhase.Stationary;
                    }
                }
            }
        }

        void HandleSingleFingerGestures()
        {
            try
            {
                TouchProxy touch = null;

                // Same test as in Update: the mouse proxy is used while held or on its release
                // frame, otherwise only a single real touch.
                if (m_MouseTouch.mouseButtonDown || (!m_MouseTouch.mouseButtonDown && (m_MouseTouch.mouseButtonDown != m_PreviousMouseButtonDown)))
                {
                    touch = m_MouseTouch;
                }
                else
                {
                    if (Input.touchCount == 1)
                    {
                        touch = new TouchProxy(Input.GetTouch(0));
                    }
                    else
                    {
                        return;
                    }
                }
                
                // Canceled and any other phase fall through without changing the gesture.
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                    {
                        // Reset clears the last gesture's type, positions and start hit before
                        // this touch fills them.
                        m_CurrentGesture.Reset();
                        
                        m_CurrentGesture.startPosition = touch.position;
                        m_CurrentGesture.endPosition = touch.position;
                        
                        m_CurrentGesture.raycastData = GetTouchRaycastData(touch.position);

                        m_CurrentGesture.type = Gesture.Type.TouchStart;

                        // Long-touch timing and swipe detection restart for each new touch.
                        m_LongTouchTimer = 0.0f;
                        m_SwipeDetected = false;
                        
                        break;
                    }
                    case TouchPhase.Stationary:
                    {
                        if (!m_SwipeDetected)
                        {
                            // Only stationary frames add time and Moved frames don't clear it, so
                            // pauses between small moves add up; with the 0.25 s default at 60 fps
                            // the type becomes LongTouch on about the 16th such frame.
                            m_LongTouchTimer += Time.unscaledDeltaTime;

                            if (m_LongTouchTimer > m_LongTouchTimeThreshold)
                            {
                                m_CurrentGesture.type = Gesture.Type.LongTouch;
                            }
                        }
                        
                        break;
                    }
                    case TouchPhase.Moved:
                    {
                        
                        m_CurrentGesture.endPosition = touch.position;
                        m_CurrentGesture.positionDelta = m_CurrentGesture.endPosition - m_CurrentGesture.startPosition;
                        
                        // Straight-line distance from the start point, not path length;
                        // startDistance and distanceDelta are not set here.
                        m_CurrentGesture.endDistance = m_CurrentGesture.positionDelta.magnitude;
                        
                        if (m_CurrentGesture.endDistance > m_SwipeDistanceThreshold)
                        {
                            m_SwipeDetected = true;
                        }
                        
                        break;
                    }
                    case TouchPhase.Ended:
                    {
                        
                        if (m_SwipeDetected)
                        {
                            
                            // The dominant axis then picks the direction: delta (-80, 30) has |x|
                            // > |y| and negative x, so SwipeLeft; screen y grows upward, so
                            // positive y gives SwipeUp. With equal magnitudes neither branch runs
                            // and the type stays as it was.
                            m_CurrentGesture.endPointRaycastData = GetTouchRaycastData(touch.position);

                            //HORIZONTAL SWIPE
                            if (Mathf.Abs(m_CurrentGesture.positionDelta.x) > Mathf.Abs(m_CurrentGesture.positionDelta.y))
                            {
                                if (m_CurrentGesture.positionDelta.x < 0.0)
                                {
                                    m_CurrentGesture.type = Gesture.Type.SwipeLeft;
                                }
                                else
                                {
                                    m_CurrentGesture.type = Gesture.Type.SwipeRight;
                                }
                            }
                            
                            //VERTICAL SWIPE
                            if (Mathf.Abs(m_CurrentGesture.positionDelta.x) < Mathf.Abs(m_CurrentGesture.positionDelta.y))
                            {
                                if (m_CurrentGesture.positionDelta.y < 0.0)
                                {
                                    m_CurrentGesture.type = Gesture.Type.SwipeDown;
                                }
                                else
                                {
                                    m_CurrentGesture.type = Gesture.Type.SwipeUp;
                                }
                            }
                            
                            m_SwipeDetected = false;
                        }
                        else
                        {
                            // A release without a swipe is a Tap only when nothing else was
                            // detected, so releasing a LongTouch keeps LongTouch.
                            if ((m_CurrentGesture.type == Gesture.Type.NONE) || (m_CurrentGesture.type == Gesture.Type.TouchStart))
                            {
                                m_CurrentGesture.type = Gesture.Type.Tap;
                            }
                        }
                        
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        bool FindUICamera()
        {
            // Caches the camera of the object tagged UICamera and reports whether one was found;
            // the old cached value stays when none is.
            GameObject camera = GameObject.FindGameObjectWithTag("UICamera");
            if (camera != null)
            {
                m_UICamera = camera.GetComponent<Camera>();
                return true;
            }

            return false;
        }
		
        void HandleTwoFingerGestures()
        {
            try
            {
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        //more external access (more G.U.I acces member vars)
        public Gesture GetCurrentGesture()
        {
            // This is the live object, changed every frame; Clone gives a snapshot.
            return m_CurrentGesture;
        }

        public bool GetSwipeDetected()
        {
            return m_SwipeDetected;
        }

        public static GestureManager Instance()
        {
            return s_Instance;
        }

        public RaycastHit GetTouchRaycastData(Vector2 in_TouchPosition, int in_CustomLayermask = 0, bool in_IgnoreUI = false)
        {
            RaycastHit raycasthit = new RaycastHit();
            // A miss and a UI block both leave the hit at its default value, so this overload
            // doesn't tell them apart.
            GetTouchRaycastData(in_TouchPosition, ref raycasthit, in_CustomLayermask, in_IgnoreUI);
            return raycasthit;
        }

        public bool GetTouchRaycastData(Vector2 in_TouchPosition, ref RaycastHit out_RaycastData, int in_CustomLayermask = 0, bool in_IgnoreUI = false)
        {
            // While the EventSystem has a selected UI object the raycast is skipped and false
            // returned, unless in_IgnoreUI is set.
            if (!in_IgnoreUI && (EventSystem.current.currentSelectedGameObject != null))
            {
                return false;
            }

            // Zero means the default mask, so an empty custom mask can't be requested.
            int layerMask = in_CustomLayermask == 0 ? m_DefaultLayerMask : in_CustomLayermask;
            // The ray runs from the main camera through the screen point and stops at 100 world
            // units.
            return Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(in_TouchPosition.x, in_TouchPosition.y)), out out_RaycastData, 100f, layerMask);
        }
        
        public TouchProxy GetMouseTouch()
        {
            return m_MouseTouch;
        }

        public bool IsMouseButtonDown()
        {
            return m_MouseTouch.mouseButtonDown;
        }

        public bool WasMouseButtonDown()
        {
            return m_PreviousMouseButtonDown;
        }

        public Vector2 GetTouchPosition()
        {
            // Reads real touches only, not the mouse; with no touch the result is the zero vector.
            if (Input.touchCount > 0)
            {
                return Input.GetTouch(0).position;
            }
            
            return Vector2.zero;
        }

        public bool swipeActive
        {
            get { return m_SwipeDetected; }
        }

        public float longTouchThreshold
        {
            get { return m_LongTouchTimeThreshold; }
        }
    }
}
