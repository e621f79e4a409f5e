using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DataAccess.Entities;
using MethodicConstructor;
using MethodicConstructor.Helpers;

namespace MethodicCreationLib.MethodicExchange
{
    /// <summary>
    /// Экспорт методик: один файл пакета (MethodicPackage) на методику в выбранную папку
    /// </summary>
    public static class MethodicPackageExport
    {
        /// <summary>
        /// Записывает пакеты методик в папку (спрашивает её, если isAskFolder или папка ещё не выбиралась).
        /// exported - записанные методики, errors - ошибки по методикам (не null), message - итог.
        /// isShowMessage - показать итог самому (вызывающие, показывающие свои сообщения, передают false).
        /// Возвращает true, если записана хотя бы одна методика
        /// </summary>
        public static bool ExportMethodics(List<Methodic> methodics, bool isAskFolder, out List<Methodic> exported, out Dictionary<Methodic, Exception> errors, out string message, bool isShowMessage)
        {
            exported = new List<Methodic>();
            errors = new Dictionary<Methodic, Exception>();

            FolderBrowserDialog dialog = App.AppFolderBrowserDialog;
            if (isAskFolder || string.IsNullOrEmpty(dialog.SelectedPath))
            {
                dialog.Description = "Папка для пакетов методик";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    message = "Экспорт отменён";
                    return false;
                }
            }

            foreach (Methodic methodic in methodics)
            {
                try
                {
                    MethodicPackage.FromMethodic(methodic).Write(Path.Combine(dialog.SelectedPath, GetFileName(methodic)));
                    exported.Add(methodic);
                }
                catch (Exception ex)
                {
                    errors[methodic] = ex;
                }
            }

            StringBuilder sb = new StringBuilder(string.Format("Экспортировано методик: {0} из {1}", exported.Count, methodics.Count));
            foreach (var pair in errors)
            {
                sb.AppendLine().AppendFormat("{0} - \"{1}\"", pair.Key, pair.Value.Message);
            }
            message = sb.ToString();

            if (isShowMessage)
            {
                if (errors.Count > 0)
                    MCDialogs.ShowWarning(message);
                else
                    MCDialogs.ShowInfo(message);
            }
            return exported.Count > 0;
        }

        /// <summary>
        /// Имя файла пакета: наименование методики (без недопустимых символов) и её Id
        /// </summary>
        private static string GetFileName(Methodic methodic)
        {
            string name = methodic.Name1 == null ? "" : methodic.Name1;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return string.Format("{0}_{1}{2}", name, methodic.Id, MethodicPackage.FileExtension);
        }
    }
}
