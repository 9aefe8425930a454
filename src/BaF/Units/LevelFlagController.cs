/*
 * Shows a friendly unit's level as a flag on a staff. Initialise attaches the object to an anchor,
 * sizes the staff to the given height and subscribes to the unit's OnUnitLevelUp. Each level
 * change swaps the flag mesh and sets a target position, and Update eases the flag toward that
 * position. The subscription is renewed in OnEnable and removed in OnDisable.
 */
using UnityEngine;

using DorneBex;

namespace DorneBex.BaF.Units
{
public class LevelFlagController : MonoBehaviour 
{
	[SerializeField] private Transform m_Flag;
	[SerializeField] private Transform m_Staff;
	/// <summary>
	/// Positions are indexed by level and multiplied by the staff height once, in the first
	/// Initialise.
	/// </summary>
	[SerializeField] private Vector3[] m_FlagPositions;
	[SerializeField] private Mesh[] m_FlagMeshes;
	[SerializeField] private float m_Smoothing = 1f;

	private Vector3 m_TargetPosition;
	private Units.FriendlyUnitData m_UnitData;
	private UnitManager.UnitType m_UnitType;
	/// <summary>
	/// This guard stops a reused object from scaling the positions a second time.
	/// </summary>
	private bool m_FirstInitialisation = true;

	void OnEnable()
	{
		if (m_UnitData != null)
		{
			m_UnitData.OnUnitLevelUp -= OnLevelUp;
			m_UnitData.OnUnitLevelUp += OnLevelUp;
			m_UnitType = m_UnitData.GetComponent<Unit>().unitType;
		}

		// Each enable snaps the flag to the level-0 slot. That slot holds the scaled value only
		// after Initialise has run once.
		m_Flag.localPosition = m_TargetPosition = m_FlagPositions[0];
	}

	void OnDisable()
	{
		if (m_UnitData != null)
		{
			m_UnitData.OnUnitLevelUp -= OnLevelUp;
		}
	}

	void Update () 
	{
		if ( m_Flag.localPosition != m_TargetPosition )
		{
			// The blend factor is m_Smoothing times deltaTime. With a smoothing of 1 at 60 fps it
			// is about 0.017, so each frame covers roughly 1.7% of the remaining gap and the
			// motion slows as the flag nears its target. Unity's approximate Vector3 comparison
			// lets the check stop once the flag is close enough.
			m_Flag.localPosition = Vector3.Lerp( m_Flag.localPosition, m_TargetPosition, m_Smoothing * Time.deltaTime );
		}
	}

	public void Initialise( Units.FriendlyUnitData in_UnitData, Transform in_Anchor, float in_StaffHeight )
	{
		if ( in_UnitData != null )
		{
			m_UnitData = in_UnitData;
			m_UnitData.OnUnitLevelUp -= OnLevelUp;
			m_UnitData.OnUnitLevelUp += OnLevelUp;
			
			// The local transform is reset so the flag sits exactly on the anchor, at unit scale.
			transform.SetParent( in_Anchor );
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
			
			m_Staff.localScale = new Vector3( 1f, in_StaffHeight, 1f );

			// Initialise the flag positions
			if ( m_FirstInitialisation )
			{
				for (int i = 0; i < m_FlagPositions.Length; i++)
				{
					// Example: a position of (0, 1, 0) with a staff height of 2 becomes (0, 2, 0).
					// Later calls with other heights keep this first scaling.
					m_FlagPositions[i] = m_FlagPositions[i] * in_StaffHeight;
				}
				
				m_FirstInitialisation = false;
			}

			UpdateFlag( in_UnitData.level );
		}
	}

	private void UpdateFlag( int in_Level )
	{
		// Negative levels are ignored. A level past the end of either array leaves that mesh or
		// target unchanged.
		if ( in_Level >= 0 )
		{
			if ( in_Level < m_FlagMeshes.Length )
			{
				m_Flag.GetComponent<MeshFilter>().mesh = m_FlagMeshes[ in_Level ];
			}
			
			if ( in_Level < m_FlagPositions.Length )
			{
				m_TargetPosition = m_FlagPositions[ in_Level ];
			}
		}
	}

	private void OnLevelUp ( Units.FriendlyUnitData in_UnitData, int in_NewLevel )
	{
		try
		{
			UpdateFlag( in_NewLevel );
		}
		catch( System.Exception e )
		{
			DorneBex.Utils.ExceptionHandler.HandleException( e );
		}
	}
}
}
