/*
 * Lists the groups of enumerable values. Removing a group also deletes its membership rows.
 */
using MethodicCreationLib.BaseViewModels;
using MethodicConstructor.View;
using DataAccess.Entities;

namespace MethodicConstructor.ViewModel
{
    public class vmEnumerableValueGroupList : vmRecordList<EnumerableValueGroup, viewEnumerableValueGroupList, vmEnumerableValueGroupEdit, viewEnumerableValueGroupEdit>
    {
        public vmEnumerableValueGroupList()
        {
            DisplayName = "Группы значений";
            RecordName = "Группа значений";
        }

        /// <summary>
        /// For each group, the EnumerableValueInGroup rows with its IdGroup are deleted first and
        /// the group second, so no membership row is left pointing at a removed group.
        /// </summary>
        protected override void RemoveRecords(System.Collections.Generic.List<EnumerableValueGroup> recordsToRemove)
        {
            foreach (var recordToRemove in recordsToRemove)
            {
                EnumerableValueInGroup.Delete(o => o.IdGroup == recordToRemove.Id);
                recordToRemove.Delete();
            }
        }
    }
}
