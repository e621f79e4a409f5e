/*
 * Generates the VB.NET source of a filter function for one device model and writes it as two files
 * into a folder. FilterFunction.vb holds the ChannelData, PointData and ParametersData classes
 * built from the model's channels, measured values and user parameters, plus a CheckValue stub for
 * hand-written code. FilterFunction.generated.vb holds the interface implementation, which copies
 * PointContext data into those classes, calls the stub and copies its result back. GenerateCode
 * builds both texts in StringBuilders first and only then writes them, the plain file before the
 * generated one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DeviceDriverLib;
using System.IO;

namespace MethodicConstructor.CodeGeneration
{
    //Класс, отвечающий за генерацию кода фукнции фильтрации для заданной модели устройства
    public class FilterFunctionCodeGenerator
    {
        //Генерация тела файла с функцией фильтрации
        protected static void GenerateFilterFunctionFile(StringBuilder filterFunctionVbB, DeviceModel deviceModel, Dictionary<string, string> parametersDict)
        {
            // Header of the user-editable file, with the model name quoted inside a VB comment
            // line; the hand-written CheckValue is placed further down in this same file.
            filterFunctionVbB.AppendLine(String.Format("'This file was generated automatically for device model \"{0}\"", deviceModel.Name));
            filterFunctionVbB.AppendLine("'!!! YOU CAN MAKE ANY CHANGES IN FilterValues function body !!!");
            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("Imports CalculationLib.FilterFunctions");
            filterFunctionVbB.AppendLine();
            // Both generated files declare Partial Public Class FilterFunction, so VB merges them
            // into one class; the user's CheckValue and the interface CheckValue therefore sit
            // side by side as overloads.
            filterFunctionVbB.AppendLine("Partial Public Class FilterFunction");
            filterFunctionVbB.AppendLine("    Implements IFilterFunction");
            filterFunctionVbB.AppendLine();

            //Класс, представляющий данные одного канала
            filterFunctionVbB.AppendLine("    Public Class ChannelData");

            // IsFiltered is always the first member of ChannelData, and the generated file later
            // copies it into ChannelContext.IsError; the arguments are indent, member name,
            // comment text and VB type.
            filterFunctionVbB.AppendLine(CodeGenerationUtils.MakeDimString("        ", "IsFiltered", "Filter flag", "Boolean"));
            filterFunctionVbB.AppendLine();

            // The member list of ChannelData follows MeasuredValuesForPoint in order;
            // GeneratePointDataAssignment and the output loop of the generated file walk the same
            // list, so the member names they emit match these.
            foreach (DeviceMeasuredValueDescription measuredValueDescription in deviceModel.MeasuredValuesForPoint)
            {
                Prop prop = new Prop(measuredValueDescription);
                filterFunctionVbB.AppendLine(CodeGenerationUtils.MakeDimString("        ", prop.PropComment, prop)); //Объявление свойств класса
            }
            filterFunctionVbB.AppendLine("    End Class");
            filterFunctionVbB.AppendLine();

            //Класс, объединяющий все измеренные значения точки (по всем каналам)
            filterFunctionVbB.AppendLine("    Public Class PointData");
            foreach (DeviceChannel deviceChannel in deviceModel.Channels)
            {
                // Each channel becomes a ChannelData member named by its Designation, while its
                // Name only goes into the comment; Designation must therefore be usable as a VB
                // identifier.
                filterFunctionVbB.AppendLine(CodeGenerationUtils.MakeDimString("        ", deviceChannel.Designation, String.Format("Results for channel \"{0}\"", deviceChannel.Name), "ChannelData"));
            }
            filterFunctionVbB.AppendLine("    End Class");
            filterFunctionVbB.AppendLine();

            //Класс, объединяющий все параметры, указанные в ини-файле (пользователем)
            filterFunctionVbB.AppendLine("    Public Class ParametersData");
            foreach (KeyValuePair<string, string> parameter in parametersDict)
            {
                // The dictionary key becomes a Double member name and the value is used only as
                // comment text; a null parametersDict throws here and ends up in the outer catch
                // of GenerateCode, with no file written.
                filterFunctionVbB.AppendLine(CodeGenerationUtils.MakeDimString("        ", parameter.Key, parameter.Value, "Double"));
            }
            filterFunctionVbB.AppendLine("    End Class");
            filterFunctionVbB.AppendLine();

            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("    'WRITE YOUR CODE IN THIS FUNCTION");
            // The stub's result decides the output: filteredPointResults starts with every channel
            // member Nothing, so a channel the user code does not fill is dropped from the
            // returned context, and returning Nothing yields an empty context.
            filterFunctionVbB.AppendLine("    Public Function CheckValue(ByVal srcPointResults As PointData, ByVal processedPointResults As PointData, ByVal parameters As ParametersData) As PointData");
            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("        Dim filteredPointResults As PointData = New PointData");
            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("        'WRITE YOUR CODE HERE");
            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("        Return filteredPointResults");
            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("    End Function");
            filterFunctionVbB.AppendLine("End Class");
        }

        //Генерация кода присваивания значений для функции фильтрации
        protected static void GeneratePointDataAssignment(StringBuilder sb, string prefix, string dstVarName, string srcVarName, DeviceModel deviceModel)
        {
            // Emits one guarded block per channel; for example a channel with Name "Ch A" and
            // Designation "ChA" gives If srcPointContext.Channels.ContainsKey("Ch A") Then, then
            // srcPointData.ChA = New ChannelData, so channels missing from the context stay
            // Nothing in PointData.
            foreach (DeviceChannel deviceChannel in deviceModel.Channels)
            {
                sb.AppendLine(String.Format("{0}If {1}.Channels.ContainsKey(\"{2}\") Then", prefix, srcVarName, deviceChannel.Name));
                sb.AppendLine(String.Format("{0}    {1}.{2} = New ChannelData", prefix, dstVarName, deviceChannel.Designation));
                sb.AppendLine();
                foreach (DeviceMeasuredValueDescription measuredValueDescription in deviceModel.MeasuredValuesForPoint)
                {
                    // The extra four spaces indent the assignments inside the If block; the source
                    // expression reads the channel's Values collection by channel Name, the target
                    // member by Designation.
                    CodeGenerationUtils.GeneratePropAssignment(sb, String.Format("    {0}", prefix), String.Format("{0}.{1}", dstVarName, deviceChannel.Designation), String.Format("{0}.Channels(\"{1}\").Values", srcVarName, deviceChannel.Name), new Prop(measuredValueDescription));
                    sb.AppendLine();
                }
                sb.AppendLine(String.Format("{0}End If", prefix));
                sb.AppendLine();
            }
        }

        //Генерация файла с служебным кодом, определяющим интерфейс с функцией фильтрации
        protected static void GenerateFilterFunctionGeneratedFile(StringBuilder filterFunctionGeneratedVbB, DeviceModel deviceModel, Dictionary<string, string> parametersDict)
        {
            // Header of the file that is regenerated on every run, unlike the stub file whose body
            // the user is told to edit.
            filterFunctionGeneratedVbB.AppendLine(String.Format("'This file was generated automatically for device model \"{0}\"", deviceModel.Name));
            filterFunctionGeneratedVbB.AppendLine("'!!! DON'T MAKE ANY CHANGES HERE !!!");
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("Imports CalculationLib");
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("Partial Public Class FilterFunction");
            // With Imports CalculationLib this qualified name refers to the same interface that
            // the other file reaches through Imports CalculationLib.FilterFunctions.
            filterFunctionGeneratedVbB.AppendLine("    Implements FilterFunctions.IFilterFunction");
            filterFunctionGeneratedVbB.AppendLine();

            // This overload takes PointContext and a Dictionary(Of String, Double), which is what
            // tells it apart from the user's CheckValue taking PointData and ParametersData.
            filterFunctionGeneratedVbB.AppendLine("    Public Function CheckValue(ByVal srcPointContext As PointContext, ByVal processedPointContext As PointContext, parameterValues As Dictionary(Of String, Double)) As PointContext Implements FilterFunctions.IFilterFunction.CheckValue");
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("        Dim srcPointData As PointData = New PointData");
            filterFunctionGeneratedVbB.AppendLine("        Dim processedPointData As PointData = New PointData");
            filterFunctionGeneratedVbB.AppendLine("        Dim parameters As ParametersData = New ParametersData");
            filterFunctionGeneratedVbB.AppendLine("        Dim filteredPointContext As PointContext = New PointContext");
            filterFunctionGeneratedVbB.AppendLine();
            // The source and processed contexts are converted with the same channel and value
            // loops, so both PointData objects have identical shape.
            GeneratePointDataAssignment(filterFunctionGeneratedVbB, "        ", "srcPointData", "srcPointContext", deviceModel);
            GeneratePointDataAssignment(filterFunctionGeneratedVbB, "        ", "processedPointData", "processedPointContext", deviceModel);
            filterFunctionGeneratedVbB.AppendLine();
            foreach (KeyValuePair<string, string> parameter in parametersDict)
            {
                // A parameter is copied only when the caller supplied it; otherwise its Double
                // member keeps the default 0.
                filterFunctionGeneratedVbB.AppendLine(String.Format("        If (parameterValues.ContainsKey(\"{0}\")) Then", parameter.Key));
                filterFunctionGeneratedVbB.AppendLine(String.Format("            parameters.{0} = parameterValues(\"{1}\")", parameter.Key, parameter.Key));
                filterFunctionGeneratedVbB.AppendLine("        End If");
                filterFunctionGeneratedVbB.AppendLine();
            }
            filterFunctionGeneratedVbB.AppendLine();
            
            // Because the arguments are PointData and ParametersData, VB overload resolution picks
            // the user's CheckValue here, not this interface method.
            filterFunctionGeneratedVbB.AppendLine("        Dim filteredPointData As PointData = CheckValue(srcPointData, processedPointData, parameters)");
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("        If Not (filteredPointData Is Nothing) Then"); //Если результаты фильтрации ненулевые
            filterFunctionGeneratedVbB.AppendLine();
            foreach (DeviceChannel deviceChannel in deviceModel.Channels)
            {
                // Channels the user left as Nothing are skipped, so they do not appear in the
                // returned context at all.
                filterFunctionGeneratedVbB.AppendLine(String.Format("            If Not(filteredPointData.{0} Is Nothing) Then", deviceChannel.Designation));
                filterFunctionGeneratedVbB.AppendLine("                Dim channelContext As ChannelContext = New ChannelContext");
                filterFunctionGeneratedVbB.AppendLine();
                // The channel context is added under the channel Name before its fields are set;
                // the value lines below reach it again through filteredPointContext.Channels by
                // that Name.
                filterFunctionGeneratedVbB.AppendLine(String.Format("                filteredPointContext.Channels.Add(\"{0}\", channelContext)", deviceChannel.Name));
                filterFunctionGeneratedVbB.AppendLine();
                filterFunctionGeneratedVbB.AppendLine(String.Format("                channelContext.IsError = filteredPointData.{0}.IsFiltered", deviceChannel.Designation));
                filterFunctionGeneratedVbB.AppendLine();

                foreach (DeviceMeasuredValueDescription measuredValueDescription in deviceModel.MeasuredValuesForPoint)
                {
                    // Only values with BaseDimension and Normal type are added without a check;
                    // every other kind is wrapped in an Is Nothing test, so an empty value of
                    // those kinds is left out of Values.
                    if (measuredValueDescription.ValueDimension == E_ValueDimension.BaseDimension && measuredValueDescription.ValueType == E_ValueType.Normal)
                    {
                        filterFunctionGeneratedVbB.AppendLine(String.Format("                filteredPointContext.Channels(\"{0}\").Values.Add(\"{1}\", filteredPointData.{2}.{3})", deviceChannel.Name, measuredValueDescription.Designation, deviceChannel.Designation, measuredValueDescription.Designation));
                    }
                    else
                    {
                        filterFunctionGeneratedVbB.AppendLine(String.Format("                If Not(filteredPointData.{0}.{1} Is Nothing) Then", deviceChannel.Designation, measuredValueDescription.Designation));
                        filterFunctionGeneratedVbB.AppendLine();
                        filterFunctionGeneratedVbB.AppendLine(String.Format("                    filteredPointContext.Channels(\"{0}\").Values.Add(\"{1}\", filteredPointData.{2}.{3})", deviceChannel.Name, measuredValueDescription.Designation, deviceChannel.Designation, measuredValueDescription.Designation));
                        filterFunctionGeneratedVbB.AppendLine();
                        filterFunctionGeneratedVbB.AppendLine("                End If");
                    }
                    filterFunctionGeneratedVbB.AppendLine();
                }

                filterFunctionGeneratedVbB.AppendLine("            End If");
                filterFunctionGeneratedVbB.AppendLine();
            }
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("        End If"); //Конец If Not(filteredPointData Is Nothing) Then
            filterFunctionGeneratedVbB.AppendLine();
            // Returned on every path, even when the user's function gave Nothing, in which case it
            // holds no channels.
            filterFunctionGeneratedVbB.AppendLine("        Return filteredPointContext");
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("    End Function");
            filterFunctionGeneratedVbB.AppendLine("End Class");
        }

        //Основная функция генерации кода
        public static string GenerateCode(DeviceModel deviceModel, Dictionary<string, string> parametersDict, string folderName)
        {
            // Only deviceModel and folderName are checked here; parametersDict is not, and a null
            // one fails later inside the try.
            if ((deviceModel == null) || (folderName == null))
            {
                throw new SystemException("Parameter deviceModel and folderName can't be null.");
            }

            try
            {
                // One stream variable serves both write blocks in turn; each block's finally
                // closes it before the next block reassigns it.
                FileStream filterFunctionFileStream = null;
                StringBuilder filterFunctionVbB = new StringBuilder();
                StringBuilder filterFunctionGeneratedVbB = new StringBuilder();

                // Both texts are built completely before any file is opened, so an error during
                // generation leaves the folder untouched.
                GenerateFilterFunctionFile(filterFunctionVbB, deviceModel, parametersDict);
                GenerateFilterFunctionGeneratedFile(filterFunctionGeneratedVbB, deviceModel, parametersDict);

                try
                {
                    // The path is built with a backslash separator, so folderName "out" gives
                    // out\FilterFunction.vb.
                    string path = String.Format("{0}\\FilterFunction.vb", folderName);
                    // FileMode.Truncate fails on a missing file, hence the existence check that
                    // picks Create for a new file; an existing file is emptied and rewritten in
                    // full.
                    if (File.Exists(path))
                    {
                        filterFunctionFileStream = new FileStream(path, FileMode.Truncate);
                    }
                    else
                    {
                        filterFunctionFileStream = new FileStream(path, FileMode.Create);
                    }

                    // Disposing the writer also disposes the underlying stream.
                    using (StreamWriter streamWriter = new StreamWriter(filterFunctionFileStream, System.Text.Encoding.UTF8))
                    {
                        streamWriter.Write(filterFunctionVbB.ToString());
                    }
                }
                catch (Exception e)
                {
                    // A write error is wrapped in CommonLib.UnknownException and the method
                    // returns null, so the second file is not written when the first one fails.
                    new CommonLib.UnknownException(e);
                    return null;
                }
                finally
                {
                    // Closing again is harmless after the writer has disposed the stream, and it
                    // covers the case where opening succeeded but the writer was never created.
                    if (filterFunctionFileStream != null)
                    {
                        filterFunctionFileStream.Close();
                    }
                }

                try
                {
                    // Same open, truncate-or-create and write sequence as above, for the file
                    // holding the interface code.
                    string path = String.Format("{0}\\FilterFunction.generated.vb", folderName);
                    if (File.Exists(path))
                    {
                        filterFunctionFileStream = new FileStream(path, FileMode.Truncate);
                    }
                    else
                    {
                        filterFunctionFileStream = new FileStream(path, FileMode.Create);
                    }

                    using (StreamWriter streamWriter = new StreamWriter(filterFunctionFileStream, System.Text.Encoding.UTF8))
                    {
                        streamWriter.Write(filterFunctionGeneratedVbB.ToString());
                    }
                }
                catch (Exception e)
                {
                    new CommonLib.UnknownException(e);
                    return null;
                }
                finally
                {
                    if (filterFunctionFileStream != null)
                    {
                        filterFunctionFileStream.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Reached by errors from the two generation calls, such as a null parametersDict,
                // and by anything thrown outside the inner catches; execution then falls through
                // to the final return.
                new CommonLib.UnknownException(e);
            }
            // Every path that returns, whether successful or failed, gives null; only the argument
            // check at the top ends by throwing.
            return null;
        }
    }
}
