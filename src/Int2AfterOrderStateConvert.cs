/*
 * Converts an after-sale state id into its display name for one-way WPF bindings.
 * AfterOrderStateClass loads the dictionary entries of type OrderAfterSaleState on first access,
 * adds an entry with id 99 for all states, and keeps the list in a static field that every later
 * reader shares.
 */
using RalbeDex._0.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace RalbeDex._0
{
    class Int2AfterOrderStateConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value shows 未知. An id with no match gives null, and text that is not a number
            // makes int.Parse throw.
            if (value == null) return "未知";
            return AfterOrderStateClass.AfterOrderState.Where(r => r.Fid == int.Parse(value.ToString())).Select(r => r.FName).FirstOrDefault();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class AfterOrderStateClass
    {
        private static List<S_dictionary> afterOrderState;
        public static List<S_dictionary> AfterOrderState
        {
            get
            {
                if (afterOrderState == null)
                {
                    afterOrderState = Dal.S_dictionary.GetType("OrderAfterSaleState");
                    // The added id 99 entry is part of the cached list, so the converter also maps
                    // 99 to its label.
                    afterOrderState.Add(new S_dictionary() {  Fid=99,FName="全部"});
                }
                return afterOrderState;
            }
        }
    }
}
