using System;
using System.Collections.Generic;
using DataAccess.Controllers;
using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Редактор методики
    /// </summary>
    public class vmMethodicEdit : MultiViewWorkspace<viewMethodicEdit>
    {
        private readonly Methodic methodic;
        private readonly MethodicDescription description;
        private readonly List<vmTestEdit> selectedTests = new List<vmTestEdit>();

        public vmMethodicEdit(Methodic methodic)
        {
            this.methodic = methodic;
            description = MethodicController.Load(methodic);
            DisplayName = String.IsNullOrEmpty(methodic.Name1) ? "Новая методика" : methodic.Name1;
            InitializeMatrices(); // matrices
        }

        #region Properties

        public Methodic Methodic
        {
            get { return methodic; }
        }

        /// <summary>
        /// Полное описание методики
        /// </summary>
        public MethodicDescription Description
        {
            get { return description; }
        }

        /// <summary>
        /// Тесты, выделенные в таблице тестов
        /// </summary>
        public List<vmTestEdit> SelectedTests
        {
            get { return selectedTests; }
        }

        #endregion

        #region Matrices

        private readonly System.Collections.ObjectModel.ObservableCollection<MatrixBiomaterialTestDescription> matrixBiomaterialTestsForChoose = new System.Collections.ObjectModel.ObservableCollection<MatrixBiomaterialTestDescription>();
        private readonly System.Collections.ObjectModel.ObservableCollection<MatrixEdit.vmReagentMatrixEdit> reagentMatrices = new System.Collections.ObjectModel.ObservableCollection<MatrixEdit.vmReagentMatrixEdit>();
        private readonly System.Collections.ObjectModel.ObservableCollection<MatrixEdit.vmSampleMatrixEdit> sampleMatrices = new System.Collections.ObjectModel.ObservableCollection<MatrixEdit.vmSampleMatrixEdit>();
        private int selectedReagentMatrixIndex = -1;
        private int selectedSampleMatrixIndex = -1;

        /// <summary>
        /// Реагентные матрицы методики
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MatrixEdit.vmReagentMatrixEdit> ReagentMatrices
        {
            get { return reagentMatrices; }
        }

        /// <summary>
        /// Пробирные матрицы методики
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MatrixEdit.vmSampleMatrixEdit> SampleMatrices
        {
            get { return sampleMatrices; }
        }

        /// <summary>
        /// Выбранная реагентная матрица; номер после последней добавляет новую матрицу
        /// </summary>
        public int SelectedReagentMatrixIndex
        {
            get { return selectedReagentMatrixIndex; }
            set
            {
                selectedReagentMatrixIndex = value == reagentMatrices.Count ? AddMatrix(Description.ReagentMatrices, reagentMatrices, false) : value;
                OnPropertyChanged("SelectedReagentMatrixIndex");
            }
        }

        /// <summary>
        /// Выбранная пробирная матрица; номер после последней добавляет новую матрицу
        /// </summary>
        public int SelectedSampleMatrixIndex
        {
            get { return selectedSampleMatrixIndex; }
            set
            {
                selectedSampleMatrixIndex = value == sampleMatrices.Count ? AddMatrix(Description.SampleMatrices, sampleMatrices, true) : value;
                OnPropertyChanged("SelectedSampleMatrixIndex");
            }
        }

        /// <summary>
        /// Удаление реагентной матрицы (параметр - её модель представления)
        /// </summary>
        public RelayCommand<MatrixEdit.vmReagentMatrixEdit> DeleteReagentMatrixCommand
        {
            get { return new RelayCommand<MatrixEdit.vmReagentMatrixEdit>(o => DeleteMatrix(o, Description.ReagentMatrices, reagentMatrices), o => o != null); }
        }

        /// <summary>
        /// Удаление пробирной матрицы (параметр - её модель представления)
        /// </summary>
        public RelayCommand<MatrixEdit.vmReagentMatrixEdit> DeleteSampleMatrixCommand
        {
            get { return new RelayCommand<MatrixEdit.vmReagentMatrixEdit>(o => DeleteMatrix(o, Description.SampleMatrices, sampleMatrices), o => o != null); }
        }

        /// <summary>
        /// Убирает из каждой матрицы строки, изменённые вручную, но совпадающие с автозаполнением; вызывается перед сохранением
        /// </summary>
        public void CheckMatricesUserChanges()
        {
            foreach (MatrixEdit.vmReagentMatrixEdit matrixEdit in reagentMatrices)
            {
                matrixEdit.CheckUserChanges();
            }
            foreach (MatrixEdit.vmSampleMatrixEdit matrixEdit in sampleMatrices)
            {
                matrixEdit.CheckUserChanges();
            }
        }

        /// <summary>
        /// Модели представления матриц методики; исследования по биоматериалам для выбора следуют за биоматериалами и исследованиями методики
        /// </summary>
        private void InitializeMatrices()
        {
            FillMatrixBiomaterialTestsForChoose();
            Description.Biomaterials.CollectionChanged += delegate { FillMatrixBiomaterialTestsForChoose(); };
            Description.Tests.CollectionChanged += delegate { FillMatrixBiomaterialTestsForChoose(); };
            foreach (ResultInterpretationMatrixDescription matrix in Description.ReagentMatrices)
            {
                reagentMatrices.Add((MatrixEdit.vmReagentMatrixEdit)CreateMatrixEdit(matrix, false));
            }
            foreach (ResultInterpretationMatrixDescription matrix in Description.SampleMatrices)
            {
                sampleMatrices.Add((MatrixEdit.vmSampleMatrixEdit)CreateMatrixEdit(matrix, true));
            }
            selectedReagentMatrixIndex = reagentMatrices.Count > 0 ? 0 : -1;
            selectedSampleMatrixIndex = sampleMatrices.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// Все пары биоматериал - исследование методики
        /// </summary>
        private void FillMatrixBiomaterialTestsForChoose()
        {
            matrixBiomaterialTestsForChoose.Clear();
            foreach (BiomaterialDescription biomaterial in Description.Biomaterials)
            {
                foreach (TestDescription test in Description.Tests)
                {
                    matrixBiomaterialTestsForChoose.Add(new MatrixBiomaterialTestDescription() { Biomaterial = biomaterial, Test = test });
                }
            }
        }

        /// <summary>
        /// Модель представления матрицы. Значения прибора в источниках загруженной матрицы - свои объекты;
        /// они заменяются значениями модели прибора с тем же обозначением (для точки или для запуска), чтобы их можно было выбрать в списке
        /// </summary>
        private MatrixEdit.vmReagentMatrixEdit CreateMatrixEdit(ResultInterpretationMatrixDescription matrix, bool isSample)
        {
            DeviceDriverLib.DeviceModel device = Description.MethodicCmptGroup.DeviceInfo;
            foreach (ResultIntepretationMatrixSourceDescription source in matrix.SourceData)
            {
                if (device != null && source.DeviceValue != null)
                {
                    string designation = source.DeviceValue.Designation;
                    List<DeviceDriverLib.DeviceMeasuredValueDescription> values = source.DeviceValue.IsForEachPoint ? device.MeasuredValuesForPoint : device.MeasuredValuesForRun;
                    DeviceDriverLib.DeviceMeasuredValueDescription value = values.Find(o => o.Designation == designation);
                    if (value != null)
                    {
                        source.DeviceValue = value;
                    }
                }
            }
            if (isSample)
            {
                return new MatrixEdit.vmSampleMatrixEdit(matrix, Description, matrixBiomaterialTestsForChoose);
            }
            return new MatrixEdit.vmReagentMatrixEdit(matrix, Description, matrixBiomaterialTestsForChoose);
        }

        /// <summary>
        /// Добавляет матрицу "Матрица N" и её модель представления; возвращает её номер
        /// </summary>
        private int AddMatrix(System.Collections.ObjectModel.ObservableCollection<ResultInterpretationMatrixDescription> matrices, System.Collections.IList matrixEdits, bool isSample)
        {
            ResultInterpretationMatrixDescription matrix = new ResultInterpretationMatrixDescription() { Name = String.Format("Матрица {0}", matrices.Count + 1) };
            matrices.Add(matrix);
            return matrixEdits.Add(CreateMatrixEdit(matrix, isSample));
        }

        /// <summary>
        /// Удаляет матрицу после подтверждения
        /// </summary>
        private void DeleteMatrix(MatrixEdit.vmReagentMatrixEdit matrixEdit, System.Collections.ObjectModel.ObservableCollection<ResultInterpretationMatrixDescription> matrices, System.Collections.IList matrixEdits)
        {
            if (ControlLibrary.Popups.MessageBox.MessageDialog.AskQuestion(String.Format("Удалить матрицу \"{0}\"?", matrixEdit.DisplayName), "Удаление матрицы"))
            {
                matrices.Remove(matrixEdit.Matrix);
                matrixEdits.Remove(matrixEdit);
            }
        }

        #endregion
    }
}
