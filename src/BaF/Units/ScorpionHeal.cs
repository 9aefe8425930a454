/*
 * Places a temporary healing zone: on start it shows a scorpion and a particle effect, clears the
 * level's infected state and sizes its sphere trigger from the scorpion parameters. Worker bees
 * are told when they enter or leave the trigger. Once the live time runs out, the zone releases
 * any workers still inside, shuts itself down and destroys its object five seconds later.
 */
using UnityEngine;

using DorneBex.Utils;
using DorneBex.BaF.Game;
using DorneBex.BaF.Config;
using DorneBex.BaF.Audio;
using DorneBex.BaF;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.Units
{
	public class ScorpionHeal : MonoBehaviour 
	{
		#region serialized unity variables

		[SerializeField]
		private Renderer m_Scorpion;

		[SerializeField]
		private ParticleSystem m_ScorpionParticle;
		#endregion

		#region private variables

		private float m_Livetime;

		#endregion

		#region unity functions

		private void Start () 
		{
			m_Scorpion.enabled = true;
			m_ScorpionParticle.Play();
			Level.Instance().SetInfected(false);

			m_Livetime = GameParams.globalParameters.scorpionParameters.liveTime;

			GetComponent<SphereCollider>().radius = GameParams.globalParameters.scorpionParameters.radius;
		}
		
		void Update ()
		{
			// A live time of zero or less never enters this branch, so the zone never expires.
			if(m_Livetime > 0.0f)
			{
				m_Livetime -= Time.deltaTime;
				
				// destroy
				if(m_Livetime <= 0.0f)
				{
					m_Scorpion.enabled = false;
					m_ScorpionParticle.Play();
					Destroy(gameObject, 5.0f);
					// Turning the collider off stops further enter and exit callbacks for the
					// remaining seconds, and sends no exit: the workers still inside leave here.
					Bounds area = GetComponent<SphereCollider>().bounds;
					// ~0 selects every layer, and the bounds' x extent is the sphere radius after
					// the object's scaling.
					foreach (Collider other in Physics.OverlapSphere(area.center, area.extents.x, ~0))
					{
						OnTriggerExit(other);
					}
					GetComponent<SphereCollider>().enabled = false;
					GetComponentInChildren<ParticleSystem>().enableEmission = false;

					// Disabling the component stops Update, so the expiry steps run only once.
					enabled = false;
				}
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			WorkerBee worker = other.GetComponent<WorkerBee>();
			if (worker != null)
			{
				worker.EnterScorpionHealRadius ();
			}
		}
		
		private void OnTriggerExit (Collider other)
		{
			WorkerBee worker = other.GetComponent<WorkerBee>();
			if (worker != null) 
			{
				worker.LeaveScorpionHealRadius();
			}
		}

		#endregion
	}
}
