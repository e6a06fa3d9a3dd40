/*
 * Wraps analytics calls so that one call reaches every registered analytics module.
 * AnalyticsManager forwards each log or user call unchanged to every module in Modules, in list
 * order. AnalyticsParameter carries one named event value for those calls.
 */
using System;
using UnityEngine;

namespace Belravio
{
	/// <summary>
	/// Value is held as object, so Type records which constructor built it. A module can then cast
	/// Value back to int, long, double or string without guessing; for example, new
	/// AnalyticsParameter("score", 5L) stores a boxed long and the tag Long.
	/// </summary>
	public class AnalyticsParameter
	{
		public enum ValueType
		{
			Int,
			Long,
			Double,
			String
		}

		public string Name;
		public object Value;
		public ValueType Type;

		public AnalyticsParameter (string name, int value)
		{
			this.Name = name;
			this.Value = value;
			this.Type = ValueType.Int;
		}

		public AnalyticsParameter (string name, long value)
		{
			this.Name = name;
			this.Value = value;
			this.Type = ValueType.Long;
		}

		public AnalyticsParameter (string name, double value)
		{
			this.Name = name;
			this.Value = value;
			this.Type = ValueType.Double;
		}

        public AnalyticsParameter(string name, string value)
        {
            this.Name = name;
            this.Value = value;
            this.Type = ValueType.String;
        }
	}

	public  class AnalyticsManager : MultiModuleManagerBase<AnalyticsManager, AnalyticsModule>
	{
		public void LogEvent(string name)
		{
			this.Modules.ForEach(m => m.LogEvent(name));
		}

		/// <summary>
		/// The same parameter array instance is handed to every module in turn.
		/// </summary>
		public void LogEvent(string name, params AnalyticsParameter[] parameters)
		{
			this.Modules.ForEach(m => m.LogEvent(name, parameters));
		}

		public void LogScreen (string screen)
		{
			this.Modules.ForEach (m => m.LogScreen (screen));
		}

		public void LogError(string name, string error)
		{
			this.Modules.ForEach(m => m.LogError(name, error));
		}

		public void LogError(string name, Exception exception)
		{
			this.Modules.ForEach(m => m.LogError(name, exception));
		}

		public void SetUserProperty(string name, string property)
		{
			this.Modules.ForEach(m => m.SetUserProperty(name, property));
		}

		public void SetUserId(string userId)
		{
			this.Modules.ForEach(m => m.SetUserId(userId));
		}
	}
}
