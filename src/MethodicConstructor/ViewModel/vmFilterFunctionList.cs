using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DataAccess.Entities;
using DataAccess.Providers;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Список функций фильтрации результатов
    /// </summary>
    public class vmFilterFunctionList : vmRecordList<FilterFunction, viewFilterFunctionList, vmFilterFunctionEdit, viewFilterFunctionEdit>
    {
        /// <summary>
        /// Конструктор списка функций фильтрации результатов
        /// </summary>
        public vmFilterFunctionList()
        {
            DisplayName = "Функции фильтрации результатов";
            RecordName = "Функция фильтрации результатов";
        }

        /// <summary>
        /// The change event is sent after the base removal, even if the checks cancelled it, so
        /// listeners must tolerate an event with nothing removed.
        /// </summary>
        protected override void OnRemoveExecute(object obj)
        {
            base.OnRemoveExecute(obj);

            // Отправляем событие об изменении наборов функций фильтрации данных
            App.EventsManager.SendFilterFunctionsChanged(this);
        }

        /// <summary>
        /// The first function referenced by a methodic cancels the whole batch.
        /// </summary>
        protected override bool CheckBeforeRemove(List<FilterFunction> recordsToRemove)
        {
            foreach (FilterFunction recordToRemove in recordsToRemove)
            {
                // Проверяем, что удаляемая функция не используется методикой
                Methodic methodic = Methodic.SingleOrDefault(o => o.IdFilterFunction == recordToRemove.Id);
                if (methodic != null)
                {
                    MessageBox.Show(string.Format("Функция \"{0}\" не может быть удалена потому, что она используется методикой \"{1}\". Чтобы удалить данную функцию, удалите связи с ней.", recordToRemove.Name, methodic.Name1), "Внимание");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Deletion runs bottom-up: parameter values, then parameters, then the function, so no
        /// child row is left referencing a deleted parent.
        /// </summary>
        protected override void RemoveRecords(List<FilterFunction> recordsToRemove)
        {
            foreach (FilterFunction recordToRemove in recordsToRemove)
            {
                // Удаляем параметры
                foreach (FilterFunctionParameter record in FilterFunctionParameter.All().Where(o => o.IdFilterFunction == recordToRemove.Id).ToList())
                {
                    // Удаляем значения параметров
                    FilterFunctionParameterValue.Delete(o => o.IdFilterFunctionParameter == record.Id);
                }

              

                // Удаляем параметры
                FilterFunctionParameter.Delete(o => o.IdFilterFunction == recordToRemove.Id);

                recordToRemove.Delete();

                // Если у функции есть дополнительные файлы то удаляем их
                if (recordToRemove.IdResource != null)
                {
                    // The id is copied first because the record is already deleted; the resource
                    // row is removed before its stored file.
                    long resId = recordToRemove.IdResource.Value;
                    // Удаляем ресурс
                    Resource.Delete(o => o.Id == resId);
                    ResourceProvider.DeleteFile(resId);
                }
            }
        }
    }
}
