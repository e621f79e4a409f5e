using System;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicConstructor.View;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    // SKELETON (issue 6): to be completed
    public class vmAnalisysTemplateEdit : MultiViewWorkspace<viewAnalisysTemplateEdit>
    {
        public event EventHandler<AnalisysTemplateSavedEventArgs> AnalisysTemplateSaved;

        public vmAnalisysTemplateEdit(DeviceModel deviceModel, AnalisysTemplate template)
        {
        }
    }
}
