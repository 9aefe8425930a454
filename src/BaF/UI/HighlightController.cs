/*
 * Drives a full-screen RawImage whose material receives up to two highlight positions and scales.
 * The Get*Highlight methods claim one of two slots, store a position logic and a Highlight handle
 * in it and raise the active flag. Update then fades the image in, pushes each slot's normalized
 * screen position and scale to the material every frame, and fades the image out once both slots
 * are empty. Callers keep the returned Highlight to animate its scale with Plink or to free its
 * slot with Deactivate.
 */
namespace DorneBex.BaF.UI {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using DorneBex.Utils;

	// Ingame Highlightning for Object during tutorials etc.
	public class HighlightController : MonoBehaviour {
		/// <summary>
		/// Set in Awake, with the slots, so other scripts' Start can already ask for highlights;
		/// found lazily otherwise.
		/// </summary>
		private static HighlightController g_Instance = null;

		public static HighlightController Instance {
			get {
				if (g_Instance == null) {
					g_Instance = FindObjectOfType<HighlightController> ();
				}
				return g_Instance;
			}
		}

		[SerializeField] private float m_FadeInTime = 1f;
		/// <summary>
		/// Alpha the material colour reaches after fading in; the colour's own alpha is zeroed in
		/// Awake.
		/// </summary>
		[SerializeField] private float m_TargetAlpha;
		/// <summary>
		/// Scale multiplier over time for Plink; the time of its last key is the animation length.
		/// </summary>
		[SerializeField] private AnimationCurve m_PlinkCurve;

		private RawImage m_RawImage;
		private Material m_HighlightingMaterial;
		private HighlightPositionLogic[] m_HighlightLogics;
		private Highlight[] m_Highlights;

		private Color m_Color;

		private bool m_IsActiveHighlight = false;

		private Canvas m_Canvas;


		// ChachedValues for Resize efficiency
		private int m_ScreenWidth;
		private int m_ScreenHeight;

		private void Awake() {
			g_Instance = this;

			// Both slot arrays hold two entries and stay index-aligned: logic i and handle i
			// describe the same highlight.
			m_HighlightLogics = new HighlightPositionLogic[2];
			m_Highlights = new Highlight[2];

			m_RawImage = GetComponent<RawImage> ();

			m_HighlightingMaterial = m_RawImage.material;

			m_Color = m_HighlightingMaterial.color;
			m_Color.a = 0;
			// Starting at alpha 0 with the image disabled keeps the overlay invisible until the
			// first highlight arrives.
			m_HighlightingMaterial.color = m_Color;

			// desactivate the RawImage to not render an emtpy Focus effect on Screen
			m_RawImage.enabled = false;

			m_Canvas = GetComponent<Canvas> ();
			m_Canvas.overrideSorting = false;
			m_Canvas.overrideSorting = true;
		}

		private void Update() {
			// only do stuff if the Highlight is needed
			if(!m_IsActiveHighlight)
				return;
			
			// A disabled image means nothing was showing or a fade-out has ended, so a fresh
			// fade-in starts.
			if(!m_RawImage.enabled) {
				StopAllCoroutines ();
				StartCoroutine (StartHighlighting());
			}
			// The flag is recomputed from the slots, since Deactivate empties slots without
			// clearing it.
			m_IsActiveHighlight = false;
			// Search for active highlights
			for(int i = 0; i < m_HighlightLogics.Length; i++) {
				if(m_HighlightLogics[i] != null) {
					m_IsActiveHighlight = true;
					break;
				}
			}

			// If no active Highlights, end
			if(!m_IsActiveHighlight) {
				StopAllCoroutines ();
				StartCoroutine (StopHighlighting());
				return;
			}

			UpdatePositionScale ();

			// Cache values for Resize efficiency
			if (Screen.width != m_ScreenWidth || Screen.height != m_ScreenHeight) {
				m_ScreenWidth = Screen.width;
				m_ScreenHeight = Screen.height;

				// Only recomputed after a resize; 1920 by 1080 sends 1.777.
				m_HighlightingMaterial.SetFloat("_AspectRatio", (float)m_ScreenWidth / m_ScreenHeight);
			}
		}

		/// <summary>
		/// An empty slot gets scale 0; its old position is left on the material.
		/// </summary>
		private void UpdatePositionScale() {
			// update position and scale of 1st position
			if(m_HighlightLogics [0] != null) {
				m_Highlights [0].Update ();
				m_HighlightingMaterial.SetVector ("_Position1", m_HighlightLogics [0].GetPosition ());
				m_HighlightingMaterial.SetFloat ("_Scale1", m_Highlights [0].scale);
			} else {
				m_HighlightingMaterial.SetFloat ("_Scale1", 0);
			}

			// update position and scale of 2nd position
			if(m_HighlightLogics [1] != null) {
				m_Highlights [1].Update ();
				m_HighlightingMaterial.SetVector ("_Position2", m_HighlightLogics [1].GetPosition ());
				m_HighlightingMaterial.SetFloat ("_Scale2", m_Highlights [1].scale);
			} else {
				m_HighlightingMaterial.SetFloat ("_Scale2", 0);
			}
		}

		/// <summary>
		/// The slot is claimed before the logic is stored, and the material is updated at once so
		/// the new spot is current before the next Update.
		/// </summary>
		public Highlight GetGameObjectHighlight (GameObject in_GO, float in_Radius) {
			int index = AllocateHighlight ();
			HighlightGameobject (in_GO, index);
			m_IsActiveHighlight = true;
			m_Highlights [index].scale = in_Radius;

			UpdatePositionScale ();

			return m_Highlights [index];
		}

		public Highlight GetPositionHighlight(Vector3 in_Position, float in_Radius) {
			int index = AllocateHighlight ();
			PositionHighlightLogic logic = new PositionHighlightLogic ();
			m_HighlightLogics [index] = logic;
			logic.Init(Camera.main, in_Position);
			m_IsActiveHighlight = true;
			m_Highlights [index].scale = in_Radius;

			// update directly
			UpdatePositionScale ();

			return m_Highlights [index];
		}

		public Highlight GetGUIHighlight(GameObject in_GO, float in_Radius) {
			int index = AllocateHighlight ();
			GUIHighlightLogic logic = new GUIHighlightLogic ();
			m_HighlightLogics [index] = logic;
			logic.Init (Camera.main, in_GO);
			m_IsActiveHighlight = true;
			m_Highlights [index].scale = in_Radius;

			// update directly
			UpdatePositionScale ();

			return m_Highlights [index];
		}

		private int AllocateHighlight() {

			// For 2 Highlights cases 0 and 1 are sufficient, right now use first 2 slots
			for (int i = 0; i <= m_HighlightLogics.Length - 2; i++) {
				if(m_HighlightLogics[i] == null) {
					m_HighlightLogics [i] = m_HighlightLogics [i + 1];
					m_Highlights [i] = m_Highlights [i + 1];
					if (m_Highlights [i] != null) {
						m_Highlights [i].index = i;
					}

					m_Highlights [i + 1] = null;
					m_HighlightLogics [i + 1] = null;
				}
			}

			// Determine left index
			int allocationIndex= -1;
			// There is no break, so the highest empty index wins; traced for two slots after the
			// move above, any free slot gives index 1 here.
			for (int i = 0; i < m_HighlightLogics.Length; i++) {
				if(m_HighlightLogics[i] == null) {
					allocationIndex = i;
				}
			}

			// Too many highlights
			if(allocationIndex == -1) {
				Debug.LogWarning ("Maximum Highlight count reached");
				allocationIndex = m_Highlights.Length - 1;
				m_Highlights [0].Deactivate ();
			}

			// Updata Highlight
			m_Highlights [allocationIndex] = new Highlight (this, allocationIndex);

			return allocationIndex;
		}

		private void HighlightGameobject(GameObject in_Gameobject, int in_HighlightIndex) {
			HighlightGameObject (in_Gameobject, in_HighlightIndex, Camera.main);
		}

		/// <summary>
		/// The camera is captured when the highlight is created and used for every later
		/// projection.
		/// </summary>
		private void HighlightGameObject(GameObject in_Gameobject, int in_HighlightIndex, Camera in_Camera) {
			GameObjectHiglightLogic logic = new GameObjectHiglightLogic ();

			logic.Init (in_Camera, in_Gameobject);

			m_HighlightLogics [in_HighlightIndex] = logic;
		}

		/// <summary>
		/// Scripted sequence: after one unscaled second it highlights the object named Hive and a
		/// WorkerBee, plinks the first in a loop, then releases it and plinks the second once, 2.5
		/// s apart.
		/// </summary>
		IEnumerator TestRoutine() {
			yield return StartCoroutine (TimeUtils.WaitForSecondsUnscaled(1f));
			Highlight hiveHighlight = GetGameObjectHighlight(GameObject.Find ("Hive"), 0.5f);
			Highlight beeHighlight = GetGameObjectHighlight (FindObjectOfType<BaF.Units.WorkerBee> ().gameObject, 0.2f);

			hiveHighlight.LoopedPlink ();

			yield return StartCoroutine (TimeUtils.WaitForSecondsUnscaled (2.5f));

			hiveHighlight.Deactivate ();
			beeHighlight.Plink ();

			yield return StartCoroutine (TimeUtils.WaitForSecondsUnscaled (2.5f));

			beeHighlight.Deactivate ();
		}

		#region Coroutines
		/// <summary>
		/// Fades alpha from 0 up to m_TargetAlpha over m_FadeInTime unscaled seconds, so it also
		/// runs while time is scaled to 0; with a 1 s fade, 0.25 s in gives 25% of the target.
		/// </summary>
		private IEnumerator StartHighlighting() {
			m_RawImage.enabled = true;
			m_Canvas.overrideSorting = false;
			m_Canvas.overrideSorting = true;

			float fadeTime = m_FadeInTime;
			while(fadeTime > 0f) {
				fadeTime -= Time.unscaledDeltaTime;

				// Lerp Highlight to target alpha when fading
				m_Color.a = Mathf.Lerp(m_TargetAlpha, 0, Mathf.Max(0, fadeTime / m_FadeInTime));
				m_HighlightingMaterial.color = m_Color;
			
				yield return new WaitForEndOfFrame ();
			}
		}

		private IEnumerator StopHighlighting() {

			float fadeTime = m_FadeInTime;
			// A new highlight cuts the fade-out off, and Update fades in again.
			while(fadeTime > 0f && !m_IsActiveHighlight) {
				fadeTime -= Time.unscaledDeltaTime;

				// Lerp Highlight to 0 when fading
				m_Color.a = Mathf.Lerp(0, m_TargetAlpha, Mathf.Max(0, fadeTime / m_FadeInTime));
				m_HighlightingMaterial.color = m_Color;

				yield return new WaitForEndOfFrame ();
			}

			// Runs after a full fade and after an interrupted one alike; a new highlight then sees
			// the disabled image in Update and fades in again.
			m_RawImage.enabled = false;
		}
		#endregion

		/// <summary>
		/// Handle for one slot; its index is rewritten whenever compaction moves it, so it keeps
		/// pointing at its own entries.
		/// </summary>
		public class Highlight {
			private HighlightController m_Controller;
			private int m_Index;

			private float m_Scale;
			private float m_BaseScale;
			private float m_AnimationTime;

			private bool m_Plink;
			private bool m_Loop;

			private bool m_IsActive = true;

			public Highlight(HighlightController in_Controller, int in_index) {
				m_Controller = in_Controller;
				m_Index = in_index;
			}
			

			public void Deactivate() {
				// A second Deactivate returns here, so it never clears a slot another highlight
				// has moved into.
				if(!m_IsActive)
					return;
				
				m_IsActive = false;
				m_Controller.m_HighlightLogics [m_Index] = null;
				m_Controller.m_Highlights [m_Index] = null;

				// Sort Remaining Logics and Highlights
				for (int i = 0; i <= m_Controller.m_HighlightLogics.Length - 2; i++) {
					if(m_Controller.m_HighlightLogics[i] == null) {
						m_Controller.m_HighlightLogics [i] = m_Controller.m_HighlightLogics [i + 1];
						m_Controller.m_Highlights [i] = m_Controller.m_Highlights [i + 1];
						if (m_Controller.m_Highlights [i] != null) {
							m_Controller.m_Highlights [i].m_Index = i;
						}

						m_Controller.m_Highlights [i + 1] = null;
						m_Controller.m_HighlightLogics [i + 1] = null;
					}
				}
			}

			public void Plink() {
				m_Plink = true;
				m_AnimationTime = 0;
			}

			public void LoopedPlink() {
				m_Plink = true;
				m_Loop = true;
				m_AnimationTime = 0;
			}

			public void Update() {
				if(!m_Plink)
					return;

				float animationLength = m_Controller.m_PlinkCurve.keys [m_Controller.m_PlinkCurve.keys.Length - 1].time;
				m_AnimationTime += Time.unscaledDeltaTime;

				// With a 0.5 s curve, a looped plink at 0.52 s wraps to 0.02 s; a single plink
				// stops advancing after this frame's evaluation.
				if (m_AnimationTime > animationLength) {
					if(m_Loop) {
						m_AnimationTime -= animationLength;
					} else {
						m_Plink = false;
					}
				}
					
				// The curve value multiplies the radius given at creation, so a value of 1 gives
				// back that radius.
				m_Scale = m_Controller.m_PlinkCurve.Evaluate (m_AnimationTime) * m_BaseScale;
			}

			public float scale {
				get { return m_Scale; }
				// Setting the scale also resets the base that Plink multiplies.
				set { m_Scale = value; m_BaseScale = value; }
			}

			public int index {
				set { m_Index = value; } 
			}
		}

		/// <summary>
		/// Subclasses return x and y as fractions of the screen size, which Update sends to the
		/// material.
		/// </summary>
		private abstract class HighlightPositionLogic {
			protected Camera m_Camera;
			public abstract Vector4 GetPosition();

			protected void InitBase(Camera in_Cam) {
				m_Camera = in_Cam;
			}
		}

		private class GameObjectHiglightLogic : HighlightPositionLogic {
			private GameObject m_GameObject;

			private Renderer m_Renderer;
			private Vector4 m_BoundingBoxOffset;

			public void Init(Camera in_Cam, GameObject in_GameObject) {
				InitBase (in_Cam);
				m_GameObject = in_GameObject;

				// A SkinnedMeshRenderer on the object or its children is preferred over any other
				// Renderer.
				m_Renderer = m_GameObject.GetComponentInChildren<SkinnedMeshRenderer> ();
				if (m_Renderer == null) {
					m_Renderer = m_GameObject.GetComponentInChildren<Renderer> ();
				}

				if(m_Renderer != null) {
					// The pixel offset from the pivot to the renderer's on-screen box centre is
					// measured once here and reused, so later rotation or camera moves do not
					// change it.
					m_BoundingBoxOffset = ScreenSpacedBoundingBoxCenter () - m_Camera.WorldToScreenPoint (m_GameObject.transform.position);
					// Only x and y are offset, so z stays the camera depth.
					m_BoundingBoxOffset.z = 0;
				}
			}

			/// <summary>
			/// Projects all 8 corners of the renderer's world bounds and returns the centre of
			/// their screen-space rectangle, with z 0.
			/// </summary>
			private Vector3 ScreenSpacedBoundingBoxCenter() {
				float maxX = float.MinValue;
				float minX = float.MaxValue;
				float maxY = float.MinValue;
				float minY = float.MaxValue;

				// caluclate bounding box corners
				Bounds bounds = m_Renderer.bounds;
				Vector3[] points = new Vector3[8];
				points[0] = bounds.max;
				points[1] = new Vector3(bounds.max.x, bounds.max.y, bounds.min.z);
				points[2] = new Vector3(bounds.max.x, bounds.min.y, bounds.max.z);
				points[3] = new Vector3(bounds.max.x, bounds.min.y, bounds.min.z);
				points[4] = new Vector3(bounds.min.x, bounds.max.y, bounds.max.z);
				points[5] = new Vector3(bounds.min.x, bounds.max.y, bounds.min.z);
				points[6] = new Vector3(bounds.min.x, bounds.min.y, bounds.max.z);
				points[7] = bounds.min;

				// find min and max extends to center point 
				for(int i = 0; i < 8;i++){
					Vector3 screenSpace = m_Camera.WorldToScreenPoint(points[i]);
					if(screenSpace.x > maxX) maxX = screenSpace.x;
					if(screenSpace.x < minX) minX = screenSpace.x;

					if(screenSpace.y < minY) minY = screenSpace.y;
					if(screenSpace.y > maxY) maxY = screenSpace.y;
				}

				// Corners spanning x 100 to 300 and y 50 to 150 give (200, 100).
				return Vector3.Lerp(new Vector3(maxX,maxY), new Vector3(minX, minY), 0.5f);
			}

			public override Vector4 GetPosition() {
				Vector4 originInScreenSpace = Vector3.zero;

				// WorldToScreen space to get on pixel level
				originInScreenSpace = m_Camera.WorldToScreenPoint (m_GameObject.transform.position);

				// WorldToScreenSpace corresponds to pixel point on screen
				if (m_Renderer != null) {
					originInScreenSpace += m_BoundingBoxOffset;
				}

				// Resize to range [0..1] in screenspace
				originInScreenSpace.x /= Screen.width;
				originInScreenSpace.y /= Screen.height;

				return originInScreenSpace;
			}
		}

		private class PositionHighlightLogic : HighlightPositionLogic {
			private Vector3 m_Position;

			public void Init(Camera in_Cam, Vector3 in_Position) {
				InitBase (in_Cam);
				m_Position = in_Position;
			}

			/// <summary>
			/// A fixed world point, projected again every frame so camera movement moves the spot.
			/// </summary>
			public override Vector4 GetPosition() {
				Vector4 originInScreenSpace = m_Camera.WorldToScreenPoint (m_Position);

				originInScreenSpace.x /= Screen.width;
				originInScreenSpace.y /= Screen.height;

				return originInScreenSpace;
			}
		}

		private class GUIHighlightLogic : HighlightPositionLogic {
			private GameObject m_GameObject;
			private Vector4 screenPostion;

			public void Init(Camera in_Cam, GameObject in_GameObject) {
				InitBase (in_Cam);

				// Until the object is first seen active, a point far outside the 0..1 range is
				// returned; afterwards the last seen position is kept while it is inactive.
				screenPostion = new Vector4(-100f, -100f, 0, 0);
				m_GameObject = in_GameObject;
			}

			public override Vector4 GetPosition() {

				if(m_GameObject == null || !m_GameObject.activeInHierarchy || !m_GameObject.activeSelf)
					return screenPostion;
				
				// The RectTransform's world position is divided by the screen size like the other
				// logics' pixel positions.
				screenPostion = m_GameObject.GetComponent<RectTransform>().position;
				screenPostion.x /= Screen.width;
				screenPostion.y /= Screen.height;

				return screenPostion;
			}
		}
	}
}
