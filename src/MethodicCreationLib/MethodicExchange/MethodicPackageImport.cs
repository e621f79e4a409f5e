using System;
using System.IO;
using System.Text;
using DataAccess.Controllers;
using MethodicConstructor.Helpers;
using Microsoft.Win32;

namespace MethodicCreationLib.MethodicExchange
{
    /// <summary>
    /// Импорт методик из файлов пакетов (MethodicPackage): каждая становится новой методикой
    /// </summary>
    public static class MethodicPackageImport
    {
        /// <summary>
        /// Спрашивает файлы пакетов и сохраняет из каждого новую методику; ошибки показывает.
        /// Возвращает true, если все выбранные пакеты импортированы (false и при отказе от выбора)
        /// </summary>
        public static bool ImportMethodics()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = string.Format("Пакеты методик|*{0}", MethodicPackage.FileExtension);
            dialog.Multiselect = true;
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            StringBuilder errors = new StringBuilder();
            foreach (string file in dialog.FileNames)
            {
                try
                {
                    MethodicPackage package = MethodicPackage.Read(file);
                    MethodicController.Save(package.CreateMethodic(), package.GetDescription());
                }
                catch (Exception ex)
                {
                    errors.AppendLine().AppendFormat("{0} - \"{1}\"", Path.GetFileName(file), ex.Message);
                }
            }

            if (errors.Length > 0)
            {
                MCDialogs.ShowWarning("При импорте методик произошли ошибки:" + errors);
                return false;
            }
            return true;
        }
    }
}
