/*
 * Reads DescriptionAttribute text for enum members and builds a list pairing each value of an enum
 * type with that text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace AlbeNex.LR.Core
{

    static class EnumHelper
    {

        public static string GetDescription(Enum value)
        {
            string description = value.ToString();
            FieldInfo fieldInfo = value.GetType().GetField(description);
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                // Only the first attribute is used, and the member name remains when none is
                // present.
                description = attributes[0].Description;
            }
            return description;
        }

        public static System.Collections.IList ToList(Type type)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            Array enumValues = Enum.GetValues(type);

            foreach (Enum value in enumValues)
            {
                // Entries follow Enum.GetValues order, and each one is a KeyValuePair of the boxed
                // value and its description.
                list.Add(new KeyValuePair<Enum, string>(value, GetDescription(value)));
            }

            return list;
        }

    }


}
