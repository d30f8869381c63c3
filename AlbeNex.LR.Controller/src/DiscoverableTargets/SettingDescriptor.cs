/*
 * Describes one configurable setting: its name, localized name, description, category, advanced
 * flag, value type, unit and default value. The constructor fixes every value and the properties
 * only read them. The parameterless form leaves the strings empty and the type and default null.
 */
using System;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	internal class SettingDescriptor
	{
		public enum SettingUnitType
		{
			None,
			Length, 
			Angle,
			Temperature,
			Pressure,

			// The names the SDK's target adapters use for the same units.
			Unitless = None,
			Linear = Length,
			Angular = Angle,
		};

		string _strName = "";
		string _strLocalizedName = "";
		string _strDescription = "";
		string _strCategory = "";

		Type _typSettingType;
		SettingUnitType _settingUnitType;
		object _objDefaultValue;
		bool _bIsAdvancedSetting;

		public SettingDescriptor()
		{ }

		/// <summary>
		/// The parameter order differs from the property order: category comes after description,
		/// and the advanced flag comes before type, unit and default.
		/// </summary>
		public SettingDescriptor(string strNm, string strLocalNm, string strDesc, string strCategory, bool bIsAdvancedSetting, Type typ, SettingUnitType unit, object defaultVal)
		{
			_strName = strNm;
			_strLocalizedName = strLocalNm;
			_strDescription = strDesc;
			_typSettingType = typ;
			_settingUnitType = unit;
			_objDefaultValue = defaultVal;
			_strCategory = strCategory;
			_bIsAdvancedSetting = bIsAdvancedSetting;
		}

		public string Name
		{
			get
			{
				return _strName;
			}
		}

		public string LocalizedName
		{
			get
			{
				return _strLocalizedName;
			}
		}

		public string Description
		{
			get
			{
				return _strDescription;
			}
		}

		public Type SettingType
		{
			get
			{
				return _typSettingType;
			}
		}

		public SettingUnitType UnitType
		{
			get
			{
				return _settingUnitType;
			}
		}

		public object DefaultValue
		{
			get
			{
				return _objDefaultValue;
			}
		}

		public string CategoryName
		{
			get
			{
				return _strCategory;
			}
		}

		public bool IsAdvancedSetting
		{
			get
			{
				return _bIsAdvancedSetting;
			}
		}
	}
}
