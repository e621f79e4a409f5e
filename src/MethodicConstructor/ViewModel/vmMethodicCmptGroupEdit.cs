using DataAccess.Entities;
using DeviceDriverLib;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;

namespace MethodicConstructor.ViewModel
{
    // SKELETON (issue 6): to be completed
    public class vmMethodicCmptGroupEdit : vmEditRecordBase<MethodicCmptGroup, viewMethodicCmptGroupEdit>
    {
        public DeviceModel DeviceModel { get { return null; } }
    }
}
