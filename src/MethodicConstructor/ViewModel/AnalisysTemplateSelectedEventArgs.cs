/*
 * Event data holding the analysis template chosen when a selection event is raised.
 */
using System;
using DataAccess.Entities;

namespace MethodicConstructor.ViewModel
{
    public class AnalisysTemplateSelectedEventArgs : EventArgs
    {
        public AnalisysTemplate AnalisysTemplate { get; set; }
        public AnalisysTemplateSelectedEventArgs(AnalisysTemplate analisysTemplate)
        {
            AnalisysTemplate = analisysTemplate;
        }
    }
}
