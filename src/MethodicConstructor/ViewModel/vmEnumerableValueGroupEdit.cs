using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;

namespace MethodicConstructor.ViewModel
{
    // SKELETON (issue 6): to be completed
    public class vmEnumerableValueGroupEdit : vmEditRecordBase<EnumerableValueGroup, viewEnumerableValueGroupEdit>
    {
    }
}
