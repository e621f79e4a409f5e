using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Строка таблицы тестов методики
    /// </summary>
    public class vmTestEdit : ViewModelBase
    {
        private readonly TestDescription test;

        public vmTestEdit(TestDescription test)
        {
            this.test = test;
        }

        public TestDescription Test
        {
            get { return test; }
        }
    }
}
