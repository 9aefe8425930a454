/*
 * Adds an infestation effect as a child of this object when the infection state turns on, and
 * destroys it five seconds after it turns off.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
public class Infection : MonoBehaviour 
{
	
	[SerializeField] private GameObject m_InfestPrefab;
	[SerializeField] private Vector3 m_InstanceOffset;

	private GameObject m_CurrentInfestInstance = null;

	private void OnEnable()
	{

	}

	public void ChangeInfection(bool in_NewState)
	{
		if (in_NewState)
		{
			// The effect is spawned at the object's position plus the offset, in world space, and
			// then parented. Its local rotation is reset so it lines up with the parent.
			m_CurrentInfestInstance = Instantiate(m_InfestPrefab, transform.position + m_InstanceOffset, Quaternion.identity);
            m_CurrentInfestInstance.transform.parent = transform;
            m_CurrentInfestInstance.transform.localRotation = Quaternion.identity;
		}
		else
		{
			Destroy(m_CurrentInfestInstance, 5f);
		}
	}
}
}
