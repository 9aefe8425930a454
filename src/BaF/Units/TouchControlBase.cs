using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Drag-to-command for a bee (on the bee, or on the tower it sits in). A long touch on the
	/// unit (a collider on an activation layer) starts targeting: the unit's marker shows, the
	/// level's markers follow the finger and the tile marker shows a valid target. Releasing over
	/// a free tower, a caged bee or a tile sends the bee there; anywhere else it is refused.
	/// </summary>
	public class TouchControlBase : MonoBehaviour
	{
		/// <summary>
		/// The same values as ScriptSequence.BeeMovementType, which tutorials check.
		/// </summary>
		public enum TargetType
		{
			None,
			Tower,
			Cage,
			Hextile,
			OutOfTower
		}

		[SerializeField]
		private GameObject m_Marker;
		[SerializeField]
		private Material m_MarkerMaterial;

		protected bool m_ControlsEnabled = true;
		/// <summary>
		/// True while no targeting drag is in progress.
		/// </summary>
		protected bool m_FirstTouch = true;
		protected MobileUnit m_Unit;
		protected WorkerBeeVoice m_Voice;

		private int m_ActivationLayerMask;
		private bool m_IsCharging;
		private TargetType m_TargetType;
		private Component m_Target;

		private void OnEnable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GestureManager.OnGestureDetected += OnGestureDetected;
			OnEnabled();
		}

		private void OnDisable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
			m_IsCharging = false;
			if (!m_FirstTouch)
			{
				EndTargeting();
			}
		}

		/// <summary>
		/// Subclasses decide m_ControlsEnabled in OnUpdated before calling the base, which acts
		/// only while controls are enabled (losing them ends a drag).
		/// </summary>
		private void Update()
		{
			OnUpdated();
		}

		protected virtual void OnEnabled()
		{
			m_Voice = GetComponent<WorkerBeeVoice>();
			ShowMarker(false);
		}

		protected virtual void OnUpdated()
		{
			if (m_FirstTouch)
			{
				return;
			}
			if (!m_ControlsEnabled)
			{
				EndTargeting();
				return;
			}

			if (Input.touchCount > 0 || GestureManager.Instance().IsMouseButtonDown())
			{
				UpdateTargeting();
				return;
			}

			// Released: carry out the command or refuse it.
			if (m_TargetType != TargetType.None && m_Unit != null && ScriptSequenceManager.IsInteractionPossible(interactionType))
			{
				if (m_Voice != null)
				{
					m_Voice.PlayReleaseSound();
				}
				ScriptSequenceManager.ValidateInteraction(interactionType, new InteractionData());
				CustomExecutionLogic(m_TargetType);
			}
			else if (m_Voice != null)
			{
				m_Voice.PlayReleaseFailSound();
			}
			EndTargeting();
		}

		protected virtual void StartTargeting()
		{
			m_FirstTouch = false;
			m_TargetType = TargetType.None;
			m_Target = null;
			ShowMarker(true);
			if (m_Voice != null)
			{
				m_Voice.PlaySelectSound();
			}
			if (GameCam.Instance() != null)
			{
				GameCam.Instance().DisableInputTemporarily();
			}
			LongTouchIndicatorController.StartFadeOut();
		}

		/// <summary>
		/// Finds what is under the finger and moves the level's markers there.
		/// </summary>
		protected virtual void UpdateTargeting()
		{
			Vector2 position = Input.touchCount > 0 ? Input.GetTouch(0).position : GestureManager.Instance().GetMouseTouch().position;
			RaycastHit hit = GestureManager.Instance().GetTouchRaycastData(position);
			m_TargetType = FindTarget(hit, out m_Target);

			Level level = Level.Instance();
			if (hit.collider != null)
			{
				level.ShowMarker(hit.point);
			}
			else
			{
				level.HideMarker();
			}
			if (m_TargetType != TargetType.None)
			{
				level.ShowTileMarker(m_Target.transform.position);
			}
			else
			{
				level.HideTileMarker();
			}
		}

		protected virtual void EndTargeting()
		{
			m_FirstTouch = true;
			ShowMarker(false);
			if (Level.Instance() != null)
			{
				Level.Instance().HideMarker();
				Level.Instance().HideTileMarker();
			}
		}

		protected virtual void ShowMarker(bool in_Value)
		{
			if (m_Marker != null)
			{
				m_Marker.SetActive(in_Value);
			}
		}

		/// <summary>
		/// Sends the bee to the target.
		/// </summary>
		protected virtual void CustomExecutionLogic(TargetType in_TargetType)
		{
			m_Unit.AIController.ExecuteTaskCommand(new WorkerTaskCommand(in_TargetType, m_Target));
		}

		protected void SetActivationLayer(params string[] in_LayerNames)
		{
			m_ActivationLayerMask = 0;
			foreach (string layerName in in_LayerNames)
			{
				m_ActivationLayerMask |= 1 << LayerMask.NameToLayer(layerName);
			}
		}

		protected void SetMarkerColor(Color in_Color)
		{
			if (m_MarkerMaterial != null)
			{
				m_MarkerMaterial.color = in_Color;
			}
		}

		/// <summary>
		/// A free tower, another bee's cage or any tile of the grid.
		/// </summary>
		private TargetType FindTarget(RaycastHit in_Hit, out Component out_Target)
		{
			out_Target = null;
			if (in_Hit.collider == null)
			{
				return TargetType.None;
			}

			GameObject hitObject = in_Hit.collider.gameObject;
			if (hitObject.layer == LayerMask.NameToLayer("Building"))
			{
				Tower tower = hitObject.GetComponentInParent<Tower>();
				out_Target = tower;
				return tower != null && !tower.isMounted ? TargetType.Tower : TargetType.None;
			}
			if (hitObject.layer == LayerMask.NameToLayer("Cage"))
			{
				WorkerBee cagedBee = hitObject.GetComponentInParent<WorkerBee>();
				out_Target = cagedBee;
				return cagedBee != null && cagedBee.isCaged && cagedBee != m_Unit ? TargetType.Cage : TargetType.None;
			}
			if (hitObject.layer == LayerMask.NameToLayer("Ground"))
			{
				HexGrid hexGrid = Level.Instance().GetHexGrid();
				out_Target = hexGrid.GetHexTile(hexGrid.ConvertRelativeCoordsToAxialCoords(in_Hit.point.x, in_Hit.point.z));
				return out_Target != null ? TargetType.Hextile : TargetType.None;
			}
			return TargetType.None;
		}

		private void OnGestureDetected(Gesture in_Gesture)
		{
			try
			{
				if (in_Gesture.type == Gesture.Type.TouchStart)
				{
					Collider touched = in_Gesture.raycastData.collider;
					m_IsCharging = m_ControlsEnabled && m_FirstTouch && touched != null
						&& (m_ActivationLayerMask & (1 << touched.gameObject.layer)) != 0
						&& touched.GetComponentInParent<TouchControlBase>() == this
						&& ScriptSequenceManager.IsInteractionPossible(interactionType);
					if (m_IsCharging)
					{
						LongTouchIndicatorController.StartCharge(GestureManager.Instance().longTouchThreshold, transform);
					}
				}
				else if (m_IsCharging)
				{
					m_IsCharging = false;
					if (in_Gesture.type == Gesture.Type.LongTouch && m_ControlsEnabled)
					{
						StartTargeting();
					}
					else
					{
						LongTouchIndicatorController.CancelCharge();
					}
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// A bee the tutorial marked is moved under its own interaction type.
		/// </summary>
		private InteractionType interactionType
		{
			get
			{
				WorkerBeeSkinManager skinManager = m_Unit != null ? m_Unit.GetComponent<WorkerBeeSkinManager>() : null;
				return skinManager != null && skinManager.isMarked ? InteractionType.MoveMarkedBee : InteractionType.MoveBee;
			}
		}
	}
}
