/*
 * Turns a bound value into a loading caption by placing its text before a percent sign, for
 * one-way binding from data to the UI. For example, a value of 45 gives 读取数据中...(45%).
 */
using System;
using System.Windows;
  
using System.Windows.Data;

namespace britenex.Utils.Converter
{
    public class DownConverter : IValueConverter
    {
        /// <summary> 
        /// 逻辑层转换到UI层方法 
        /// </summary> 
        /// <param name="value">逻辑层的值</param> 
        /// <param name="targetType">转换类型</param> 
        /// <param name="parameter">参数</param> 
        /// <param name="culture">转换器当前使用的区域,CultureInfo.CurrentCulture</param> 
        /// <returns>转换后的类型</returns> 
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = value.ToString();
            return "读取数据中...("+str+"%)";
        }

        /// <summary> 
        /// UI层到逻辑层转换方法 
        /// </summary> 
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
          // Nothing is parsed back from the caption. If a binding pushes a value back, the source
          // receives null.
          return null;
        }
    }
}
