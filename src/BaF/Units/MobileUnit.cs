/*
 * A unit that can move. It finds its movement controller among its children at Awake and registers
 * with UnitManager when spawned. It deregisters when despawned, as long as a Level instance still
 * exists. SlowDown and the movementController property both rely on that controller having been
 * found.
 */
using System;
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
public class MobileUnit : Unit
{
	protected IUnitMovementController	m_MovementController;

	protected override void OnAwake()
	{
		base.OnAwake();

		// GetComponentInChildren also searches this object itself. The controller is stored
		// through the IUnitMovementController interface.
		m_MovementController = GetComponentInChildren< UnitMovementController >();
	}

	protected override void OnEnabled()
	{
		base.OnEnabled();
	}

	protected override void OnDisabled()
	{
		base.OnDisabled();
	}

	private void OnInfectedStateChanged( bool in_NewState )
	{
	    try
	    {
	    }
        catch( Exception e )
        {
            ExceptionHandler.HandleException( e );
        }
	}

	public void SlowDown( float in_Value )
	{ 
		m_MovementController.SlowDown( in_Value );
	}

	protected override void OnSpawned()
	{
	    try
	    {
	        base.OnSpawned();

	        // The infection notice is sent before the unit registers with UnitManager.
	        if ( Level.Instance().IsInfected() )
	        {
	            OnInfectedStateChanged( true );
	        }
	
	        UnitManager.Instance().RegisterUnit( this );			
        }
	    catch( Exception e )
	    {
	        ExceptionHandler.HandleException( e );
	    }
	}

	protected override void OnDespawned()
	{
		try
		{
            // Deregistration is skipped when no Level instance remains.
            if ( Level.Instance() != null )
            { 
			    UnitManager.Instance().DeregisterUnit( this );
            }
        }
		catch( Exception e )
		{
			ExceptionHandler.HandleException( e );
        }
		// This sits outside the try block, so the base despawn runs even if deregistration throws.
		base.OnDespawned();
	}

	public IUnitMovementController movementController { get { return m_MovementController; } }
}
}
