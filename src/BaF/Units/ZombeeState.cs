/*
 * Attacker state that switches the unit's skinned mesh between a cloaked and an infested look,
 * each switch emitting a particle burst and swapping the mesh a moment later. OnUpdate compares
 * the unit data's cloak flag with the mesh shown and then sets the flag back to true, so the
 * infested mesh appears only when something else clears the flag between updates, and the cloaked
 * one returns once that stops.
 */
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;

using UnityEngine;

namespace DorneBex.BaF.Units
{
	public class ZombeeState : AttackerState
	{
		private ParticleSystem m_ParticleSystem;
		
		[SerializeField]
		private Mesh m_InfestedMesh;

		[SerializeField]
		private Mesh m_CloakedMesh;

		[SerializeField]
		private SkinnedMeshRenderer m_Renderer;

		private bool m_IsCloakedMesh;

		public override void OnEnter()
		{
			base.OnEnter();

			m_IsCloakedMesh = true;
			m_Renderer.sharedMesh = m_CloakedMesh;
			m_Renderer.transform.localRotation = Quaternion.Euler(-90, 0, 0);
			m_ParticleSystem = GetComponent<ParticleSystem>();

			(m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked = true;

			base.StartCoroutine(SetCloakedMesh());
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if ((m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked == true && m_IsCloakedMesh == false)
			{
				// Setting the bool at once, before the coroutine finishes, keeps later frames from
				// starting another swap while this one waits.
				m_IsCloakedMesh = true;
				base.StartCoroutine(SetCloakedMesh());
			}
			else if ((m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked == false && m_IsCloakedMesh == true)
			{
				m_IsCloakedMesh = false;
				base.StartCoroutine(SetUncloakedMesh());
			}

			(m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked = true;
		}

		public override void OnExit()
		{
			base.OnExit();
		}

		private IEnumerator SetCloakedMesh()
		{
			m_ParticleSystem.Emit(50);

			// The swap waits a tenth of the particles' start lifetime, 0.2 seconds for a 2 second
			// lifetime.
			yield return new WaitForSeconds(m_ParticleSystem.startLifetime / 10.0f);

			m_Renderer.sharedMesh = m_CloakedMesh;
			m_Renderer.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		}

		private IEnumerator SetUncloakedMesh()
		{
			m_ParticleSystem.Emit(50);

			yield return new WaitForSeconds(m_ParticleSystem.startLifetime / 10.0f);

			m_Renderer.sharedMesh = m_InfestedMesh;
			m_Renderer.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
	}
}
