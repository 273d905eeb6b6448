using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// A model home characteristic of a group.
	/// </summary>
	public interface IModelCharacteristicType : IBusinessComponent
	{
		bool IsShownForBaseModels { get; }
		bool IsShownForOptions { get; }
		IModelCharacteristicGroup ModelHomeCharacteristicGroup { set; }
	}

	public interface IModelCharacteristicTypeCollection : IBusinessCollection
	{
		/// <summary>
		/// The Code of the group whose characteristics Load loads.
		/// </summary>
		string ModelHomeCharacteristicGroup { set; }
	}

	public class ModelCharacteristicType : BusinessComponent, IModelCharacteristicType
	{
		public string Title { get; set; }
		public string Comments { get; set; }
		public bool IsShownForBaseModels { get; set; }
		public bool IsShownForOptions { get; set; }

		/// <summary>
		/// The Code of the group, by which the characteristic is held.
		/// </summary>
		public string GroupCode { get; set; }

		public IModelCharacteristicGroup ModelHomeCharacteristicGroup
		{
			set { GroupCode = value.Code; }
		}
	}

	public class ModelCharacteristicTypeCollection : BusinessCollection<ModelCharacteristicType>, IModelCharacteristicTypeCollection
	{
		public string ModelHomeCharacteristicGroup { private get; set; }

		public override Result Load()
		{
			return Load(characteristic => characteristic.GroupCode == ModelHomeCharacteristicGroup);
		}
	}
}
