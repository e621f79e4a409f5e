/*
 * View model for one clause column of a result-interpretation matrix. It wraps a column
 * description and exposes the column's display name, an enum flag and two threshold editors. The
 * constructor builds positive and negative threshold view models from the description and
 * subscribes to their change events. When either editor reports an IsUse change, its
 * ThreasholdValueDescription is written back into the column description, which is the state both
 * sides read. Name is recomputed from the column's matrix source on every read.
 */
namespace MethodicConstructor.ViewModel.MatrixEdit
{    
    public class vmMatrixClauseColumn : vmMatrixColumn
    {
        #region Fields
        MethodicDescriptionLib.ResultInterpretationMatrixClauseColumnDescription columnDescription;
        vmThreasholdValue positiveThreasholdValue;
        vmThreasholdValue negativeThreasholdValue;
        MethodicDescriptionLib.MethodicDescription methodic;

        /// <summary>
        /// Taken once per instance from ThreasholdSourceType.SourceTypes and exposed unchanged
        /// through SourceTypes.
        /// </summary>
        System.Array sourceTypes = DataAccess.Enums.ThreasholdSourceType.SourceTypes;
        #endregion Fields

        public vmMatrixClauseColumn(MethodicDescriptionLib.MethodicDescription methodic, MethodicDescriptionLib.ResultInterpretationMatrixClauseColumnDescription columnDescription)
        {
            this.methodic = methodic;
            this.columnDescription = columnDescription;

            // With a null description, both threshold editors stay null, so
            // PositiveThreasholdValue and NegativeThreasholdValue return null and no handlers are
            // attached.
            if (this.columnDescription != null)
            {
                // positive thr
                positiveThreasholdValue = new vmThreasholdValue(methodic, this.columnDescription.PositiveThreasholdValue);
                positiveThreasholdValue.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(positiveThreasholdValue_PropertyChanged);
                // negative thr
                negativeThreasholdValue = new vmThreasholdValue(methodic, this.columnDescription.NegativeThreasholdValue);
                negativeThreasholdValue.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(negativeThreasholdValue_PropertyChanged);
            }
        }        

        /// <summary>
        /// Only an IsUse change writes back. The description's negative threshold is replaced by
        /// whatever ThreasholdValueDescription the editor holds at that moment, and other property
        /// changes are ignored here.
        /// </summary>
        void negativeThreasholdValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsUse":
                    this.columnDescription.NegativeThreasholdValue = negativeThreasholdValue.ThreasholdValueDescription;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Same write-back as the negative handler, applied to the positive threshold.
        /// </summary>
        void positiveThreasholdValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsUse":
                    this.columnDescription.PositiveThreasholdValue = positiveThreasholdValue.ThreasholdValueDescription;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// The flags and designation come from the first non-null of DeviceValue,
        /// ResultFunctionParameter and Test on the matrix source. A Test source counts as neither
        /// per-channel nor per-point. For example, a device value with designation Ct,
        /// IsForEachChannel true and IsForEachPoint false yields "Ct по " followed by ChannelName.
        /// </summary>
        public override string Name
        {
            get
            {
                bool isForEachChannel = false;                
                bool isForEachPoint = false;
                string designation = "";                

                if (this.ColumnDescription != null && this.ColumnDescription.MatrixSource != null)
                {
                    if (this.ColumnDescription.MatrixSource.DeviceValue != null)
                    {
                        //функция компонента
                        isForEachChannel = this.ColumnDescription.MatrixSource.DeviceValue.IsForEachChannel;
                        isForEachPoint = this.ColumnDescription.MatrixSource.DeviceValue.IsForEachPoint;
                        designation = this.ColumnDescription.MatrixSource.DeviceValue.Designation;
                    }
                    else if (this.ColumnDescription.MatrixSource.ResultFunctionParameter != null)
                    {
                        //результат расчёта
                        isForEachChannel = this.ColumnDescription.MatrixSource.ResultFunctionParameter.IsForEachChannel;
                        isForEachPoint = this.ColumnDescription.MatrixSource.ResultFunctionParameter.IsForEachPoint;
                        designation = this.ColumnDescription.MatrixSource.ResultFunctionParameter.Designation;
                    }
                    else if (this.ColumnDescription.MatrixSource.Test != null)
                    {
                        //постоянный источник
                        isForEachChannel = false;
                        isForEachPoint = false;
                        designation = this.ColumnDescription.MatrixSource.Test.Designation;
                    }
                }

                // There are four cases from the two flags: channel and point, channel only, point
                // only, and neither. Both per-point cases need a ReactionMix; without one, control
                // falls through to the empty string at the end.
                if (isForEachChannel)
                {
                    if (isForEachPoint)
                    {
                        if (this.ColumnDescription.ReactionMix != null)
                        {
                            return string.Format("{0} для {1} по {2}", designation, this.ColumnDescription.ReactionMix.Name1, this.ColumnDescription.Channel.Name);
                        }                        
                    }
                    else
                    {
                        return string.Format("{0} по {1}", designation, this.ColumnDescription.ChannelName);
                    }                    
                }                
                else
                {
                    if (isForEachPoint)
                    {
                        if (this.ColumnDescription.ReactionMix != null)
                        {
                            return string.Format("{0} для {1}", designation, this.ColumnDescription.ReactionMix.Name1);
                        }                        
                    }
                    else
                    {
                        // With no matrix source, or none of the three source kinds set,
                        // designation is still "" and that is returned.
                        return designation;
                    }                    
                }

                // Reached only when a per-point case has no ReactionMix.
                return "";
            }
        }
        /// <summary>
        /// True only for a Test source whose TestType is Enum. Device values and result parameters
        /// always give false, as does a missing description or source.
        /// </summary>
        public bool IsEnum
        {
            get
            {
                return this.ColumnDescription != null
                    && this.ColumnDescription.MatrixSource != null
                    && this.ColumnDescription.MatrixSource.Test != null
                    && this.ColumnDescription.MatrixSource.Test.TestType == DeviceDriverLib.E_ValueType.Enum;
            }
        }

        #region Properties

        public MethodicDescriptionLib.ResultInterpretationMatrixClauseColumnDescription ColumnDescription
        {
            get
            {
                return columnDescription;
            }
        }
        public vmThreasholdValue PositiveThreasholdValue
        {
            get
            {
                return positiveThreasholdValue;
            }
        }
        public vmThreasholdValue NegativeThreasholdValue
        {
            get
            {
                return negativeThreasholdValue;
            }
        }
        public System.Array SourceTypes
        {
            get
            {
                return sourceTypes;
            }
        }
        #endregion Properties
    }
}
