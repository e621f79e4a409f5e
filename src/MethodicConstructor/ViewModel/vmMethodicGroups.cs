using System.Collections.Generic;
using DataAccess.Entities;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;

namespace MethodicConstructor.ViewModel
{
    // SKELETON (issue 6): to be completed
    public class vmMethodicGroups : vmRecordList<MethodicGroup, viewMethodicGroups, vmEditRecordBase<MethodicGroup, viewMethodicGroupEdit>, viewMethodicGroupEdit>
    {
        public void MoveMethodicsToGroup(List<Methodic> methodics, MethodicGroup methodicGroup)
        {
        }
    }
}
