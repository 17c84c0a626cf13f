// Stand-in for MvvmCross 5 (MvvmCross.Core.Platform): turning a parameter object into the string dictionary of a request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Core.Platform
{
    public static class MvxSimplePropertyDictionaryExtensionMethods
    {
        /// <summary>
        /// Null gives an empty dictionary, a string dictionary is returned as is, any other object
        /// gives its public readable properties as invariant-culture strings (null stays null).
        /// </summary>
        public static IDictionary<string, string> ToSimplePropertyDictionary(this object input)
        {
            if (input == null)
                return new Dictionary<string, string>();
            if (input is IDictionary<string, string> dictionary)
                return dictionary;

            return input.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(input) is object value
                    ? Convert.ToString(value, CultureInfo.InvariantCulture)
                    : null);
        }
    }
}
