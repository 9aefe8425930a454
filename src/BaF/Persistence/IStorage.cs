/*
 * Key-value storage contract: bool, int, float and string values are stored and read back by a
 * string identifier, with one getter per type.
 */
namespace DorneBex.BaF.Persistence
{
	public interface IStorage
	{
		void Store(string in_Identifier, bool in_Value);
		void Store(string in_Identifier, int in_Value);
		void Store(string in_Identifier, float in_Value);
		void Store(string in_Identifier, string in_Value);
		bool GetBool(string in_Identifier);
		int GetInt(string in_Identifier);
		float GetFloat(string in_Identifier);
		string GetString(string in_Identifier);
	}
}
