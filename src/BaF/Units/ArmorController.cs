/*
 * Shows or hides armor bones on an enemy, depending on whether its armor is above zero. The armor
 * value arrives through EnemyUnitData's OnArmorChanged event and is cached in m_Armor. LateUpdate
 * then applies it to the bones every frame. OnEnable sets the first bone straight from
 * EnemyUnitData.armor, so the bone is right before any event arrives.
 */
using UnityEngine;

using DorneBex;

namespace DorneBex.BaF.Units
{
public class ArmorController : MonoBehaviour 
{
	
	[SerializeField] private Transform m_ArmorBone;
    [SerializeField] private Transform m_SecondArmorBone;

    private float m_Armor;

	void Awake()
	{
		EnemyUnitData enemyData = GetComponent<EnemyUnitData>();
		
		enemyData.OnArmorChanged -= OnArmorChanged;
		// Removing the handler before adding it leaves exactly one subscription, even if Awake
		// runs on an instance that is already subscribed.
		enemyData.OnArmorChanged += OnArmorChanged;
	}
    
    void OnEnable()
    {
        if ( m_ArmorBone == null )
        {
            return;
        }
        
        if ( GetComponent<EnemyUnitData>().armor <= 0f )
        {
            m_ArmorBone.transform.localScale = Vector3.zero;
        }
        else
        {
            m_ArmorBone.transform.localScale = Vector3.one;
        }
    }

	void LateUpdate()
	{
        SetBoneScale( m_ArmorBone, m_Armor );

        // The second bone is optional and follows the same armor value as the first.
        if ( m_SecondArmorBone != null )
        {
            SetBoneScale( m_SecondArmorBone, m_Armor );
        }
	}

    private void SetBoneScale( Transform in_Bone, float in_Armor )
    {
        if ( in_Bone == null )
        {
           return;
        }
        // Scale is all or nothing: any positive armor shows the bone at full size and zero or less
        // hides it, so the scale never tracks the amount of armor.
        if ( in_Armor <= 0f )
        {
            in_Bone.transform.localScale = Vector3.zero;
        }
        else
        {
            in_Bone.transform.localScale = Vector3.one;
        }
    }

    #region event handlers

    private void OnArmorChanged( float in_Value )
    {
        try
        {
            m_Armor = in_Value;
        }
        catch( System.Exception e )
        {
            DorneBex.Utils.ExceptionHandler.HandleException( e );
        }
    }

    #endregion
}
}
