/*
 * Fills one stats row for a tower or an enemy attribute. OnEnable finds the child label and icon
 * roots by name, so it must run before either Initialise overload uses them. Each overload picks a
 * localized name for the attribute type and then a display mode. Non-discrete values show as a row
 * of stars, and discrete values show as a number with a unit. For enemies, a discrete steal amount
 * shows as honey pot icons instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using I2.Loc;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.UI
{
    public class StatsEntryController : MonoBehaviour
    {
        [SerializeField]
        GameObject[]      m_Stars;

        [SerializeField]
        GameObject[]      m_HoneyPots;
        
        protected GameObject m_HoneyPotsRoot;
        protected GameObject m_StarsRoot;
        
        protected Text    m_NameLabel;
        protected Text    m_ValueLabel;

        protected float m_FloatValue; 
        protected int   m_IntValue;
        
        public Text nameLabel
        {
            get{return m_NameLabel;}
        }

        public Text valueLabel
        {
            get{return m_ValueLabel;}
        }
                
        void OnEnable()
        {
            // The children must be named exactly NameLabel, ValueLabel, Stars and HoneyPots, or
            // the lookup fails.
            m_NameLabel = transform.FindChild("NameLabel").GetComponent<Text>();
            m_ValueLabel = transform.FindChild("ValueLabel").GetComponent<Text>();
            
            m_StarsRoot = transform.FindChild("Stars").gameObject;
            m_HoneyPotsRoot = transform.FindChild("HoneyPots").gameObject;
        }                
        
        public void Initialise(TowerMetaData.AttributeData in_MetaDataAttribute)
        {
            // Honey pots are hidden here, and stars and the value label are set up so that exactly
            // one of them is visible for the value kind.
            m_HoneyPotsRoot.SetActive(false);
            m_StarsRoot.SetActive(!in_MetaDataAttribute.isDiscreteValue);
            m_ValueLabel.gameObject.SetActive(in_MetaDataAttribute.isDiscreteValue);    
        	

            string labelString = string.Empty;
            // Types not listed here leave the term empty before the colon is appended.
            switch(in_MetaDataAttribute.type)
            {
                case TowerMetaData.AttributeData.Type.Range:         labelString = "Help/TowerAttributes/Range"; break;
                case TowerMetaData.AttributeData.Type.Damage:        labelString = "Help/TowerAttributes/Damage"; break;
                case TowerMetaData.AttributeData.Type.FireRate:      labelString = "Help/TowerAttributes/FireRate"; break;
                case TowerMetaData.AttributeData.Type.DamageRadius:  labelString = "Help/TowerAttributes/DamageRadius"; break;
                case TowerMetaData.AttributeData.Type.DamageDuration:labelString = "Help/TowerAttributes/DamageDuration"; break;
                case TowerMetaData.AttributeData.Type.DamageOverTime:labelString = "Help/TowerAttributes/DamageOverTime"; break;
                case TowerMetaData.AttributeData.Type.SlowDown:      labelString = "Help/TowerAttributes/SlowDown"; break;
                case TowerMetaData.AttributeData.Type.Poison:        labelString = "Help/TowerAttributes/Poison"; break;
                case TowerMetaData.AttributeData.Type.Fire:          labelString = "Help/TowerAttributes/Fire"; break;
                case TowerMetaData.AttributeData.Type.DamageBoost:   labelString = "Help/TowerAttributes/DamageBoost"; break;
                case TowerMetaData.AttributeData.Type.RangeBoost:    labelString = "Help/TowerAttributes/RangeBoost"; break;
                case TowerMetaData.AttributeData.Type.EffectDuration:labelString= "Help/TowerAttributes/EffectDuration"; break;
                case TowerMetaData.AttributeData.Type.Stun:          labelString = "Help/TowerAttributes/Stun"; break;
            }
            
            m_NameLabel.text = LocalizationManager.GetTermTranslation(labelString) + ":";
            
            if(!in_MetaDataAttribute.isDiscreteValue)
            {                    
                // One star is shown per unit of iValue. With 5 stars and iValue 3, the first three
                // are active; a value above the star count shows them all.
                for(int i=0; i<m_Stars.Length; ++i)
                {
                    m_Stars[i].SetActive(i<in_MetaDataAttribute.iValue);
                }                
            }
            else
            {
            	// An iValue of 0 switches to the float value with one decimal, so 1.5 with unit
            	// "s" reads "1.5s".
            	if(in_MetaDataAttribute.iValue != 0)
            	{
                	m_ValueLabel.text = in_MetaDataAttribute.iValue.ToString() + in_MetaDataAttribute.unitString;
            	}
            	else
            	{
            		m_ValueLabel.text = in_MetaDataAttribute.fValue.ToString("F1") + in_MetaDataAttribute.unitString;
            	}
            }
        }
        
        public void Initialise(EnemyMetaData.AttributeData in_MetaDataAttribute)
        {
            // Same layout rules as the tower overload, with enemy terms and a honey pot display
            // for steal amounts.
            m_HoneyPotsRoot.SetActive(false);
            m_StarsRoot.SetActive(!in_MetaDataAttribute.isDiscreteValue);
            m_ValueLabel.gameObject.SetActive(in_MetaDataAttribute.isDiscreteValue);    
            
            string labelString = string.Empty;
            switch(in_MetaDataAttribute.type)
            {
                case EnemyMetaData.AttributeData.Type.Speed:
                    labelString = "Help/EnemyAttributes/Speed";
                break;
                
                case EnemyMetaData.AttributeData.Type.HealthPoints:
                    labelString = "Help/EnemyAttributes/Healthpoints";
                break;
                
                case EnemyMetaData.AttributeData.Type.StealAmount:
                    labelString = "Help/EnemyAttributes/Steals";
                break;
            }
            
            m_NameLabel.text = LocalizationManager.GetTermTranslation(labelString) + ":";
            
            if(!in_MetaDataAttribute.isDiscreteValue)
            {                    
                for(int i=0; i<m_Stars.Length; ++i)
                {
                    m_Stars[i].SetActive(i<in_MetaDataAttribute.iValue);
                }                
            }
            else
            {
                // The steal amount hides the value label that was just enabled and shows pots
                // instead. An iValue of 2 lights the first two pots.
                if(in_MetaDataAttribute.type == EnemyMetaData.AttributeData.Type.StealAmount)
                {
                    m_ValueLabel.gameObject.SetActive(false);
                    m_HoneyPotsRoot.SetActive(true);
                    for(int i=0; i<m_HoneyPots.Length; ++i)
                    {
                        m_HoneyPots[i].SetActive(i<in_MetaDataAttribute.iValue);
                    }           
                }
                else
                {
                    // As for towers, a zero iValue falls back to fValue formatted with one
                    // decimal.
                    if(in_MetaDataAttribute.iValue != 0)
                    {
                        m_ValueLabel.text = in_MetaDataAttribute.iValue.ToString() + in_MetaDataAttribute.unitString;
                    }
                    else
                    {
                        m_ValueLabel.text = in_MetaDataAttribute.fValue.ToString("F1") + in_MetaDataAttribute.unitString;
                    }
                } 
            }                        
        }
    }
}
