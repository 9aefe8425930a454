/*
 * Spreadsheet update modes, and the kinds of term a localisation entry holds.
 */
using UnityEngine;
using System;


namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }

	public enum eTermType { Text, Font, Texture, AudioClip, GameObject, Sprite, Object }
}
