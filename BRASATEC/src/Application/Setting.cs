using System.Xml.Serialization;

namespace BRASATEC.Application
{
	/// <summary>
	/// Internal storage used by <see cref="Setting{T}"/>
	/// </summary>
	/// <typeparam name="T">Type of the value</typeparam>
	public class SettingDefaults<T>
	{
		/// <summary>
		/// Gets the default value
		/// </summary>
		public T Value { get; private set; }

		/// <summary>
		/// Gets the minimum value
		/// </summary>
		public T Min { get; private set; }

		/// <summary>
		/// Gets the maximum value
		/// </summary>
		public T Max { get; private set; }

		public SettingDefaults(T value, T min, T max)
		{
			this.Value = value;
			this.Min = min;
			this.Max = max;
		}
	}

	/// <summary>
	/// Manages a read/write setting for an application
	/// </summary>
	/// <typeparam name="T">Type of the value</typeparam>
	public class Setting<T>
	{
		/// <summary>
		/// Gets or sets the value
		/// </summary>
		public T Value { get; set; }

		/// <summary>
		/// Gets the defaults for the setting
		/// </summary>
		[XmlIgnore]
		public SettingDefaults<T> Defaults { get; private set; }

		/// <summary>
		/// Gets the default value
		/// </summary>
		[XmlIgnore]
		public T Default { get { return Defaults.Value; } }

		/// <summary>
		/// Gets the minimum value
		/// </summary>
		[XmlIgnore]
		public T Min { get { return Defaults.Min; } }

		/// <summary>
		/// Gets the maximum value
		/// </summary>
		[XmlIgnore]
		public T Max { get { return Defaults.Max; } }

		/// <summary>
		/// Determines whether the current value is within the min/max range
		/// </summary>
		[XmlIgnore]
		public bool IsValid { get { dynamic value = Value, min = Min, max = Max; return value >= min && value <= max; } }

		internal Setting() { }

		/// <summary>
		/// Initializes the setting to a default value with min/max values
		/// </summary>
		/// <param name="defaultvalue">Default value</param>
		/// <param name="min">Minimum value</param>
		/// <param name="max">Maximum value</param>
		public Setting(T defaultvalue, T min, T max)
		{
			Value = defaultvalue;
			Defaults = new SettingDefaults<T>(defaultvalue, min, max);
		}

		/// <summary>
		/// Converts a Setting object to a value of T
		/// </summary>
		/// <param name="s">Setting object</param>
		/// <returns>Value of T</returns>
		public static implicit operator T(Setting<T> s)
		{
			return s.Value;
		}
	}

	/// <summary>
	/// Manages integer values
	/// <see cref="Setting{T}"/>
	/// </summary>
	public class IntegerSetting : Setting<int>
	{
		internal IntegerSetting() { }

		/// <summary>
		/// Initializes the setting to a default value with min/max values
		/// </summary>
		/// <param name="defaultvalue">Default value</param>
		/// <param name="min">Minimum value</param>
		/// <param name="max">Maximum value</param>
		public IntegerSetting(int defaultvalue, int min, int max)
			: base(defaultvalue, min, max)
		{ }
	}

	/// <summary>
	/// Manages double values
	/// <see cref="Setting{T}"/>
	/// </summary>
	public class DoubleSetting : Setting<double>
	{
		internal DoubleSetting() { }

		/// <summary>
		/// Initializes the setting to a default value with min/max values
		/// </summary>
		/// <param name="defaultvalue">Default value</param>
		/// <param name="min">Minimum value</param>
		/// <param name="max">Maximum value</param>
		public DoubleSetting(double defaultvalue, double min, double max)
			: base(defaultvalue, min, max)
		{ }
	}

	/// <summary>
	/// Manages boolean values
	/// <see cref="Setting{T}"/>
	/// </summary>
	public class BooleanSetting
	{
		/// <summary>
		/// Gets or sets the current value
		/// </summary>
		public bool Value { get; set; }

		/// <summary>
		/// Gets the default value
		/// </summary>
		[XmlIgnore]
		public bool Default { get; private set; }

		internal BooleanSetting() { }

		/// <summary>
		/// Initializes the setting to a default value
		/// </summary>
		/// <param name="bDefault">Default value</param>
		public BooleanSetting(bool bDefault)
		{
			Value = bDefault;
			Default = bDefault;
		}

		/// <summary>
		/// Converts a BooleanSetting object to bool
		/// </summary>
		/// <param name="b">BooleanSetting object</param>
		/// <returns>Value of b</returns>
		public static implicit operator bool(BooleanSetting b)
		{
			return b.Value;
		}
	}
}
