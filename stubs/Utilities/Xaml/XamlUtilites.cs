// Stand-in for the Utilities library: reads one resource from a XAML resource dictionary of an assembly.
using System;
using System.Windows;

namespace Utilities.Xaml
{
    public static class XamlUtilites
    {
        /// <summary>
        /// Ресурс с ключом key из словаря dictionaryUri вида "Сборка;component/Путь.xaml"
        /// </summary>
        public static T GetResource<T>(string dictionaryUri, string key)
        {
            var dictionary = new ResourceDictionary { Source = new Uri("/" + dictionaryUri, UriKind.Relative) };
            return (T) dictionary[key];
        }
    }
}
