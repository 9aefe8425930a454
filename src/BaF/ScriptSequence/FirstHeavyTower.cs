/*
 * Starts the tutorial controller when a tower of type HeavyTower is mounted and ignores every
 * other tower type. The static OnTowerMounted subscription lasts only between Register and
 * Unregister.
 */
using System;
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.ScriptSequence
{
	public class FirstHeavyTower : TutorialEvent
	{
		public FirstHeavyTower()
		{

		}

		protected override void Register ()
		{
			Units.Tower.OnTowerMounted -= OnTowerMount;
			Units.Tower.OnTowerMounted += OnTowerMount;
		}

		protected override void Unregister ()
		{
			Units.Tower.OnTowerMounted -= OnTowerMount;
		}

		private void OnTowerMount(Tower in_Tower)
		{
			try
			{
				if(in_Tower.unitType == Units.UnitManager.UnitType.HeavyTower)
				{
					StartController();
				}
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
		
	}
}
