// Stand-in for the Welririx framework (Welririx.Core): results, component creation by class
// name, and the framework types that the applets import. Not the maker's code.
using System;
using System.Security.Principal;

namespace Welririx.Core
{
	public enum ResultSeverity
	{
		Success,
		Error
	}

	/// <summary>
	/// The outcome of a call. Adding two results keeps the worse one (with its code and message);
	/// "no data found" is a success that survives the addition.
	/// </summary>
	public class Result
	{
		public static readonly Result Success = new Result(0, ResultSeverity.Success, null);
		public static readonly Result NoDataFound = new Result(0, ResultSeverity.Success, "No data found.", true);

		public Result(object source, long code, ResultSeverity severity, string message) : this(code, severity, message)
		{
		}

		public Result(long code, ResultSeverity severity, string message) : this(code, severity, message, false)
		{
		}

		private Result(long code, ResultSeverity severity, string message, bool noDataFound)
		{
			Code = code;
			Severity = severity;
			Message = message;
			IsNoDataFound = noDataFound;
		}

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }
		public bool IsNoDataFound { get; private set; }
		public bool IsSuccess { get { return Severity != ResultSeverity.Error; } }
		public bool HasFailed { get { return !IsSuccess; } }

		public static Result operator +(Result first, Result second)
		{
			Result worst = second.Severity > first.Severity ? second : first;
			bool noDataFound = first.IsNoDataFound || second.IsNoDataFound;
			return worst.IsNoDataFound == noDataFound ? worst : new Result(worst.Code, worst.Severity, worst.Message, noDataFound);
		}
	}

	public static class ServerApplication
	{
		/// <summary>
		/// Creates the class named by its full name from the loaded assemblies.
		/// </summary>
		public static object NewComponent(string className, object parent, IPrincipal user)
		{
			return Activator.CreateInstance(FindClass(className));
		}

		internal static Type FindClass(string className)
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(className);
				if (type != null)
				{
					return type;
				}
			}
			throw new Welririx.Core.Exceptions.UnknownClassException(className);
		}
	}
}

namespace Welririx.Core.Exceptions
{
	public class UnknownClassException : Exception
	{
		public UnknownClassException(string className) : base("Unknown class " + className + ".")
		{
		}
	}
}

namespace Welririx.Core.Data
{
	public enum OrderByDirection
	{
		Ascending,
		Descending
	}
}

namespace Welririx.Logging
{
	/// <summary>
	/// The error log: the server's standard error.
	/// </summary>
	public static class ErrorLog
	{
		public static void Write(Exception exception)
		{
			Console.Error.WriteLine(exception);
		}
	}
}

namespace Welririx.Globalization
{
	/// <summary>
	/// An applet's local strings: the resources compiled from the .resx named after its class.
	/// </summary>
	public static class LocalStrings
	{
		public static string Get(Type applet, string id)
		{
			try
			{
				return new System.Resources.ResourceManager(applet.FullName, applet.Assembly).GetString(id);
			}
			catch (System.Resources.MissingManifestResourceException)
			{
				return null;
			}
		}
	}
}
