/*
 * Groups level files into a package that can be bought, reusing the id, name, type, price and icon
 * fields inherited from PremiumItem.
 */
using UnityEngine;
using System;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Config
{
    [Serializable]
    public class LevelPackage : PremiumItem
    {
        //================================================================================================//
        // SERIALIZABLE FIELDS																			  //
        //================================================================================================//
		
		[SerializeField]
		public		LevelFile[]						m_Levels;
        
    }
}
