/*
 * Carries the analysis template that was just saved to handlers of
 * vmAnalisysTemplateEdit.AnalisysTemplateSaved; the record is set once in the constructor and can
 * only be read afterwards.
 */
using System;
using DataAccess.Entities;

namespace MethodicConstructor.ViewModel
{
    public class AnalisysTemplateSavedEventArgs : EventArgs
    {
        private readonly AnalisysTemplate savedAnalisysTemplate;

        public AnalisysTemplateSavedEventArgs(AnalisysTemplate savedAnalisysTemplate)
        {
            this.savedAnalisysTemplate = savedAnalisysTemplate;
        }

        /// <summary>
        /// Сохранённый шаблон
        /// </summary>
        public AnalisysTemplate SavedAnalisysTemplate
        {
            get { return savedAnalisysTemplate; }
        }
    }
}
