// Stand-in for the Welririx framework (Welririx.Core.Business): business components and
// collections over an in-memory store that lives as long as the web application. Not the
// maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public interface IBusinessComponent
	{
		object PrimaryKey { get; set; }
		bool ProcessCollectionsRecursively { get; set; }
		Result LoadByKey();
		Result Add();
		Result Update();
		Result Delete();
		Result BeginTransaction();
		Result CommitTransaction();
		Result RollBackTransaction();
	}

	public interface IBusinessCollection : IEnumerable
	{
		Result SetOrderBy(string field, OrderByDirection direction);
		Result Load();
		Result Add(IBusinessComponent component);
		Result RemoveByKey(object key);
	}

	/// <summary>
	/// A component's stored fields are the public read-write properties that its own class declares.
	/// </summary>
	public abstract class BusinessComponent : IBusinessComponent
	{
		public object PrimaryKey { get; set; }
		public bool ProcessCollectionsRecursively { get; set; }

		/// <summary>
		/// The key that Add gives a new component, made from the store's next number.
		/// </summary>
		protected virtual object NewKey(int number)
		{
			return number;
		}

		public Result LoadByKey() { return Store.Load(this); }
		public Result Add() { PrimaryKey = NewKey(Store.NextNumber()); return Store.Save(this); }
		public Result Update() { return Store.Save(this); }
		public Result Delete() { return Store.Delete(this); }
		public Result BeginTransaction() { return Store.BeginTransaction(); }
		public Result CommitTransaction() { return Store.CommitTransaction(); }
		public Result RollBackTransaction() { return Store.RollBackTransaction(); }
	}

	public abstract class BusinessCollection<T> : IBusinessCollection where T : BusinessComponent, new()
	{
		private readonly List<T> items = new List<T>();
		private string orderBy;
		private OrderByDirection direction;

		public Result SetOrderBy(string field, OrderByDirection direction)
		{
			orderBy = field;
			this.direction = direction;
			return Result.Success;
		}

		public virtual Result Load()
		{
			return Load(item => true);
		}

		/// <summary>
		/// Loads the stored components that pass the filter, in the SetOrderBy order.
		/// </summary>
		protected Result Load(Func<T, bool> filter)
		{
			items.Clear();
			items.AddRange(Store.All<T>().Where(filter));
			if (orderBy != null)
			{
				PropertyInfo field = typeof(T).GetProperty(orderBy);
				int sign = direction == OrderByDirection.Descending ? -1 : 1;
				items.Sort((a, b) => sign * Comparer.Default.Compare(field.GetValue(a, null), field.GetValue(b, null)));
			}
			return Result.Success;
		}

		public Result Add(IBusinessComponent component)
		{
			items.Add((T) component);
			return Result.Success;
		}

		public Result RemoveByKey(object key)
		{
			return items.RemoveAll(item => Equals(item.PrimaryKey, key)) > 0 ? Result.Success : Result.NoDataFound;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	/// <summary>
	/// One table of records (field name to value) per component class, keyed by primary key, and
	/// one store-wide transaction: a rollback restores the tables as they were at its begin.
	/// </summary>
	internal static class Store
	{
		private static readonly object sync = new object();
		private static Dictionary<Type, Dictionary<object, Dictionary<string, object>>> tables =
			new Dictionary<Type, Dictionary<object, Dictionary<string, object>>>();
		private static Dictionary<Type, Dictionary<object, Dictionary<string, object>>> atBegin;
		private static int lastNumber;

		private static IEnumerable<PropertyInfo> Fields(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.Where(property => property.CanRead && property.CanWrite);
		}

		private static Dictionary<object, Dictionary<string, object>> Table(Type type)
		{
			Dictionary<object, Dictionary<string, object>> table;
			if (!tables.TryGetValue(type, out table))
			{
				tables[type] = table = new Dictionary<object, Dictionary<string, object>>();
			}
			return table;
		}

		private static void Fill(BusinessComponent component, object key, Dictionary<string, object> record)
		{
			component.PrimaryKey = key;
			foreach (PropertyInfo field in Fields(component.GetType()))
			{
				field.SetValue(component, record[field.Name], null);
			}
		}

		internal static int NextNumber()
		{
			lock (sync) { return ++lastNumber; }
		}

		internal static List<T> All<T>() where T : BusinessComponent, new()
		{
			lock (sync)
			{
				List<T> all = new List<T>();
				foreach (KeyValuePair<object, Dictionary<string, object>> row in Table(typeof(T)))
				{
					T component = new T();
					Fill(component, row.Key, row.Value);
					all.Add(component);
				}
				return all;
			}
		}

		internal static Result Load(BusinessComponent component)
		{
			lock (sync)
			{
				Dictionary<string, object> record;
				if (component.PrimaryKey == null || !Table(component.GetType()).TryGetValue(component.PrimaryKey, out record))
				{
					return Result.NoDataFound;
				}
				Fill(component, component.PrimaryKey, record);
				return Result.Success;
			}
		}

		internal static Result Save(BusinessComponent component)
		{
			lock (sync)
			{
				Table(component.GetType())[component.PrimaryKey] =
					Fields(component.GetType()).ToDictionary(field => field.Name, field => field.GetValue(component, null));
				return Result.Success;
			}
		}

		internal static Result Delete(BusinessComponent component)
		{
			lock (sync)
			{
				return Table(component.GetType()).Remove(component.PrimaryKey) ? Result.Success : Result.NoDataFound;
			}
		}

		internal static Result BeginTransaction()
		{
			lock (sync)
			{
				atBegin = tables.ToDictionary(table => table.Key, table => new Dictionary<object, Dictionary<string, object>>(table.Value));
				return Result.Success;
			}
		}

		internal static Result CommitTransaction()
		{
			lock (sync) { atBegin = null; }
			return Result.Success;
		}

		internal static Result RollBackTransaction()
		{
			lock (sync)
			{
				if (atBegin != null)
				{
					tables = atBegin;
					atBegin = null;
				}
			}
			return Result.Success;
		}
	}
}
