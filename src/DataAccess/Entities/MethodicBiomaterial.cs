/*
 * Each row pairs one methodic with one biomaterial by their ids, and a getter looks up the linked
 * methodic. MethodicManager.Remove deletes these rows by IdMethodic when a methodic is removed.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Биоматериал методики
    /// </summary>
    public class MethodicBiomaterial : ActiveRecord<MethodicBiomaterial>
    {
        private long idMethodic;
        private long idBiomaterial;

        #region Столбцы

        /// <summary>
        /// Методика
        /// </summary>
        public long IdMethodic
        {
            get { return idMethodic; }
            set { SetValue(ref idMethodic, value, "IdMethodic"); }
        }

        /// <summary>
        /// Биоматериал
        /// </summary>
        public long IdBiomaterial
        {
            get { return idBiomaterial; }
            set { SetValue(ref idBiomaterial, value, "IdBiomaterial"); }
        }

        #endregion

        #region Связанные записи

        /// <summary>
        /// Методика
        /// </summary>
        public Methodic Methodic
        {
            // Methodic resolves to the type's static SingleOrDefault, and the lookup runs anew on
            // each read.
            get { return Methodic.SingleOrDefault(o => o.Id == IdMethodic); }
        }

        #endregion
    }
}
