/*
 * Implements IStorage on Unity PlayerPrefs, writing bools as the ints 1 or 0 and flushing with
 * PlayerPrefs.Save after every write.
 */
using UnityEngine;

namespace DorneBex.BaF.Persistence
{
	public class PlayerPrefStorage : IStorage
	{
		public void Store(string in_Identifier, bool in_Value)
		{
			PlayerPrefs.SetInt(in_Identifier, in_Value ? 1 : 0);
			PlayerPrefs.Save();
		}

		public void Store(string in_Identifier, int in_Value)
		{
			PlayerPrefs.SetInt(in_Identifier, in_Value);
			PlayerPrefs.Save();
		}

		public void Store(string in_Identifier, float in_Value)
		{
			PlayerPrefs.SetFloat(in_Identifier, in_Value);
			PlayerPrefs.Save();
		}

		public void Store(string in_Identifier, string in_Value)
		{
			PlayerPrefs.SetString(in_Identifier, in_Value);
			PlayerPrefs.Save();
		}

		public bool GetBool(string in_Identifier)
		{
			// Any nonzero int reads as true, and a missing key reads as 0, so it reads as false.
			return PlayerPrefs.GetInt(in_Identifier) != 0;
		}

		public int GetInt(string in_Identifier)
		{
			return PlayerPrefs.GetInt(in_Identifier);
		}

		public float GetFloat(string in_Identifier)
		{
			return PlayerPrefs.GetFloat(in_Identifier);
		}

		public string GetString(string in_Identifier)
		{
			// A missing key returns an empty string.
			return PlayerPrefs.GetString(in_Identifier);
		}
	}
}
