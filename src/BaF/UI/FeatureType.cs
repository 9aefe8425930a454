/*
 * Identifies UI features such as shop, research and ability buttons, numbered in steps of ten from
 * None = 0.
 */
using UnityEngine;

namespace DorneBex.BaF.UI
{
	public enum FeatureType
	{
        None = 0,

        Shop = 10,
		Shop_DungBeetleBall = 20,
		Shop_BlackNinjaWasp = 30,		
		Shop_Keys = 40,		

		Research = 50,
		Research_Permanent = 60,

		UpgradeTowerHexButton = 70,
		ScorpionButton = 80,
		DungBallButton = 90,
		NinjaWaspButton = 100,
		HoneyDew = 110,
		WaveIndicator = 120
	}
}
