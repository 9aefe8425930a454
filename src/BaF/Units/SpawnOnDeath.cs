/*
 * Replaces a destroyed enemy with a new enemy of a configured type. The new enemy is placed at
 * this object's position and rotation and takes the old unit's coords, and its path-following
 * state is copied from the old unit so it carries on along the same route.
 */
using UnityEngine;

using DorneBex.BaF.Units.Steering;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
[RequireComponent( typeof( EnemyMobileUnit ) )]
public class SpawnOnDeath : MonoBehaviour
{
	[SerializeField] private UnitManager.UnitType	m_UnitType;

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public EnemyMobileUnit HandleUnitDestroyed( Unit in_Unit )
	{
		// The cast gives null if the created unit is not an EnemyMobileUnit.
		EnemyMobileUnit newEnemy = UnitManager.Instance().CreateEnemyUnit( m_UnitType ) as EnemyMobileUnit;

		newEnemy.coords = in_Unit.coords;
		newEnemy.transform.position = transform.position;
		newEnemy.transform.rotation = transform.rotation;

		// CopyValues writes the destroyed unit's FollowPath state into the new unit's FollowPath
		// behavior through the ref parameter.
		FollowPath newPath = newEnemy.movementController.GetBehavior< FollowPath >();
		( in_Unit as EnemyMobileUnit ).movementController.GetBehavior< FollowPath >().CopyValues( ref newPath );
		return newEnemy;
	}
}
}
