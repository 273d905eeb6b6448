using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// A group of model home characteristics.
	/// </summary>
	public interface IModelCharacteristicGroup : IBusinessComponent
	{
		string Code { get; set; }
		string Description { get; }
		Result LoadByID();
	}

	public interface IModelCharacteristicGroupCollection : IBusinessCollection
	{
	}

	public class ModelCharacteristicGroup : BusinessComponent, IModelCharacteristicGroup
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }

		/// <summary>
		/// Loads the stored group with this Code, or reports no data found.
		/// </summary>
		public Result LoadByID()
		{
			ModelCharacteristicGroupCollection groups = new ModelCharacteristicGroupCollection();
			Result result = groups.Load();
			foreach (ModelCharacteristicGroup group in groups)
			{
				if (group.Code == Code)
				{
					PrimaryKey = group.PrimaryKey;
					return result + LoadByKey();
				}
			}
			return result + Result.NoDataFound;
		}

		/// <summary>
		/// Group keys are strings.
		/// </summary>
		protected override object NewKey(int number)
		{
			return number.ToString();
		}
	}

	public class ModelCharacteristicGroupCollection : BusinessCollection<ModelCharacteristicGroup>, IModelCharacteristicGroupCollection
	{
	}
}
