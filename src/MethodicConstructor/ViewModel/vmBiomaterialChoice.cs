/*
 * Wraps one reference biomaterial together with the methodic description that may use it.
 * IsChecked keeps no state of its own: each read looks the biomaterial up by Id in
 * methodic.Biomaterials, and each write adds or removes a matching BiomaterialDescription there.
 */
using System.Linq;
using DataAccess.Entities;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Биоматериал справочника с отметкой "используется методикой"
    /// </summary>
    public class vmBiomaterialChoice : ViewModelBase
    {
        private readonly Biomaterial biomaterial;
        private readonly MethodicDescription methodic;

        public vmBiomaterialChoice(Biomaterial biomaterial, MethodicDescription methodic)
        {
            this.biomaterial = biomaterial;
            this.methodic = methodic;
        }

        public Biomaterial Biomaterial
        {
            get { return biomaterial; }
        }

        /// <summary>
        /// Отметка добавляет биоматериал в описание методики, снятие отметки - удаляет
        /// </summary>
        public bool IsChecked
        {
            // Matching is by Id only, so a description added elsewhere with the same Id also
            // counts as checked.
            get { return methodic.Biomaterials.Any(o => o.Id == biomaterial.Id); }
            set
            {
                BiomaterialDescription description = methodic.Biomaterials.FirstOrDefault(o => o.Id == biomaterial.Id);
                // Checking an item that is already present, or unchecking one that is absent,
                // changes nothing but still raises the change notification.
                if (value && description == null)
                {
                    // The new description copies only Id, Designation and Name1 from the reference
                    // record.
                    methodic.Biomaterials.Add(new BiomaterialDescription() { Id = biomaterial.Id, Designation = biomaterial.Designation, Name1 = biomaterial.Name1 });
                }
                else if (!value && description != null)
                {
                    methodic.Biomaterials.Remove(description);
                }
                OnPropertyChanged(o => o.IsChecked);
            }
        }
    }
}
