/*
 * A dung ball is placed on a tile's world position and subscribes to gestures while enabled. A tap
 * on it only plays a sound, and a swipe on it sets a flat unit direction and turns on m_Rolling.
 * From then on Update moves the ball each frame, damages each enemy it overlaps once, and destroys
 * the ball on the first off-map or terrain-blocked tile. The m_Rolling flag gates both Update and
 * gesture handling, so a rolling ball ignores further gestures.
 */
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// A dung ball lying on a tile. A swipe that starts on it rolls it the way of the swipe; it
	/// crushes every enemy it rolls over and crashes at the edge of the map or at blocking
	/// terrain.
	/// </summary>
	public class DungBeetleBall : MonoBehaviour
	{
		[SerializeField]
		private float m_RollingSpeed = 4.0f;
		[SerializeField]
		private float m_Damage = 1000.0f;
		[SerializeField]
		private float m_HitRadius = 0.5f;

		private bool m_Rolling = false;
		private Vector3 m_Direction;
		/// <summary>
		/// Enemies already hit during this roll, so one overlapped over several frames takes
		/// m_Damage only once.
		/// </summary>
		private List<Unit> m_HitUnits = new List<Unit>();

		public void PlaceInLevel(AxialCoords in_Coords)
		{
			transform.position = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(in_Coords);
		}

		private void OnEnable()
		{
			// Removing first keeps a re-enabled ball from subscribing twice.
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GestureManager.OnGestureDetected += OnGestureDetected;
		}

		private void OnDisable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
		}

		private void Update()
		{
			if (!m_Rolling)
			{
				return;
			}

			// At speed 4 and a 0.02 s frame the ball moves 0.08 units.
			transform.position += m_Direction * m_RollingSpeed * Time.deltaTime;

			// The mask takes both visible and cloaked enemies.
			int enemyMask = (1 << LayerMask.NameToLayer("EnemyUnit")) | (1 << LayerMask.NameToLayer("EnemyUnitCloaked"));
			foreach (Collider hit in Physics.OverlapSphere(transform.position, m_HitRadius, enemyMask))
			{
				Unit enemy = hit.GetComponentInParent<Unit>();
				if (enemy != null && !enemy.unitData.isFriendly && !m_HitUnits.Contains(enemy))
				{
					m_HitUnits.Add(enemy);
					enemy.TakeDamage(m_Damage);
					// The kill sound is chosen from health after the damage, at 0 or below.
					AudioManager.PlaySound(enemy.unitData.healthPoints <= 0.0f ? SoundType.Game_DungBallKill : SoundType.Game_DungBallHit, transform.position);
				}
			}

			HexGrid hexGrid = Level.Instance().GetHexGrid();
			AxialCoords coords = hexGrid.ConvertWorldCoordsToAxialCoords(transform.position);
			// This is checked after the hits, so enemies at the final position are still damaged
			// before the ball is destroyed.
			if (hexGrid.GetHexTile(coords) == null || hexGrid.IsTileBlocked(coords, BlockFlags.BLOCKED_BY_TERRAIN))
			{
				AudioManager.PlaySound(SoundType.Game_DungBallCrash, transform.position);
				m_Rolling = false;
				Destroy(gameObject);
			}
		}

		private void OnGestureDetected(Gesture in_Gesture)
		{
			try
			{
				// Only gestures whose raycast hit this ball (or a child collider of it) count.
				if (m_Rolling || in_Gesture.raycastData.collider == null || in_Gesture.raycastData.collider.GetComponentInParent<DungBeetleBall>() != this)
				{
					return;
				}
				if (in_Gesture.type == Gesture.Type.Tap)
				{
					AudioManager.PlaySound(SoundType.Game_DungBallSelect, transform.position);
				}
				else if (in_Gesture.type == Gesture.Type.Swipe)
				{
					// The way to the swipe's end point on the ground, or else the swipe on screen.
					Vector3 direction = in_Gesture.endPointRaycastData.collider != null
						? in_Gesture.endPointRaycastData.point - transform.position
						: new Vector3(in_Gesture.positionDelta.x, 0.0f, in_Gesture.positionDelta.y);
					direction.y = 0.0f;
					// A zero direction after flattening leaves the ball lying, with no roll sound.
					if (direction.magnitude > 0.0f)
					{
						m_Direction = direction.normalized;
						m_Rolling = true;
						AudioManager.PlaySound(SoundType.Game_DungBallRoll, transform.position);
					}
				}
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}
	}
}
