/*
 * Fly loops while a level exists and has targets. Each pass it waits, puts the plane
 * m_FlightDistance to the left of the chosen target at altitudeAboveTarget, and moves it to the
 * point above the target. There it starts Spray without waiting for it, then moves on to the point
 * the same distance to the right. Because Spray runs on its own, the cloud's lifetime overlaps the
 * plane's exit and may overlap the next flight.
 */
using System.Collections;
using UnityEngine;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// The pesticide plane. Every planeAppearanceInterval seconds (the first time too) it flies
	/// over the level's next pesticide target, in turn, and sprays it: the target tile's resources
	/// are gone for pesticideLifeTime seconds while the pesticide cloud lies on it.
	/// </summary>
	public class PlaneController : MonoBehaviour
	{
		[SerializeField]
		private Transform m_PesticideCloudPrefab;

		[SerializeField]
		private float m_FlightDistance = 15.0f;

		private void Start()
		{
			StartCoroutine(Fly());
		}

		private IEnumerator Fly()
		{
			PesticideParameters parameters = GameParams.globalParameters.pesticideParameters;
			int targetIndex = 0;
			// Checked again before every flight, so a missing level or an emptied target list ends
			// the coroutine.
			while (Level.Instance() != null && Level.Instance().pesticideTargets.Length > 0)
			{
				yield return new WaitForSeconds(parameters.planeAppearanceInterval);

				AxialCoords[] targets = Level.Instance().pesticideTargets;
				// With three targets, the index values 0, 1, 2, 3 pick targets 0, 1, 2, 0. The
				// array is read again each flight, so a changed array's length is used.
				AxialCoords target = targets[targetIndex % targets.Length];
				targetIndex++;

				Vector3 targetPosition = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(target) + Vector3.up * parameters.altitudeAboveTarget;
				Vector3 start = targetPosition - Vector3.right * m_FlightDistance;
				Vector3 end = targetPosition + Vector3.right * m_FlightDistance;
				transform.position = start;
				// Faces +x, the direction of travel from start to end.
				transform.rotation = Quaternion.LookRotation(Vector3.right);
				AudioManager.PlaySound(SoundType.Game_PesticidePlane_Motor, transform.position);

				// Waiting here makes the spray start only once the plane is over the target.
				yield return StartCoroutine(MoveTo(targetPosition, parameters.planeSpeed));
				AudioManager.PlaySound(SoundType.Game_PesticidePlane_Spray, transform.position);
				// Not waited for, so the plane flies on while the tile stays sprayed.
				StartCoroutine(Spray(target, parameters.pesticideLifeTime));
				yield return StartCoroutine(MoveTo(end, parameters.planeSpeed));
			}
		}

		private IEnumerator MoveTo(Vector3 in_Position, float in_Speed)
		{
			while (transform.position != in_Position)
			{
				Vector3 delta = in_Position - transform.position;
				float step = in_Speed * Time.deltaTime;
				// The last step snaps exactly onto the target so the loop can end. For example,
				// speed 10 at deltaTime 0.02 moves 0.2 per frame until less than 0.2 is left.
				transform.position = delta.magnitude <= step ? in_Position : transform.position + delta.normalized * step;
				yield return null;
			}
		}

		private IEnumerator Spray(AxialCoords in_Target, float in_LifeTime)
		{
			HexGrid hexGrid = Level.Instance().GetHexGrid();
			Transform cloud = null;
			if (m_PesticideCloudPrefab != null)
			{
				cloud = Instantiate(m_PesticideCloudPrefab);
				cloud.position = hexGrid.ConvertAxialCoordsToWorldCoords(in_Target);
			}

			// The tile is looked up every frame, since it may be replaced meanwhile.
			float time = 0.0f;
			// Counts scaled time, so while the game is paused the spray's lifetime does not run
			// down.
			while (time < in_LifeTime)
			{
				HexTile tile = hexGrid.GetHexTile(in_Target);
				if (tile != null && tile.resources != null && tile.resources.GetAvailableResourceLevel() > 0.0f)
				{
					tile.resources.SetAvailableResourceLevel(0.0f);
				}
				time += Time.deltaTime;
				yield return null;
			}

			if (cloud != null)
			{
				Destroy(cloud.gameObject);
			}
		}
	}
}
