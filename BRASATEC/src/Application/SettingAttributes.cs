using System;

namespace BRASATEC.Application
{
	/// <summary>
	/// Annotates an integer setting with defaults
	/// </summary>
	public class IntegerSettingAttribute : Attribute
	{
		/// <summary>
		/// Initializes the setting
		/// </summary>
		/// <param name="defaultvalue">Default value</param>
		/// <param name="min">Minimum value</param>
		/// <param name="max">Maximum value</param>
		public IntegerSettingAttribute(int defaultvalue, int min, int max)
		{
			Default = defaultvalue;
			Min = min;
			Max = max;
		}

		/// <summary>
		/// Gets the default value
		/// </summary>
		public int Default { get; private set; }

		/// <summary>
		/// Gets the minimum value
		/// </summary>
		public int Min { get; private set; }

		/// <summary>
		/// Gets the maximum value
		/// </summary>
		public int Max { get; private set; }

		/// <summary>
		/// Helper method to get property settings
		/// <example>
		/// IntegerSettingAttribute.GetSettings[&lt;T&gt;]("ShapeSize", out shapeDefault, out shapeMin, out shapeMax);
		/// </example>
		/// </summary>
		/// <typeparam name="T">Type with this setting</typeparam>
		/// <param name="property">Name of the property to inspect for this attribute</param>
		/// <param name="defaultvalue">Default value, if found</param>
		/// <param name="min">Minimum value, if found</param>
		/// <param name="max">Maximum value, if found</param>
		/// <returns>True if the attribute was found, or false</returns>
		public static bool GetSettings<T>(string property, out int defaultvalue, out int min, out int max)
		{
			defaultvalue = 0; min = 0; max = 0;

			//checking for attribute
			object[] attributes = typeof(T).GetProperty(property).GetCustomAttributes(typeof(IntegerSettingAttribute), false);
			if (attributes != null && attributes.Length > 0)
			{
				IntegerSettingAttribute setting = attributes[0] as IntegerSettingAttribute;
				defaultvalue = setting.Default;
				min = setting.Min;
				max = setting.Max;
				
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Annotates a double setting with defaults
	/// </summary>
	public class DoubleSettingAttribute : Attribute
	{
		/// <summary>
		/// Initializes the setting
		/// </summary>
		/// <param name="defaultvalue">Default value</param>
		/// <param name="min">Minimum value</param>
		/// <param name="max">Maximum value</param>
		public DoubleSettingAttribute(double defaultvalue, double min, double max)
		{
			Default = defaultvalue; 
			Min = min; 
			Max = max;
		}

		/// <summary>
		/// Gets the default value
		/// </summary>
		public double Default { get; private set; }

		/// <summary>
		/// Gets the minimum value
		/// </summary>
		public double Min { get; private set; }

		/// <summary>
		/// Gets the maximum value
		/// </summary>
		public double Max { get; private set; }

		/// <summary>
		/// Helper method to get property settings
		/// <example>
		/// DoubleSettingAttribute.GetSettings[&lt;T&gt;]("VeryMean", out veryDefault, out veryMin, out veryMax);
		/// </example>
		/// </summary>
		/// <typeparam name="T">Type with this setting</typeparam>
		/// <param name="property">Name of the property to inspect for this attribute</param>
		/// <param name="defaultvalue">Default value, if found</param>
		/// <param name="min">Minimum value, if found</param>
		/// <param name="max">Maximum value, if found</param>
		/// <returns>True if the attribute was found, or false</returns>
		public static bool GetSettings<T>(string property, out double defaultvalue, out double min, out double max)
		{
			defaultvalue = 0; min = 0; max = 0;

			//checking for attribute
			object[] attributes = typeof(T).GetProperty(property).GetCustomAttributes(typeof(DoubleSettingAttribute), false);
			if (attributes != null && attributes.Length > 0)
			{
				DoubleSettingAttribute setting = attributes[0] as DoubleSettingAttribute;
				defaultvalue = setting.Default;
				min = setting.Min;
				max = setting.Max;

				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Annotates a boolean setting with defaults
	/// </summary>
	public class BooleanSettingAttribute : Attribute
	{
		/// <summary>
		/// Initializes the setting
		/// </summary>
		/// <param name="defaultvalue">Default value</param>
		public BooleanSettingAttribute(bool defaultvalue)
		{
			Default = defaultvalue;
		}

		/// <summary>
		/// Gets the default value
		/// </summary>
		public bool Default { get; private set; }

		/// <summary>
		/// Helper method to get property settings
		/// <example>
		/// BooleanSettingAttribute.GetSettings[&lt;T&gt;]("ShowAsDialog", out showDefault);
		/// </example>
		/// </summary>
		/// <typeparam name="T">Type with this setting</typeparam>
		/// <param name="property">Name of the property to inspect for this attribute</param>
		/// <param name="defaultvalue">Default value, if found</param>
		/// <returns>True if the attribute was found, or false</returns>
		public static bool GetSettings<T>(string property, out bool defaultvalue)
		{
			defaultvalue = false;

			//checking for attribute
			object[] attributes = typeof(T).GetProperty(property).GetCustomAttributes(typeof(BooleanSettingAttribute), false);
			if (attributes != null && attributes.Length > 0)
			{
				BooleanSettingAttribute setting = attributes[0] as BooleanSettingAttribute;
				defaultvalue = setting.Default;

				return true;
			}

			return false;
		}
	}
}
