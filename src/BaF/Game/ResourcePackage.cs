/*
 * Four float fields, one per resource type, with GetResource and SetResource mapping a
 * ResourceType to its field. A type without a case reads as 0 and is ignored when set.
 * ResourceContainer keeps both its amounts and its capacities in packages like this.
 */
using System;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// An amount per resource type, used for prices, capacities, costs and stocks.
	/// </summary>
	[Serializable]
	public class ResourcePackage
	{
		public float nectar;
		public float pollen;
		public float water;
		public float honeyDew;

		public float GetResource(FieldResource.ResourceType in_Type)
		{
			switch (in_Type)
			{
				case FieldResource.ResourceType.Nectar:
					return nectar;
				case FieldResource.ResourceType.Pollen:
					return pollen;
				case FieldResource.ResourceType.Water:
					return water;
				case FieldResource.ResourceType.HoneyDew:
					return honeyDew;
			}
			return 0.0f;
		}

		/// <summary>
		/// Setting None does nothing.
		/// </summary>
		public void SetResource(FieldResource.ResourceType in_Type, float in_Amount)
		{
			switch (in_Type)
			{
				case FieldResource.ResourceType.Nectar:
					nectar = in_Amount;
					break;
				case FieldResource.ResourceType.Pollen:
					pollen = in_Amount;
					break;
				case FieldResource.ResourceType.Water:
					water = in_Amount;
					break;
				case FieldResource.ResourceType.HoneyDew:
					honeyDew = in_Amount;
					break;
			}
		}

		public void Add(FieldResource.ResourceType in_Type, float in_Amount)
		{
			// Goes through SetResource, so adding to a type without a field changes nothing.
			SetResource(in_Type, GetResource(in_Type) + in_Amount);
		}

		public void Add(ResourcePackage in_Package)
		{
			// Adds field by field with no clamping, so negative amounts in the other package
			// subtract.
			nectar += in_Package.nectar;
			pollen += in_Package.pollen;
			water += in_Package.water;
			honeyDew += in_Package.honeyDew;
		}

		public void Reset()
		{
			nectar = 0.0f;
			pollen = 0.0f;
			water = 0.0f;
			honeyDew = 0.0f;
		}
	}
}
