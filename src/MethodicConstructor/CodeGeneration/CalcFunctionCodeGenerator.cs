/*
 * Turns a methodic description and a biomaterial list into Visual Basic source for a partial
 * Calculator class, and writes that source as up to three files in a given folder.
 * GetGenerationContextFromMethodic first gathers everything into a
 * CalcFunctionCodeGenerationContext, where a null list means that data shape is absent and each
 * emitter skips it. GenerateCalculatorClassesFile then emits the nested data classes and returns,
 * through its out parameter, the ExecuteCalculate parameter list that GenerateCalculatorFile
 * writes into the editable stub. GenerateCalculatorGeneratedFile emits Calculate, which copies a
 * CalculationContext into those classes, calls ExecuteCalculate and copies the returned
 * EndResultsData into a ResultContext. GenerateCode runs these steps in that order and writes the
 * files only afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MethodicDescriptionLib;
using DataAccess.Entities;
using System.IO;
using DeviceDriverLib;

namespace MethodicConstructor.CodeGeneration
{
	/// <summary>
	/// Every member is static and the class keeps no fields, so the methods pass data to one
	/// another only through the context object, the StringBuilders they append to and the out
	/// parameter of GenerateCalculatorClassesFile.
	/// </summary>
	public class CalcFunctionCodeGenerator
	{
		#region Context

		/// <summary>
		/// Builds the shared context in one pass over the methodic, and the order of its sections
		/// matters. Later sections test lists filled by earlier ones: RunResultsData depends on
		/// RunData and MeasureData, the additional-result wrappers depend on lists filled in the
		/// routing loop, and the final wrappers land in EndResultData and EndResultsData. Any list
		/// that stays null makes the emitters leave out the matching generated class, member or
		/// copy code.
		/// </summary>
		protected static CalcFunctionCodeGenerationContext GetGenerationContextFromMethodic(MethodicDescription methodic,
			System.Collections.ObjectModel.ObservableCollection<Biomaterial> biomaterials) {

			CalcFunctionCodeGenerationContext res = new CalcFunctionCodeGenerationContext();

			// The biomaterials enum is created even when the collection is empty, because
			// GenerateCalculatorClassesFile emits it without a null check and
			// GenerateRunResultsAssignment walks its values to build the biomaterial If chain.
			res.Biomaterials = new EnumDescr();
			res.Biomaterials.EnumValues = new List<EnumValue>();
			res.Biomaterials.EnumName = "E_Biomaterials";
			foreach (Biomaterial b in biomaterials)
			{
				// Each biomaterial adds one enum value built from its Designation and Name1, in
				// collection order, which is also the order of the generated If/Else If tests on a
				// sample's biomaterial.
				res.Biomaterials.EnumValues.Add(new EnumValue(b.Designation, b.Name1));
			}

			// SerieData stays null when there are no configurable parameters. In that case no
			// SerieData class is emitted and both parameter lists leave out the serie argument,
			// because both builders test the same condition.
			if (methodic.ConfigurableParameters.Count > 0)
			{
				res.SerieData = new List<Prop>();
				foreach (ConfigurableParameterDescription p in methodic.ConfigurableParameters)
				{
					res.SerieData.Add(new Prop(p));
				}
			}

			// Point data needs both conditions: the device must report values per point and the
			// methodic must have at least one reaction mix. If either is missing, ChannelData,
			// PointData, MeasureData and the reagent lists all stay null, so reagents are ignored
			// even when the methodic defines them.
			if (methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint.Count > 0&&
				methodic.ReactionMixes.Count>0)
			{
				res.ChannelData = new List<Prop>();
				res.PointData = new List<ChannelProp>();
				res.MeasureData = new List<Prop>();

				// Each value the device measures per point becomes one member of the generated
				// ChannelData class. A ChannelData instance holds the readings of one channel at
				// one point.
				foreach (DeviceMeasuredValueDescription dev in (methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint))
				{
					res.ChannelData.Add(new Prop(dev));
				}

				// allChannels is keyed by the mix channel name. A channel shared by several mixes
				// therefore adds only one PointData member, which makes PointData the union of
				// channels over all mixes.
				Dictionary<string,ChannelDescription> allChannels=new Dictionary<string,ChannelDescription>();
				Dictionary<string,DeviceChannel> deviceChannels=new Dictionary<string,DeviceChannel>();
				DeviceChannel deviceChannel;
				foreach (ReactionMixDescription mix in methodic.ReactionMixes)
				{
					// Each mix becomes a MeasureData member of type PointData named by the mix
					// designation. A MeasureData instance thus holds one PointData per mix, and
					// GenerateMeasureDataAssignment fills it mix by mix.
					res.MeasureData.Add(new Prop(mix.Designation,"PointData",mix.Name1));

					foreach (ChannelDescription ch in mix.Channels)
					{
						// A channel the device cannot resolve by designation is skipped and is not
						// recorded in allChannels, so a later mix naming the same channel repeats
						// the lookup and gets the same null result.
						if (!allChannels.ContainsKey(ch.Name))
						{
							deviceChannel = methodic.MethodicCmptGroup.DeviceInfo.GetChannelByDesignation(ch.Name);
							if (deviceChannel != null)
							{
								// The generated PointData member is typed ChannelData. The mix
								// channel's name goes in as the ChannelName that the generated
								// copy code later uses as its dictionary key.
								res.PointData.Add(new ChannelProp(deviceChannel.Designation,"ChannelData",ch.Name,ch.Name));
								allChannels.Add(ch.Name, ch);
								// Dictionary.Add throws if two different mix channel names resolve
								// to device channels with the same Name. Such an exception reaches
								// GenerateCode's outer catch, and no file is written.
								deviceChannels.Add(deviceChannel.Name, deviceChannel);
							}
						}
					}
				}

				// The reagent lists are built only inside the point-data branch. ReagentsData
				// members are typed MeasureData() arrays, one element per measured repeat, and
				// ReagentsEndResultsData members are typed EndResultData() arrays for the
				// per-repeat end results.
				if (methodic.Reagents.Count > 0)
				{
					res.ReagentsData = new List<Prop>();
					res.ReagentsEndResultsData = new List<Prop>();
					foreach (ReagentDescription r in methodic.Reagents)
					{
						res.ReagentsData.Add(new Prop(r.Designation, "MeasureData()", r.Name1));
						res.ReagentsEndResultsData.Add(new Prop(r.Designation, "EndResultData()", r.Name1));

						// A calibrator is also recorded as an old calibrator only when the
						// methodic allows reuse of calibration. The list is created lazily, so
						// without reuse or without calibrators OldCalibratorsData stays null and
						// neither the class nor the copy code for old calibrator values is
						// emitted.
						if (methodic.IsAllowReuseCalibration && r.Type==E_ReagentType.Calibrator)
						{
							if (res.OldCalibratorsData == null)
							{
								res.OldCalibratorsData = new List<Prop>();
							}
							res.OldCalibratorsData.Add(new Prop(r.Designation, "MeasureData()", r.Name1));
						}
					}
				}
			}

			if (methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForRun.Count > 0)
			{
				// Both lists are created whenever the device measures run values.
				// RunDataForChannel can therefore be an empty, non-null list, and an empty
				// RunDataForChannel class is emitted for it.
				res.RunData = new List<Prop>();
				res.RunDataForChannel = new List<Prop>();

				foreach (DeviceMeasuredValueDescription dev in (methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForRun))
				{
					// The per-channel run values share one RunData property per configured channel,
					// typed RunDataForChannel, added with the first of them. Each value is described
					// once in RunDataForChannel.
					if (dev.IsForEachChannel)
					{
						res.RunDataForChannel.Add(new Prop(dev));
						// Worked case: per-run values A and B flagged per channel, plain value T,
						// and channel settings ch1 and ch2. RunDataForChannel becomes [A, B], and
						// RunData becomes [ch1, ch2, T] when A comes first, because the channel
						// members are added together when the first per-channel value is seen.
						if (res.RunDataForChannel.Count == 1)
						{
							foreach (ChannelSettingsDescription ch in methodic.ChannelsSettings)
							{
								res.RunData.Add(new Prop(ch.ChannelName, "RunDataForChannel",
									String.Format("Value, measured by device for run for channel \"{0}\"", ch.ChannelName)));
							}
						}
					}
					else
					{
						res.RunData.Add(new Prop(dev));
					}
				}
			}

			// The run result containers exist as soon as there is either run data or point data.
			// Their member types decide the shape of the generated copy code: types ending in "()"
			// are arrays, and GenerateRunResultsAssignment leaves those without New.
			if (res.RunData != null || res.MeasureData != null)
			{
				res.RunResultsData = new List<Prop>();
				res.EndResultsData = new List<Prop>();

				// Samples always comes first and is typed as an array of SampleMeasureData, so
				// each measured sample gets one element. The later members are added only for the
				// lists that exist, in the order Reagents, OldCalibratorResults, RunValues.
				res.RunResultsData.Add(new Prop("Samples", "SampleMeasureData()", "Samples results"));
				res.EndResultsData.Add(new Prop("Samples", "EndResultData()", "Samples end results"));
				if (res.ReagentsData != null)
				{
					res.RunResultsData.Add(new Prop("Reagents", "ReagentsData", "Reagents results"));
				}
				if (res.OldCalibratorsData != null)
				{
					res.RunResultsData.Add(new Prop("OldCalibratorResults", "OldCalibratorsData", "Results of previous calibrators"));
				}
				if (res.ReagentsEndResultsData != null)
				{
					res.EndResultsData.Add(new Prop("Reagents", "ReagentsEndResultsData", "Reagents end results"));
				}
				if (res.RunData != null)
				{
					res.RunResultsData.Add(new Prop("RunValues", "RunData", "Values measured for whole run"));
				}
			}
			
			// Each calculated test becomes one EndResultData member.
			// GenerateCalculatorGeneratedFile later walks this list once for every reagent repeat
			// and once for every sample.
			if (methodic.ResultCalculationFunction != null && methodic.ResultCalculationFunction.CalculatedTests.Count > 0)
			{
				res.EndResultData = new List<Prop>();

				Prop prop;
				foreach (TestDescription t in methodic.ResultCalculationFunction.CalculatedTests)
				{
					prop = new Prop(t);
					res.EndResultData.Add(prop);

					//enumerated test results
					if (t.TestType == E_ValueType.Enumerated)
					{
						if (res.EnumTestResultsData == null)
						{
							res.EnumTestResultsData = new List<Prop>();
						}
						if (res.TestAvailableValues == null)
						{
							res.TestAvailableValues = new Dictionary<string, EnumDescr>();
						}

						EnumDescr enumDescr = new EnumDescr();
						enumDescr.EnumName = String.Format("{0}AvailableValues", t.Designation);
						prop.PropType = String.Format("{0}TestResult", t.Designation);
						res.EnumTestResultsData.Add(new Prop(prop.PropType, enumDescr.EnumName, ""));

						enumDescr.EnumValues = new List<EnumValue>();
						foreach (EnumerableValueDescription tv in t.AvailableValues)
						{
							// The enum members take each available value's Designation, and Value1
							// becomes the trailing comment. GenerateEnumResultAssignment later
							// turns each member back into its name as a string.
							enumDescr.EnumValues.Add(new EnumValue() { ValName = tv.Designation, ValComment = tv.Value1 });
						}

						// TestAvailableValues is keyed by the member name used in the copy code's
						// ContainsKey lookups. Dictionary.Add throws when two enumerated tests
						// produce the same member name.
						res.TestAvailableValues.Add(prop.PropName, enumDescr);

					}
				}
			}
			
			// EndResultsData is created above only when RunData or MeasureData exist.
			if (res.EndResultsData == null)
			{
				res.EndResultsData = new List<Prop>();
			}
			// These three members are appended unconditionally, so EndResultsData is never empty
			// and the EndResultsData class is always emitted. The generated Calculate copies
			// RunStatus, RunComment1 and RunComment2 into every ResultContext.
			res.EndResultsData.Add(new Prop("RunStatus", "E_RunStatus", "Run stauts"));
			res.EndResultsData.Add(new Prop("RunComment1", "String", "Run comment in main language"));
			res.EndResultsData.Add(new Prop("RunComment2", "String", "Run comment in addditional language"));

			//Graphs
			if (methodic.Graphs.Count > 0)
			{
				// A single Graphs member of type GraphsData is added to the end results whenever
				// the methodic has graphs. GraphsData then gets one member per distinct graph
				// designation.
				res.EndResultsData.Add(new Prop("Graphs", "GraphsData", "Graphs data"));

				List<Prop> components;
				string type;
				type = "";
				foreach (GraphDescription g in methodic.Graphs)
				{
					if (res.Graphs == null)
					{
						res.Graphs = new Dictionary<string, List<Prop>>();
					}
					if (res.GraphData == null)
					{
						res.GraphData = new List<Prop>();
					}

					// Graph classes are keyed by "<Designation>Data", so for a graph designated
					// Calib the key is CalibData. A second graph with the same designation fails
					// the ContainsKey test and adds neither a class nor a GraphsData member, which
					// means the first such graph decides the components.
					string graphType=String.Format("{0}Data",g.Designation);
					if (!res.Graphs.ContainsKey(graphType))
					{
						res.GraphData.Add(new Prop(g.Designation, graphType, g.Name1));

						components = new List<Prop>();
						res.Graphs.Add(graphType, components);

						foreach (GraphComponentDescription gc in g.Components)
						{
							// Each component maps to one of four CalculationLib.GraphComponents
							// type names according to its component type, and becomes a member of
							// the graph's class named by its designation.
							switch (gc.Type)
							{
								case E_GraphComponentType.Point:
									type = "GraphPoint";
									break;
								case E_GraphComponentType.Line:
									type = "GraphLine";
									break;
								case E_GraphComponentType.Polyline:
									type = "GraphPolyline";
									break;
								case E_GraphComponentType.Points:
									type = "GraphPoints";
									break;
							}

							components.Add(new Prop(gc.Designation, type, gc.Name1));
						}
					}
				}
			}
			
			//Additional results
			if (methodic.ResultCalculationFunction != null && methodic.ResultCalculationFunction.CalculatedResults.Count > 0)
			{
				// Each additional result is routed into one of eight lists by three flags: per
				// sample or per run, per point (that is, per mix) or not, and per channel or not.
				// For example, IsForEachSample true, IsForEachPoint true and IsForEachChannel
				// false puts the result into SampleMixAdditionalResultData.
				foreach (ResultCalculationFunctionResultDescription r in methodic.ResultCalculationFunction.CalculatedResults)
				{
					if (r.IsForEachSample)
					{
						if (r.IsForEachPoint)
						{
							if (r.IsForEachChannel)
							{
								if (res.SampleChannelForMixAdditionalResultData == null)
								{
									res.SampleChannelForMixAdditionalResultData = new List<Prop>();
								}
								res.SampleChannelForMixAdditionalResultData.Add(new Prop(r));
							}
							else
							{
								if (res.SampleMixAdditionalResultData == null)
								{
									res.SampleMixAdditionalResultData = new List<Prop>();
								}
								res.SampleMixAdditionalResultData.Add(new Prop(r));
							}
						}
						else
						{
							if (r.IsForEachChannel)
							{
								if (res.SampleChannelAdditionalResultData == null)
								{
									res.SampleChannelAdditionalResultData = new List<Prop>();
								}
								res.SampleChannelAdditionalResultData.Add(new Prop(r));
							}
							else
							{
								if (res.SampleAdditionalResultData == null)
								{
									res.SampleAdditionalResultData = new List<Prop>();
								}
								res.SampleAdditionalResultData.Add(new Prop(r));
							}
						}
					}
					else
					{
						if (r.IsForEachPoint)
						{
							if (r.IsForEachChannel)
							{
								if (res.ChannelForMixAdditionalResultData == null)
								{
									res.ChannelForMixAdditionalResultData = new List<Prop>();
								}
								res.ChannelForMixAdditionalResultData.Add(new Prop(r));
							}
							else
							{
								if (res.MixAdditionalResultData == null)
								{
									res.MixAdditionalResultData = new List<Prop>();
								}
								res.MixAdditionalResultData.Add(new Prop(r));
							}
						}
						else
						{
							if (r.IsForEachChannel)
							{
								if (res.ChannelAdditionalResultData == null)
								{
									res.ChannelAdditionalResultData = new List<Prop>();
								}
								res.ChannelAdditionalResultData.Add(new Prop(r));
							}
							else
							{
								if (res.RunAdditionalResultData == null)
								{
									res.RunAdditionalResultData = new List<Prop>();
								}
								res.RunAdditionalResultData.Add(new Prop(r));
							}
						}
					}
				}

				// The wrapping runs from the innermost level outwards. Channel-for-mix lists
				// become a Channels member of the mix list, mix lists a Mixes member of the sample
				// or run list, and channel lists a Channels member. Worked case: only a sample
				// channel-for-mix result creates SampleMixAdditionalResultData with Channels, then
				// SampleAdditionalResultData with Mixes, then EndResultData gets
				// AdditionalResults. Reordering these blocks would drop the outer levels.
				if (res.SampleChannelForMixAdditionalResultData != null)
				{
					if (res.SampleMixAdditionalResultData == null)
					{
						res.SampleMixAdditionalResultData = new List<Prop>();
					}
					if (res.SampleChannelsForMixAdditionalResultData == null)
					{
						res.SampleChannelsForMixAdditionalResultData = new List<ChannelProp>();
					}

					// The Channels member is typed as a holder class with one ChannelProp per
					// configured channel, each typed SampleChannelForMixAdditionalResultData.
					// Every channel setting therefore gets a full set of channel-for-mix results
					// inside each mix.
					res.SampleMixAdditionalResultData.Add(new Prop("Channels", "SampleChannelsForMixAdditionalResultData", "Additional results for channels for mixes"));
					foreach (ChannelSettingsDescription ch in methodic.ChannelsSettings)
					{
						res.SampleChannelsForMixAdditionalResultData.Add(new ChannelProp(ch.ChannelName, "SampleChannelForMixAdditionalResultData",
							String.Format("Additional results for channel {0}", ch.ChannelName), ch.ChannelName));
					}
				}

				// This branch also fires for a mix list that was created only to carry Channels.
				// The Mixes holder gets one member per reaction mix, typed
				// SampleMixAdditionalResultData and named by the mix designation.
				if (res.SampleMixAdditionalResultData != null)
				{
					if (res.SampleAdditionalResultData == null)
					{
						res.SampleAdditionalResultData = new List<Prop>();
					}
					if (res.SampleMixesAdditionalResultData == null)
					{
						res.SampleMixesAdditionalResultData = new List<Prop>();
					}

					res.SampleAdditionalResultData.Add(new Prop("Mixes", "SampleMixesAdditionalResultData", "Additional results for mixes"));
					foreach (ReactionMixDescription rm in methodic.ReactionMixes)
					{
						res.SampleMixesAdditionalResultData.Add(new Prop(rm.Designation, "SampleMixAdditionalResultData",
							String.Format("Additional results for mix {0}", rm.Designation)));
					}
				}

				// Sample-level channel results are wrapped the same way, and the Channels member
				// joins any Mixes member already added to SampleAdditionalResultData.
				if (res.SampleChannelAdditionalResultData != null)
				{
					if (res.SampleAdditionalResultData == null)
					{
						res.SampleAdditionalResultData = new List<Prop>();
					}
					if (res.SampleChannelsAdditionalResultData == null)
					{
						res.SampleChannelsAdditionalResultData = new List<Prop>();
					}

					res.SampleAdditionalResultData.Add(new Prop("Channels", "SampleChannelsAdditionalResultData", "Additional results for channels"));
					foreach (ChannelSettingsDescription ch in methodic.ChannelsSettings)
					{
						res.SampleChannelsAdditionalResultData.Add(new ChannelProp(ch.ChannelName, "SampleChannelAdditionalResultData",
							String.Format("Additional results for channel {0}", ch.ChannelName), ch.ChannelName));
					}
				}

				// Per-sample additional results attach to EndResultData, the per-sample and
				// per-reagent result class, under the name AdditionalResults. The generated copy
				// code matches that exact name, so renaming it here would stop the copy.
				// EndResultData is created here if no calculated tests exist.
				if (res.SampleAdditionalResultData != null)
				{
					if (res.EndResultData == null)
					{
						res.EndResultData = new List<Prop>();
					}
					res.EndResultData.Add(new Prop("AdditionalResults", "SampleAdditionalResultData", "Additional results"));
				}
				// The run-level chain mirrors the sample chain but ends in
				// RunAdditionalResultData, which attaches to the whole-run EndResultsData instead
				// of the per-sample EndResultData.
				if (res.ChannelForMixAdditionalResultData != null)
				{
					if (res.MixAdditionalResultData == null)
					{
						res.MixAdditionalResultData = new List<Prop>();
					}
					if (res.ChannelsForMixAdditionalResultData == null)
					{
						res.ChannelsForMixAdditionalResultData = new List<ChannelProp>();
					}

					res.MixAdditionalResultData.Add(new Prop("Channels", "ChannelsForMixAdditionalResultData", "Additional results for channels for mixes"));
					
					foreach (ChannelSettingsDescription ch in methodic.ChannelsSettings)
					{
						res.ChannelsForMixAdditionalResultData.Add(new ChannelProp(ch.ChannelName, "ChannelForMixAdditionalResultData",
							String.Format("Additional results for channel {0}", ch.ChannelName), ch.ChannelName));
					}
				}
				if (res.MixAdditionalResultData != null)
				{
					if (res.RunAdditionalResultData == null)
					{
						res.RunAdditionalResultData = new List<Prop>();
					}
					if (res.MixesAdditionalResultData == null)
					{
						res.MixesAdditionalResultData = new List<Prop>();
					}

					res.RunAdditionalResultData.Add(new Prop("Mixes", "MixesAdditionalResultData", "Additional results for mixes"));
					foreach (ReactionMixDescription rm in methodic.ReactionMixes)
					{
						res.MixesAdditionalResultData.Add(new Prop(rm.Designation, "MixAdditionalResultData",
							String.Format("Additional results for mix {0}", rm.Designation)));
					}
				}
				if (res.ChannelAdditionalResultData != null)
				{
					if (res.RunAdditionalResultData == null)
					{
						res.RunAdditionalResultData = new List<Prop>();
					}
					if (res.ChannelsAdditionalResultData == null)
					{
						res.ChannelsAdditionalResultData = new List<ChannelProp>();
					}

					res.RunAdditionalResultData.Add(new Prop("Channels", "ChannelsAdditionalResultData", "Additional results for channels"));
					foreach (ChannelSettingsDescription ch in methodic.ChannelsSettings)
					{
						res.ChannelsAdditionalResultData.Add(new ChannelProp(ch.ChannelName, "ChannelAdditionalResultData",
							String.Format("Additional results for channel {0}", ch.ChannelName), ch.ChannelName));
					}
				}
				if (res.RunAdditionalResultData != null)
				{
					if (res.EndResultsData == null)
					{
						res.EndResultsData = new List<Prop>();
					}

					res.EndResultsData.Add(new Prop("AdditionalResults", "RunAdditionalResultData", "Additional results for run"));
				}
			}
			return res;
		}
		#endregion


		#region CodeGeneration
		/// <summary>
		/// Convenience overload for classes that need no extra lines ahead of their members.
		/// </summary>
		protected static void GenerateClassForData<TProp>(StringBuilder sb, string prefix, string className, string comment, List<TProp> data) where TProp:Prop
		{
			GenerateClassForData(sb, prefix, className, comment, data, null);
		}

		/// <summary>
		/// Emits one nested VB class with a comment line, a header and one declaration per member
		/// built by MakeDimString, with the member indent four spaces deeper than the prefix. A
		/// null list emits nothing, while an empty list still emits an empty class. additionalStrs
		/// is inserted verbatim before the members; ChannelData uses it for its Info field. The
		/// closing "End Class" carries a fixed four-space indent, which matches the prefix every
		/// caller here passes.
		/// </summary>
		protected static void GenerateClassForData<TProp>(StringBuilder sb, string prefix, string className, string comment, List<TProp> data, string additionalStrs) where TProp : Prop
		{
			if (data != null)
			{
				sb.AppendLine(String.Format("{0}'{1}", prefix, comment));
				sb.AppendLine(String.Format("{0}Public Class {1}", prefix, className));

				sb.AppendLine();

				if (!String.IsNullOrEmpty(additionalStrs))
				{
					sb.Append(additionalStrs);
					sb.AppendLine();
					sb.AppendLine();
				}

				string s = String.Format("    {0}", prefix);
				foreach (Prop p in data)
				{
					sb.AppendLine(CodeGenerationUtils.MakeDimString(s, p.PropComment, p));
				}

				sb.AppendLine();
				sb.AppendLine("    End Class");
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Emits a class that receives its members from a dictionary. The constructor takes
		/// Dictionary(Of String, T) and assigns each member only if its key is present, so absent
		/// mixes stay Nothing, and All returns the same dictionary. Example: members M1 and M2 give
		/// "If _mixes.ContainsKey("M1") Then M1 = _mixes("M1")" and the same for M2.
		/// </summary>
		protected static void GenerateClassForMixesData<TProp>(StringBuilder sb, string prefix, string className, string comment, List<TProp> mixesData) where TProp : Prop
		{
			if (mixesData != null)
			{
				sb.AppendLine(String.Format("{0}'{1}", prefix, comment));
				sb.AppendLine(String.Format("{0}Public Class {1}", prefix, className));

				sb.AppendLine();

				StringBuilder constructorAssignment = new StringBuilder();
				string s = String.Format("    {0}", prefix);
				string measureDataType = "";
				foreach (Prop p in mixesData)
				{
					// T is taken from the last member's type, so the generated constructor is
					// correct only when all members share one type, as the MeasureData members all
					// do with PointData.
					measureDataType = p.PropType;

					sb.AppendLine(String.Format("{0}Public {1} As {2} '{3}", s, p.PropName, p.PropType, p.PropComment));
					constructorAssignment.AppendLine(String.Format("{0}        If _mixes.ContainsKey(\"{1}\") Then", prefix, p.PropName));
					constructorAssignment.AppendLine(String.Format("{0}            {1} = _mixes(\"{2}\")", prefix, p.PropName, p.PropName));
					constructorAssignment.AppendLine(String.Format("{0}        End If", prefix));

				}

				sb.AppendLine(String.Format("{0}    Public Sub New(ByVal mixes As Dictionary(Of String, {1}))", prefix, measureDataType));
				sb.AppendLine();
				sb.AppendLine(String.Format("{0}        _mixes = mixes", prefix));
				sb.AppendLine();
				sb.AppendLine(constructorAssignment.ToString());
				sb.AppendLine();
				sb.AppendLine(String.Format("{0}    End Sub", prefix));
				sb.AppendLine();

				sb.AppendLine(String.Format("{0}    Private _mixes As Dictionary(Of String, {1})", prefix, measureDataType));
				sb.AppendLine(String.Format("{0}    Public ReadOnly Property All() As Dictionary(Of String, {1})", prefix, measureDataType));
				sb.AppendLine(String.Format("{0}        Get", prefix));
				sb.AppendLine(String.Format("{0}            Return _mixes", prefix));
				sb.AppendLine(String.Format("{0}        End Get", prefix));
				sb.AppendLine(String.Format("{0}    End Property", prefix));
				sb.AppendLine();

				sb.AppendLine("    End Class");
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Works in the opposite direction from GenerateClassForMixesData. The members are declared
		/// through MakeDimString, and the constructor adds each member to _mixes under its own
		/// name, so All lets the caller reach the mix results by name.
		/// </summary>
		protected static void GenerateClassForMixesAdditionalData<TProp>(StringBuilder sb, string prefix, string className, string comment, List<TProp> mixesData) where TProp : Prop
		{
			if (mixesData != null)
			{
				sb.AppendLine(String.Format("{0}'{1}", prefix, comment));
				sb.AppendLine(String.Format("{0}Public Class {1}", prefix, className));

				sb.AppendLine();

				StringBuilder constructorAssignment = new StringBuilder();
				string s = String.Format("    {0}", prefix);
				string resultDataType = "";
				foreach (Prop p in mixesData)
				{
					resultDataType = p.PropType;

					sb.AppendLine(CodeGenerationUtils.MakeDimString(s, p.PropComment, p));
					constructorAssignment.AppendLine(String.Format("{0}        _mixes.Add(\"{1}\", {2})", prefix, p.PropName, p.PropName));

				}

				sb.AppendLine(String.Format("{0}    Public Sub New()", prefix));
				sb.AppendLine();
				sb.AppendLine(constructorAssignment.ToString());
				sb.AppendLine();
				sb.AppendLine(String.Format("{0}    End Sub", prefix));
				sb.AppendLine();

				// The dictionary is initialised in its declaration. Visual Basic runs field
				// initialisers before the constructor body, so the Add calls emitted above always
				// find a dictionary.
				sb.AppendLine(String.Format("{0}    Private _mixes As Dictionary(Of String, {1}) = New Dictionary(Of String, {2})", prefix, resultDataType, resultDataType));
				sb.AppendLine(String.Format("{0}    Public ReadOnly Property All() As Dictionary(Of String, {1})", prefix, resultDataType));
				sb.AppendLine(String.Format("{0}        Get", prefix));
				sb.AppendLine(String.Format("{0}            Return _mixes", prefix));
				sb.AppendLine(String.Format("{0}        End Get", prefix));
				sb.AppendLine(String.Format("{0}    End Property", prefix));
				sb.AppendLine();

				sb.AppendLine("    End Class");
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Same pattern as the mixes variant, keyed by channel: the constructor adds each declared
		/// member to _channels under its name, and All exposes that dictionary.
		/// </summary>
		protected static void GenerateClassForChannelsAdditionalData<TProp>(StringBuilder sb, string prefix, string className, string comment, List<TProp> channelsData) where TProp : Prop
		{
			if (channelsData != null)
			{
				sb.AppendLine(String.Format("{0}'{1}", prefix, comment));
				sb.AppendLine(String.Format("{0}Public Class {1}", prefix, className));

				sb.AppendLine();

				StringBuilder constructorAssignment = new StringBuilder();
				string s = String.Format("    {0}", prefix);
				string resultDataType = "";
				foreach (Prop p in channelsData)
				{
					resultDataType = p.PropType;

					sb.AppendLine(CodeGenerationUtils.MakeDimString(s, p.PropComment, p));
					constructorAssignment.AppendLine(String.Format("{0}        _channels.Add(\"{1}\", {2})", prefix, p.PropName, p.PropName));

				}

				sb.AppendLine(String.Format("{0}    Public Sub New()", prefix));
				sb.AppendLine();
				sb.AppendLine(constructorAssignment.ToString());
				sb.AppendLine();
				sb.AppendLine(String.Format("{0}    End Sub", prefix));
				sb.AppendLine();

				sb.AppendLine(String.Format("{0}    Private _channels As Dictionary(Of String, {1}) = New Dictionary(Of String, {2})", prefix, resultDataType, resultDataType));
				sb.AppendLine(String.Format("{0}    Public ReadOnly Property All() As Dictionary(Of String, {1})", prefix, resultDataType));
				sb.AppendLine(String.Format("{0}        Get", prefix));
				sb.AppendLine(String.Format("{0}            Return _channels", prefix));
				sb.AppendLine(String.Format("{0}        End Get", prefix));
				sb.AppendLine(String.Format("{0}    End Property", prefix));
				sb.AppendLine();

				sb.AppendLine("    End Class");
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Emits the PointData class, which is filled from a dictionary of ChannelData keyed by
		/// channel name, like GenerateClassForMixesData. It also carries a MixName field that the
		/// generated measure-copy code sets for each mix.
		/// </summary>
		protected static void GenerateClassForChannelsData<TProp>(StringBuilder sb, string prefix, string className, string comment, List<TProp> channelsData) where TProp : Prop
		{
			if (channelsData != null)
			{
				sb.AppendLine(String.Format("{0}'{1}", prefix, comment));
				sb.AppendLine(String.Format("{0}Public Class {1}", prefix, className));

				sb.AppendLine();

				sb.AppendLine(String.Format("{0}    Public MixName As String", prefix));

				sb.AppendLine();
				StringBuilder constructorAssignment = new StringBuilder();
				string s = String.Format("    {0}", prefix);
				string measureDataType = "";
				foreach (Prop p in channelsData)
				{
					measureDataType = p.PropType;

					sb.AppendLine(String.Format("{0}Public {1} As {2} '{3}", s, p.PropName, p.PropType, p.PropComment));
					constructorAssignment.AppendLine(String.Format("{0}        If _channels.ContainsKey(\"{1}\") Then", prefix, p.PropName));
					constructorAssignment.AppendLine(String.Format("{0}            {1} = _channels(\"{2}\")", prefix, p.PropName, p.PropName));
					constructorAssignment.AppendLine(String.Format("{0}        End If", prefix));

				}

				sb.AppendLine(String.Format("{0}    Public Sub New(ByVal channels As Dictionary(Of String, {1}))", prefix, measureDataType));
				sb.AppendLine();
				sb.AppendLine(String.Format("{0}        _channels = channels", prefix));
				sb.AppendLine();
				sb.AppendLine(constructorAssignment.ToString());
				sb.AppendLine();
				sb.AppendLine(String.Format("{0}    End Sub", prefix));
				sb.AppendLine();

				sb.AppendLine(String.Format("{0}    Private _channels As Dictionary(Of String, {1})", prefix, measureDataType));
				sb.AppendLine(String.Format("{0}    Public ReadOnly Property All() As Dictionary(Of String, {1})", prefix, measureDataType));
				sb.AppendLine(String.Format("{0}        Get", prefix));
				sb.AppendLine(String.Format("{0}            Return _channels", prefix));
				sb.AppendLine(String.Format("{0}        End Get", prefix));
				sb.AppendLine(String.Format("{0}    End Property", prefix));
				sb.AppendLine();

				sb.AppendLine("    End Class");
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Emits a VB enum with one member per line, followed by the value's comment after an
		/// apostrophe. An enum description with no values produces an enum with no members.
		/// </summary>
		protected static void GenerateEnum(StringBuilder sb, string prefix, EnumDescr enumDescr)
		{
			sb.AppendLine(String.Format("{0}Public Enum {1}", prefix, enumDescr.EnumName));
			foreach (EnumValue v in enumDescr.EnumValues)
			{
				sb.AppendLine(String.Format("    {0}{1} '{2}", prefix, v.ValName, v.ValComment));
			}
			sb.AppendLine(String.Format("{0}End Enum", prefix));		
		}

		/// <summary>
		/// Emits the user-editable part of Calculator: an ExecuteCalculate stub that returns an
		/// empty EndResultsData. GenerateCode writes it only when asked, so an edited copy on disk
		/// can be left in place.
		/// </summary>
		protected static void GenerateCalculatorFile(StringBuilder calculatorVbB,
			CalcFunctionCodeGenerationContext codeGenerationContext, string methodicName, string executeCalculateParams)
		{
			calculatorVbB.AppendLine(String.Format("'This file was generated automatically for methodic \"{0}\"", methodicName));
			calculatorVbB.AppendLine("'!!! YOU CAN MAKE ANY CHANGES HERE !!!");
			calculatorVbB.AppendLine();
			calculatorVbB.AppendLine("Imports CalculationLib");
			calculatorVbB.AppendLine("Imports CalculationLib.GraphComponents");
			calculatorVbB.AppendLine();

			calculatorVbB.AppendLine("Partial Public Class Calculator");
			calculatorVbB.AppendLine("    Implements ICalculator");
			calculatorVbB.AppendLine();

			calculatorVbB.AppendLine("    'WRITE YOUR CODE IN THIS FUNCTION");
			calculatorVbB.AppendLine(String.Format("    Public Function ExecuteCalculate({0}) As EndResultsData", executeCalculateParams));
			calculatorVbB.AppendLine();

			calculatorVbB.AppendLine("    Dim resultsData = New EndResultsData");
			calculatorVbB.AppendLine();

			calculatorVbB.AppendLine("        'WRITE YOUR CODE HERE");
			calculatorVbB.AppendLine();
			
			calculatorVbB.AppendLine("    Return resultsData");
			calculatorVbB.AppendLine("    End Function");

			calculatorVbB.AppendLine("End Class");
		}

		/// <summary>
		/// Emits the protected part of Calculator: the biomaterial enum, the input data classes,
		/// the result enums and classes, the additional-result holders, the graph classes and
		/// EndResultsData, all nested in the class through the four-space prefix. It also builds
		/// the ExecuteCalculate parameter list and returns it through executeCalculateParams.
		/// </summary>
		protected static void GenerateCalculatorClassesFile(StringBuilder calculatorClassesVbB,
			CalcFunctionCodeGenerationContext codeGenerationContext, string methodicName, out string executeCalculateParams)
		{
			calculatorClassesVbB.AppendLine(String.Format("'This file was generated automatically for methodic \"{0}\"", methodicName));
			calculatorClassesVbB.AppendLine("'!!! DON'T MAKE ANY CHANGES HERE !!!");
			calculatorClassesVbB.AppendLine();
			calculatorClassesVbB.AppendLine("Imports CalculationLib");
			calculatorClassesVbB.AppendLine("Imports CalculationLib.GraphComponents");
			calculatorClassesVbB.AppendLine();

			calculatorClassesVbB.AppendLine("Partial Public Class Calculator");
			calculatorClassesVbB.AppendLine("    Implements ICalculator");
			calculatorClassesVbB.AppendLine();

			//Context
			GenerateEnum(calculatorClassesVbB, "    ", codeGenerationContext.Biomaterials);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "SerieData",
				"Class, that contains values of serie parameters", codeGenerationContext.SerieData);

			// ChannelData gets an extra Info field of type ChannelInfo.
			// GenerateMeasureDataAssignment fills it from context.ChannelsInfo for each mix and
			// channel.
			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "ChannelData",
				"Class, that contains values, measured by device for one point from one channel", codeGenerationContext.ChannelData, "        Public Info As ChannelInfo");
			// PointData uses the dictionary-constructor form, so the copy code builds a channel
			// dictionary and passes it to New PointData.
			GenerateClassForChannelsData<ChannelProp>(calculatorClassesVbB, "    ", "PointData",
				"Class, that contains values, measured by device for one point", codeGenerationContext.PointData);

			GenerateClassForMixesData<Prop>(calculatorClassesVbB, "    ", "MeasureData",
				"Class, that contains values, measured by device for reagent or sample", codeGenerationContext.MeasureData);

			// SampleMeasureData extends MeasureData with the patient fields the copy code fills
			// from each sample. Its constructor forwards the mix dictionary to the constructor
			// emitted for MeasureData. It is emitted only when MeasureData exists, matching the
			// Samples array type added to RunResultsData.
			if (codeGenerationContext.MeasureData != null)
			{
				calculatorClassesVbB.AppendLine("    Public Class SampleMeasureData");
				calculatorClassesVbB.AppendLine("        Inherits MeasureData");
				calculatorClassesVbB.AppendLine();
				calculatorClassesVbB.AppendLine("        Public Biomaterial As E_Biomaterials");
				calculatorClassesVbB.AppendLine("        Public Age As Double");
				calculatorClassesVbB.AppendLine("        Public Sex As E_Sex");
				calculatorClassesVbB.AppendLine();

				calculatorClassesVbB.AppendLine("        Public Sub New(ByVal mixesDict As Dictionary(Of String, PointData))");
				calculatorClassesVbB.AppendLine("            MyBase.New(mixesDict)");
				calculatorClassesVbB.AppendLine("        End Sub");
				calculatorClassesVbB.AppendLine();

				calculatorClassesVbB.AppendLine("    End Class");
				calculatorClassesVbB.AppendLine();
			}

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "ReagentsData",
				"Class, that contains values, measured by device for reagents", codeGenerationContext.ReagentsData);
			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "OldCalibratorsData",
				"Class, that contains values, measured by device for reagents", codeGenerationContext.OldCalibratorsData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "RunDataForChannel",
				"Class, that contains values, measured by device for whole run by channel", codeGenerationContext.RunDataForChannel);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "RunData",
				"Class, that contains values, measured by device for whole run", codeGenerationContext.RunData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "RunResultsData",
				"Class, that contains values, measured by device for reagent or sample", codeGenerationContext.RunResultsData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "ReagentsEndResultsData",
				"Class, that contains end results for reagents", codeGenerationContext.ReagentsEndResultsData);


			//Result
			if (codeGenerationContext.TestAvailableValues != null)
			{
				// One enum is emitted per enumerated test, named "<Designation>AvailableValues",
				// before the TestResult subclasses that reference them.
				foreach (EnumDescr enumDescr in codeGenerationContext.TestAvailableValues.Values)
				{
					GenerateEnum(calculatorClassesVbB, "    ", enumDescr);					
				}
			}

			calculatorClassesVbB.AppendLine();
			if (codeGenerationContext.EnumTestResultsData != null)
			{
				// Each enumerated test gets a class named "<Designation>TestResult" that inherits
				// TestResult and adds a Result field of the test's enum type.
				foreach (Prop p in codeGenerationContext.EnumTestResultsData)
				{
					calculatorClassesVbB.AppendLine(String.Format("    Public Class {0}", p.PropName));
					calculatorClassesVbB.AppendLine("        Inherits TestResult");
					calculatorClassesVbB.AppendLine(String.Format("        Public Result As {0}", p.PropType));
					calculatorClassesVbB.AppendLine("    End Class");
				}
			}

			//Additional results

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "SampleChannelForMixAdditionalResultData",
			   "Class, that contains additional result values for channel for mix for sample or reagent", codeGenerationContext.SampleChannelForMixAdditionalResultData);

			GenerateClassForChannelsAdditionalData<ChannelProp>(calculatorClassesVbB, "    ", "SampleChannelsForMixAdditionalResultData",
				"Class, that contains additional result values for channels for mix for sample or reagent", codeGenerationContext.SampleChannelsForMixAdditionalResultData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "SampleMixAdditionalResultData",
			   "Class, that contains additional result values for mix for sample or reagent", codeGenerationContext.SampleMixAdditionalResultData);

			GenerateClassForMixesAdditionalData<Prop>(calculatorClassesVbB, "    ", "SampleMixesAdditionalResultData",
				"Class, that contains additional result values for mixes for sample or reagent", codeGenerationContext.SampleMixesAdditionalResultData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "SampleChannelAdditionalResultData",
				"Class, that contains additional result values for channel for sample or reagent", codeGenerationContext.SampleChannelAdditionalResultData);

			GenerateClassForChannelsAdditionalData<Prop>(calculatorClassesVbB, "    ", "SampleChannelsAdditionalResultData",
				"Class, that contains additional result values for channels for sample or reagent", codeGenerationContext.SampleChannelsAdditionalResultData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "SampleAdditionalResultData",
				"Class, that contains additional result values for sample or reagent", codeGenerationContext.SampleAdditionalResultData);


			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "ChannelForMixAdditionalResultData",
				"Class, that contains additional result values for channel for mix", codeGenerationContext.ChannelForMixAdditionalResultData);

			GenerateClassForChannelsAdditionalData<ChannelProp>(calculatorClassesVbB, "    ", "ChannelsForMixAdditionalResultData",
				"Class, that contains additional result values for channels for mix", codeGenerationContext.ChannelsForMixAdditionalResultData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "MixAdditionalResultData",
				"Class, that contains additional result values for mix", codeGenerationContext.MixAdditionalResultData);

			GenerateClassForMixesAdditionalData<Prop>(calculatorClassesVbB, "    ", "MixesAdditionalResultData",
				"Class, that contains additional result values for mixes", codeGenerationContext.MixesAdditionalResultData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "ChannelAdditionalResultData",
				"Class, that contains additional result values for channel", codeGenerationContext.ChannelAdditionalResultData);

			GenerateClassForChannelsAdditionalData<ChannelProp>(calculatorClassesVbB, "    ", "ChannelsAdditionalResultData",
				"Class, that contains additional result values for channel", codeGenerationContext.ChannelsAdditionalResultData);


			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "AdditionalResultData",
				"Class, that contains additional result values", codeGenerationContext.RunAdditionalResultData);

			
			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "RunAdditionalResultData",
				"Class, that contains end result values for run", codeGenerationContext.RunAdditionalResultData);

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "EndResultData",
				"Class, that contains end result values for sample and reagent", codeGenerationContext.EndResultData);
			

			//Graphs
			if (codeGenerationContext.GraphData != null)
			{
				// Each graph class comes first, then GraphsData with one member per graph. Graphs
				// is non-null whenever GraphData is, because both are created in the same loop.
				foreach (KeyValuePair<string, List<Prop>> p in codeGenerationContext.Graphs)
				{
					GenerateClassForData<Prop>(calculatorClassesVbB, "    ", p.Key,
					"Class, that contains data for graph", p.Value);
				}

				GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "GraphsData",
				"Class, that contains data for all graphs", codeGenerationContext.GraphData);
			}

			GenerateClassForData<Prop>(calculatorClassesVbB, "    ", "EndResultsData",
				"Class, that contains end result values for samples and reagents", codeGenerationContext.EndResultsData);

			// Worked example: with SerieData and RunResultsData present the result is "ByVal
			// SerieValues As SerieData, ByVal SrcRunResults As RunResultsData, ByVal
			// ProcessedRunResults As RunResultsData, ByVal FilteredRunResults As RunResultsData".
			// The trailing ", " is cut by removing two characters, and the length test leaves an
			// empty list untouched.
			StringBuilder executeCalculateParamsStr = new StringBuilder();
			if (codeGenerationContext.SerieData != null)
			{
				executeCalculateParamsStr.Append("ByVal SerieValues As SerieData, ");
			}
			if (codeGenerationContext.RunResultsData != null)
			{
				executeCalculateParamsStr.Append("ByVal SrcRunResults As RunResultsData, ");
				executeCalculateParamsStr.Append("ByVal ProcessedRunResults As RunResultsData, ");
				executeCalculateParamsStr.Append("ByVal FilteredRunResults As RunResultsData, ");
			}
			if (executeCalculateParamsStr.Length > 1)
			{
				executeCalculateParamsStr.Remove(executeCalculateParamsStr.Length - 2, 2);
			}

			calculatorClassesVbB.AppendLine("End Class");

			executeCalculateParams = executeCalculateParamsStr.ToString();
		}

		/// <summary>
		/// Emits VB that, when the source test is not Nothing, takes the EnumTestResult already
		/// stored under the test name in the destination's TestResults or adds a new one. It then
		/// copies the error fields and turns the enum result into the name of its member via Select
		/// Case; for example, Case XAvailableValues.Pos sets Result to "Pos". The temporary
		/// variable is shared, so each block reassigns it before use.
		/// </summary>
		protected static void GenerateEnumResultAssignment(StringBuilder calculatorGeneratedVbB, string prefix,
			string srcVarName, string dstVarName, string tempVarName, string testName, EnumDescr enumDescr)
		{
			calculatorGeneratedVbB.AppendLine(String.Format("{0}If Not {1}.{2} Is Nothing Then", prefix, srcVarName, testName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}    {1} = New EnumTestResult", prefix, tempVarName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}    If {1}.TestResults.ContainsKey(\"{2}\") Then", prefix, dstVarName, testName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}        {1} = {2}.TestResults(\"{3}\")", prefix, tempVarName, dstVarName, testName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}    Else", prefix));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}        {1}.TestResults.Add(\"{2}\", {3})", prefix, dstVarName, testName, tempVarName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}End If", prefix));
			calculatorGeneratedVbB.AppendLine();

			calculatorGeneratedVbB.AppendLine(String.Format("{0}    {1}.ErrorMessage1 = {2}.{3}.ErrorMessage1", prefix, tempVarName, srcVarName, testName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}    {1}.ErrorMessage2 = {2}.{3}.ErrorMessage2", prefix, tempVarName, srcVarName, testName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}    {1}.IsError = {2}.{3}.IsError", prefix, tempVarName, srcVarName, testName));

			calculatorGeneratedVbB.AppendLine(String.Format("{0}    Select Case {1}.{2}.Result", prefix, srcVarName, testName));
			foreach (EnumValue v in enumDescr.EnumValues)
			{
				calculatorGeneratedVbB.AppendLine(String.Format("{0}        Case {1}.{2}", prefix, enumDescr.EnumName, v.ValName));
				calculatorGeneratedVbB.AppendLine(String.Format("{0}            {1}.Result = \"{2}\"", prefix, tempVarName, v.ValName));
			}
			calculatorGeneratedVbB.AppendLine(String.Format("{0}    End Select", prefix));


			calculatorGeneratedVbB.AppendLine(String.Format("{0}End If", prefix));
			calculatorGeneratedVbB.AppendLine();
			
		}

		/// <summary>
		/// Emits Calculate, the ICalculator entry point. It copies serie values and the three
		/// measured-value sets from CalculationContext into the generated classes, calls
		/// ExecuteCalculate and translates the returned EndResultsData into a ResultContext
		/// covering run status, reagent repeats, samples, run additional results and graphs.
		/// </summary>
		protected static void GenerateCalculatorGeneratedFile(StringBuilder calculatorGeneratedVbB,
			CalcFunctionCodeGenerationContext codeGenerationContext, string methodicName)
		{
			calculatorGeneratedVbB.AppendLine(String.Format("'This file was generated automatically for methodic \"{0}\"", methodicName));
			calculatorGeneratedVbB.AppendLine("'!!! DON'T MAKE ANY CHANGES HERE !!!");
			calculatorGeneratedVbB.AppendLine();
			calculatorGeneratedVbB.AppendLine("Imports CalculationLib");
			calculatorGeneratedVbB.AppendLine();

			calculatorGeneratedVbB.AppendLine("Partial Public Class Calculator");
			calculatorGeneratedVbB.AppendLine("    Implements CalculationLib.ICalculator");
			calculatorGeneratedVbB.AppendLine();

			calculatorGeneratedVbB.AppendLine("    Public Function Calculate(ByVal context As CalculationContext) As ResultContext Implements CalculationLib.ICalculator.Calculate");
			calculatorGeneratedVbB.AppendLine();

			StringBuilder executeCalculateParamsStr = new StringBuilder();

			//SerieValues
			if (codeGenerationContext.SerieData != null)
			{
				executeCalculateParamsStr.Append("serieValues, ");

				calculatorGeneratedVbB.AppendLine("        Dim serieValues = New SerieData");
				calculatorGeneratedVbB.AppendLine();

				foreach (Prop p in codeGenerationContext.SerieData)
				{
					CodeGenerationUtils.GeneratePropAssignment(calculatorGeneratedVbB, "        ",
						"serieValues", "context.SerieValues", p);
				}			
			}

			//RunResults
			if (codeGenerationContext.RunResultsData != null)
			{
				executeCalculateParamsStr.Append("srcRunResults, ");
				executeCalculateParamsStr.Append("processedRunResults, ");
				executeCalculateParamsStr.Append("filteredRunResults, ");

				// One Integer i is declared for the whole function and shared by the three copy
				// blocks below as an array index; each reagent, calibrator and sample loop resets
				// it to 0 before use.
				calculatorGeneratedVbB.AppendLine("        Dim i As Integer");
				// The same copy code is emitted three times, once each for the source, processed
				// and filtered measured values, into three separate RunResultsData variables that
				// become the three ExecuteCalculate arguments.
				GenerateRunResultsAssignment(codeGenerationContext, calculatorGeneratedVbB, "        ", "srcRunResults", "SourceMeasuredValues");
				GenerateRunResultsAssignment(codeGenerationContext, calculatorGeneratedVbB, "        ", "processedRunResults", "ProcessedMeasuredValues");
				GenerateRunResultsAssignment(codeGenerationContext, calculatorGeneratedVbB, "        ", "filteredRunResults", "FilteredMeasuredValues");
			}

			if (executeCalculateParamsStr.Length > 1)
			{
				executeCalculateParamsStr.Remove(executeCalculateParamsStr.Length - 2, 2);
			}
			
			calculatorGeneratedVbB.AppendLine(String.Format("        Dim endResults = ExecuteCalculate({0})", executeCalculateParamsStr.ToString()));
			calculatorGeneratedVbB.AppendLine();

			//End results
			calculatorGeneratedVbB.AppendLine("        Dim resContext = New ResultContext");
			// Run status and both run comments always reach the ResultContext. The comments are
			// stored as ErrorMessage1 and ErrorMessage2.
			calculatorGeneratedVbB.AppendLine("        resContext.RunStatus = endResults.RunStatus");
			calculatorGeneratedVbB.AppendLine("        resContext.ErrorMessage1 = endResults.RunComment1");
			calculatorGeneratedVbB.AppendLine("        resContext.ErrorMessage2 = endResults.RunComment2");

			// A single EnumTestResult variable is declared once and reused by every
			// enumerated-test block for reagents and samples.
			string testResultVarName = "enumTestResult";
			calculatorGeneratedVbB.AppendLine(String.Format("        Dim {0} As EnumTestResult", testResultVarName));
			calculatorGeneratedVbB.AppendLine();

			//reagent results
			if (codeGenerationContext.RunResultsData != null &&
				codeGenerationContext.EndResultData != null &&
				codeGenerationContext.EndResultsData != null)
			{
				// Reagent, sample and run-level results are copied only when RunResultsData,
				// EndResultData and EndResultsData all exist. Otherwise Calculate returns only
				// status, comments and graphs.
				calculatorGeneratedVbB.AppendLine("        Dim reagentResult As EndResult");
				calculatorGeneratedVbB.AppendLine("        Dim reagentRepeats As List(Of EndResult)");
				calculatorGeneratedVbB.AppendLine("        Dim reagentChannelAdditionalResult As AdditionalResultForChannel");
				calculatorGeneratedVbB.AppendLine("        Dim reagentMixAdditionalResult As AdditionalResultForMix");
				calculatorGeneratedVbB.AppendLine("        Dim reagentChannelForMixAdditionalResult As AdditionalResultForChannel");

				// A null ReagentsData is replaced by an empty list, so no reagent code is emitted.
				// For each reagent, every repeat in the returned array becomes one EndResult in a
				// list stored under the reagent name in ReagentResults.
				foreach (Prop r in codeGenerationContext.ReagentsData ?? new List<Prop>())
				{
					calculatorGeneratedVbB.AppendLine(String.Format("        If Not endResults.Reagents.{0} Is Nothing", r.PropName));
			
					calculatorGeneratedVbB.AppendLine("            reagentRepeats = New List(Of EndResult)");
					calculatorGeneratedVbB.AppendLine(String.Format("            resContext.ReagentResults.Add(\"{0}\", reagentRepeats)", r.PropName));

					calculatorGeneratedVbB.AppendLine(String.Format("            If Not endResults.Reagents.{0} Is Nothing Then", r.PropName));
					calculatorGeneratedVbB.AppendLine(String.Format("                For Each reagentRepeat As EndResultData In endResults.Reagents.{0}", r.PropName));
					calculatorGeneratedVbB.AppendLine("                    reagentResult = New EndResult");
					calculatorGeneratedVbB.AppendLine("                    reagentRepeats.Add(reagentResult)");

					//test results
					foreach (Prop t in codeGenerationContext.EndResultData)
					{
						// Each EndResultData member falls into one of three cases: an enumerated
						// test, whose type is its name plus "TestResult" and which is mapped
						// through the enum; the AdditionalResults wrapper, which is expanded level
						// by level; or a plain test, copied into TestResults by
						// GenerateInvPropAssignment.
						if (t.PropType == String.Format("{0}TestResult", t.PropName))
						{
							if (codeGenerationContext.TestAvailableValues.ContainsKey(t.PropName))
							{
								GenerateEnumResultAssignment(calculatorGeneratedVbB, "                    ",
									"reagentRepeat", "reagentResult", testResultVarName, t.PropName,
									codeGenerationContext.TestAvailableValues[t.PropName]);
							}
						}
						else if (t.PropName == "AdditionalResults")
						{
							//sample additional result
							if (codeGenerationContext.SampleAdditionalResultData != null)
							{
								foreach (Prop a in codeGenerationContext.SampleAdditionalResultData)
								{
									// "Channels" and "Mixes" are the wrapper names added while the
									// context was built. Any other member of
									// SampleAdditionalResultData is an ordinary result and is
									// copied directly.
									if (a.PropName == "Channels")
									{
										if (codeGenerationContext.SampleChannelsAdditionalResultData != null &&
											codeGenerationContext.SampleChannelAdditionalResultData != null)
										{
											foreach (ChannelProp ch in codeGenerationContext.SampleChannelsAdditionalResultData)
											{
												calculatorGeneratedVbB.AppendLine("                    reagentChannelAdditionalResult = New AdditionalResultForChannel");
												// The result dictionary is keyed by ChannelName,
												// while the source path uses the ChannelProp's
												// member name. The two can differ, so both are
												// needed.
												calculatorGeneratedVbB.AppendLine(String.Format("                    reagentResult.AdditionalChannelResults.Add(\"{0}\", reagentChannelAdditionalResult)", ch.ChannelName));
												foreach (Prop p in codeGenerationContext.SampleChannelAdditionalResultData)
												{
													CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                    ",
														String.Format("reagentRepeat.AdditionalResults.Channels.{0}", ch.PropName),
														"reagentChannelAdditionalResult.Results", p);
												}
												calculatorGeneratedVbB.AppendLine();
											}
										}
									}
									else if (a.PropName == "Mixes")
									{
										if (codeGenerationContext.SampleMixesAdditionalResultData != null &&
											codeGenerationContext.SampleMixAdditionalResultData != null)
										{
											foreach (Prop m in codeGenerationContext.SampleMixesAdditionalResultData)
											{
												// Each mix gets its own AdditionalResultForMix.
												// Inside it, the nested Channels wrapper is expanded
												// per channel, and every other member is copied into
												// ResultsForMix.
												calculatorGeneratedVbB.AppendLine("                    reagentMixAdditionalResult = New AdditionalResultForMix");
												calculatorGeneratedVbB.AppendLine(String.Format("                reagentResult.AdditionalMixResults.Add(\"{0}\", reagentMixAdditionalResult)", m.PropName));
												foreach (Prop mm in codeGenerationContext.SampleMixAdditionalResultData)
												{
													if (mm.PropName == "Channels")
													{
														if (codeGenerationContext.SampleChannelsForMixAdditionalResultData != null &&
															codeGenerationContext.SampleChannelForMixAdditionalResultData != null)
														{
															foreach (ChannelProp ch in codeGenerationContext.SampleChannelsForMixAdditionalResultData)
															{
																calculatorGeneratedVbB.AppendLine("                    reagentChannelForMixAdditionalResult = New AdditionalResultForChannel");
																calculatorGeneratedVbB.AppendLine(String.Format("                    reagentMixAdditionalResult.ChannelResults.Add(\"{0}\", reagentChannelForMixAdditionalResult)", ch.ChannelName));
																foreach (Prop p in codeGenerationContext.SampleChannelForMixAdditionalResultData)
																{
																	CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                    ",
																		String.Format("reagentRepeat.AdditionalResults.Mixes.{0}.Channels.{1}", m.PropName, ch.PropName),
																		"reagentChannelForMixAdditionalResult.Results", p);
																}
																calculatorGeneratedVbB.AppendLine();
															}
														}
													}
													else
													{
														CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                    ",
															String.Format("reagentRepeat.AdditionalResults.Mixes.{0}", m.PropName),
															"reagentMixAdditionalResult.ResultsForMix", mm);
													}
												}
												calculatorGeneratedVbB.AppendLine();
											}
										}
									}
									else
									{
										CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                    ",
											"reagentRepeat.AdditionalResults", "reagentResult.AdditionalResults", a);
									}
								}

							}
						}
						else
						{
							CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                    ",
								"reagentRepeat", "reagentResult.TestResults", t);
						}
					}

					calculatorGeneratedVbB.AppendLine("                Next");
					calculatorGeneratedVbB.AppendLine("            End If");
					calculatorGeneratedVbB.AppendLine("        End If");
				}

				//Test results for samples
				calculatorGeneratedVbB.AppendLine("        Dim sampleResult As EndResult");
				calculatorGeneratedVbB.AppendLine("        Dim sampleChannelAdditionalResult As AdditionalResultForChannel");
				calculatorGeneratedVbB.AppendLine("        Dim sampleMixAdditionalResult As AdditionalResultForMix");
				calculatorGeneratedVbB.AppendLine("        Dim sampleChannelForMixAdditionalResult As AdditionalResultForChannel");
				calculatorGeneratedVbB.AppendLine();
				// Samples are walked by index from 0 to Length - 1, and each one appends a new
				// EndResult to SamplesResults. The ResultContext list therefore keeps the order of
				// the returned array, and a zero-length array adds nothing.
				calculatorGeneratedVbB.AppendLine("        If Not endResults.Samples Is Nothing Then");
				calculatorGeneratedVbB.AppendLine("            For j As Integer = 0 To endResults.Samples.Length - 1 Step 1");
				calculatorGeneratedVbB.AppendLine();
				calculatorGeneratedVbB.AppendLine("                sampleResult = New EndResult");
				calculatorGeneratedVbB.AppendLine("                resContext.SamplesResults.Add(sampleResult)");

				// The same three-way dispatch as for reagent repeats, with endResults.Samples(j)
				// as the source and the sample's EndResult as the target.
				foreach (Prop t in codeGenerationContext.EndResultData)
				{
					if (t.PropType == String.Format("{0}TestResult", t.PropName))
					{
						if (codeGenerationContext.TestAvailableValues.ContainsKey(t.PropName))
						{
							GenerateEnumResultAssignment(calculatorGeneratedVbB, "                ",
								"endResults.Samples(j)", "sampleResult", testResultVarName, t.PropName,
								codeGenerationContext.TestAvailableValues[t.PropName]);
						}
					}
					else if (t.PropName == "AdditionalResults")
					{
						//sample additional result
						if (codeGenerationContext.SampleAdditionalResultData != null)
						{
							// The same wrapper expansion as for reagents, reading from the current
							// sample's AdditionalResults.
							foreach (Prop a in codeGenerationContext.SampleAdditionalResultData)
							{
								if (a.PropName == "Channels")
								{
									if (codeGenerationContext.SampleChannelsAdditionalResultData != null &&
										codeGenerationContext.SampleChannelAdditionalResultData != null)
									{
										foreach (ChannelProp ch in codeGenerationContext.SampleChannelsAdditionalResultData)
										{
											calculatorGeneratedVbB.AppendLine("                sampleChannelAdditionalResult = New AdditionalResultForChannel");
											calculatorGeneratedVbB.AppendLine(String.Format("                sampleResult.AdditionalChannelResults.Add(\"{0}\", sampleChannelAdditionalResult)", ch.ChannelName));
											foreach (Prop p in codeGenerationContext.SampleChannelAdditionalResultData)
											{
												CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                ",
													String.Format("endResults.Samples(j).AdditionalResults.Channels.{0}", ch.PropName),
													"sampleChannelAdditionalResult.Results", p);
											}
											calculatorGeneratedVbB.AppendLine();
										}
									}
								}
								else if (a.PropName == "Mixes")
								{
									if (codeGenerationContext.SampleMixesAdditionalResultData != null &&
										codeGenerationContext.SampleMixAdditionalResultData != null)
									{
										foreach (Prop m in codeGenerationContext.SampleMixesAdditionalResultData)
										{
											calculatorGeneratedVbB.AppendLine("                sampleMixAdditionalResult = New AdditionalResultForMix");
											calculatorGeneratedVbB.AppendLine(String.Format("                sampleResult.AdditionalMixResults.Add(\"{0}\", sampleMixAdditionalResult)", m.PropName));
											foreach (Prop mm in codeGenerationContext.SampleMixAdditionalResultData)
											{
												if (mm.PropName == "Channels")
												{
													if (codeGenerationContext.SampleChannelsForMixAdditionalResultData != null &&
														codeGenerationContext.SampleChannelForMixAdditionalResultData != null)
													{
														foreach (ChannelProp ch in codeGenerationContext.SampleChannelsForMixAdditionalResultData)
														{
															calculatorGeneratedVbB.AppendLine("                sampleChannelForMixAdditionalResult = New AdditionalResultForChannel");
															calculatorGeneratedVbB.AppendLine(String.Format("                sampleMixAdditionalResult.ChannelResults.Add(\"{0}\", sampleChannelForMixAdditionalResult)", ch.ChannelName));
															foreach (Prop p in codeGenerationContext.SampleChannelForMixAdditionalResultData)
															{
																CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                ",
																	String.Format("endResults.Samples(j).AdditionalResults.Mixes.{0}.Channels.{1}", m.PropName, ch.PropName),
																	"sampleChannelForMixAdditionalResult.Results", p);
															}
															calculatorGeneratedVbB.AppendLine();
														}
													}
												}
												else
												{
													CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                ",
														String.Format("endResults.Samples(j).AdditionalResults.Mixes.{0}", m.PropName),
														"sampleMixAdditionalResult.ResultsForMix", mm);
												}
											}
											calculatorGeneratedVbB.AppendLine();
										}
									}
								}
								else
								{
									CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                ",
										"endResults.Samples(j).AdditionalResults", "sampleResult.AdditionalResults", a);
								}
							}
						}
					}
					else
					{
						//sample test results
						CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "                ",
							"endResults.Samples(j)", "sampleResult.TestResults", t);
					}
				}

				calculatorGeneratedVbB.AppendLine("            Next j");
				calculatorGeneratedVbB.AppendLine("        End If");

				//run additional result
				if (codeGenerationContext.RunAdditionalResultData != null)
				{
					// Run-level additional results go straight into resContext instead of a
					// per-sample EndResult, using the run-level wrapper lists built in the
					// context.
					calculatorGeneratedVbB.AppendLine("        Dim channelAdditionalResult As AdditionalResultForChannel");
					calculatorGeneratedVbB.AppendLine("        Dim mixAdditionalResult As AdditionalResultForMix");
					calculatorGeneratedVbB.AppendLine("        Dim channelForMixAdditionalResult As AdditionalResultForChannel");
					calculatorGeneratedVbB.AppendLine();

					foreach (Prop a in codeGenerationContext.RunAdditionalResultData)
					{
						if (a.PropName == "Channels")
						{
							if (codeGenerationContext.ChannelsAdditionalResultData != null &&
								codeGenerationContext.ChannelAdditionalResultData != null)
							{
								foreach (ChannelProp ch in codeGenerationContext.ChannelsAdditionalResultData)
								{
									calculatorGeneratedVbB.AppendLine("        channelAdditionalResult = New AdditionalResultForChannel");
									calculatorGeneratedVbB.AppendLine(String.Format("        resContext.AdditionalChannelResults.Add(\"{0}\", channelAdditionalResult)", ch.ChannelName));
									foreach (Prop p in codeGenerationContext.ChannelAdditionalResultData)
									{
										CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ",
											String.Format("endResults.AdditionalResults.Channels.{0}", ch.PropName),
											"channelAdditionalResult.Results", p);
									}
									calculatorGeneratedVbB.AppendLine();
								}
							}
						}
						else if (a.PropName == "Mixes")
						{
							if (codeGenerationContext.MixesAdditionalResultData != null &&
								codeGenerationContext.MixAdditionalResultData != null)
							{
								foreach (Prop m in codeGenerationContext.MixesAdditionalResultData)
								{
									calculatorGeneratedVbB.AppendLine("        mixAdditionalResult = New AdditionalResultForMix");
									calculatorGeneratedVbB.AppendLine(String.Format("        resContext.AdditionalMixResults.Add(\"{0}\", mixAdditionalResult)", m.PropName));
									foreach (Prop mm in codeGenerationContext.MixAdditionalResultData)
									{
										if (mm.PropName == "Channels")
										{
											if (codeGenerationContext.ChannelsForMixAdditionalResultData != null &&
												codeGenerationContext.ChannelForMixAdditionalResultData != null)
											{
												foreach (ChannelProp ch in codeGenerationContext.ChannelsForMixAdditionalResultData)
												{
													calculatorGeneratedVbB.AppendLine("        channelForMixAdditionalResult = New AdditionalResultForChannel");
													calculatorGeneratedVbB.AppendLine(String.Format("        mixAdditionalResult.ChannelResults.Add(\"{0}\", channelForMixAdditionalResult)", ch.ChannelName));
													foreach (Prop p in codeGenerationContext.ChannelForMixAdditionalResultData)
													{
														CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ",
															String.Format("endResults.AdditionalResults.Mixes.{0}.Channels.{1}", m.PropName, ch.PropName),
															"channelForMixAdditionalResult.Results", p);
													}
													calculatorGeneratedVbB.AppendLine();
												}
											}
										}
										else
										{
											CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ",
												String.Format("endResults.AdditionalResults.Mixes.{0}", m.PropName),
												"mixAdditionalResult.ResultsForMix", mm);
										}
									}
									calculatorGeneratedVbB.AppendLine();
								}
							}
						}
						else
						{
							CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ",
								"endResults.AdditionalResults", "resContext.AdditionalResults", a);
						}
					}

				}
			}
			calculatorGeneratedVbB.AppendLine();

			// Each graph becomes a GraphContext in resContext.Graphs keyed by the graph's name,
			// and each of its components is added by name. For example, graph Calib with component
			// P1 yields Components.Add("P1", endResults.Graphs.Calib.P1). GraphData and Graphs use
			// the same "<Designation>Data" key, so every GraphData member finds its component
			// list.
			if (codeGenerationContext.GraphData != null)
			{
				List<Prop> components;
				foreach (Prop g in codeGenerationContext.GraphData)
				{
					if (codeGenerationContext.Graphs.ContainsKey(g.PropType))
					{
						components = codeGenerationContext.Graphs[g.PropType];
						calculatorGeneratedVbB.AppendLine(String.Format("        resContext.Graphs.Add(\"{0}\", New GraphContext)", g.PropName));
						foreach (Prop c in components)
						{
							calculatorGeneratedVbB.AppendLine(String.Format("        resContext.Graphs(\"{0}\").Components.Add(\"{1}\", endResults.Graphs.{2}.{3})",
								g.PropName, c.PropName, g.PropName, c.PropName));
						}
						calculatorGeneratedVbB.AppendLine();
					}
				}
			}
			
			calculatorGeneratedVbB.AppendLine();
			calculatorGeneratedVbB.AppendLine("        Return resContext");
			calculatorGeneratedVbB.AppendLine();
			calculatorGeneratedVbB.AppendLine("    End Function");
			calculatorGeneratedVbB.AppendLine("End Class");
		}

		/// <summary>
		/// Emits VB that builds the mix-to-PointData dictionary for one measurement at
		/// measureContextPath, then constructs varName as measureDataType from it. Mixes or
		/// channels absent from the measurement are skipped, so their members stay Nothing in the
		/// constructed object. Callers place this code inside a For Each body, where the Dim
		/// statements give fresh dictionaries on every iteration.
		/// </summary>
		protected static void GenerateMeasureDataAssignment(StringBuilder sb, string prefix, string varName,
			string measureContextPath, string measureDataType, CalcFunctionCodeGenerationContext codeGenerationContext)
		{
			sb.AppendLine(String.Format("{0}Dim mixesDict As Dictionary(Of String, PointData) = New Dictionary(Of String, PointData)", prefix));
			foreach (Prop mix in codeGenerationContext.MeasureData)
			{
				sb.AppendLine(String.Format("{0}If ({1}.Points.ContainsKey(\"{2}\")) Then", prefix, measureContextPath, mix.PropName));
				sb.AppendLine(String.Format("{0}    Dim channelsDict As Dictionary(Of String, ChannelData) = New Dictionary(Of String, ChannelData)", prefix));
				foreach (ChannelProp ch in codeGenerationContext.PointData)
				{
					sb.AppendLine(String.Format("{0}    If ({1}.Points(\"{2}\").Channels.ContainsKey(\"{3}\")) Then", prefix, measureContextPath, mix.PropName, ch.ChannelName));
					sb.AppendLine(String.Format("{0}        Dim channel As ChannelData = New ChannelData", prefix));
					// Channel info is looked up under the mix name first and then the channel
					// name. If either key is missing, Info is left unset and the measured values
					// are still copied.
					sb.AppendLine(String.Format("{0}        If (context.ChannelsInfo.ContainsKey(\"{1}\")) Then", prefix, mix.PropName));
					sb.AppendLine(String.Format("{0}            If (context.ChannelsInfo(\"{1}\").ContainsKey(\"{2}\")) Then", prefix, mix.PropName, ch.ChannelName));
					sb.AppendLine(String.Format("{0}            channel.Info = context.ChannelsInfo(\"{1}\")(\"{2}\")", prefix, mix.PropName, ch.ChannelName));
					sb.AppendLine(String.Format("{0}            End If", prefix));
					sb.AppendLine(String.Format("{0}        End If", prefix));
					foreach (Prop p in codeGenerationContext.ChannelData)
					{
						CodeGenerationUtils.GeneratePropAssignment(sb, String.Format("{0}        ", prefix),
							"channel", String.Format("{0}.Points(\"{1}\").Channels(\"{2}\").Values", measureContextPath, mix.PropName, ch.ChannelName), p);
					}
					sb.AppendLine(String.Format("{0}        channelsDict.Add(\"{1}\", channel)", prefix, ch.ChannelName));
					sb.AppendLine(String.Format("{0}    End If", prefix));
				}
				// PointData receives the channel dictionary through the constructor emitted by
				// GenerateClassForChannelsData, which copies each present channel into its named
				// member.
				sb.AppendLine(String.Format("{0}    Dim mix As PointData = New PointData(channelsDict)", prefix));
				sb.AppendLine(String.Format("{0}    mix.MixName = \"{1}\"", prefix, mix.PropName));
				sb.AppendLine(String.Format("{0}    mixesDict.Add(\"{1}\", mix)", prefix, mix.PropName));
				sb.AppendLine(String.Format("{0}End If", prefix));
				sb.AppendLine();
			}
			sb.AppendLine(String.Format("{0}{1} = New {2}(mixesDict)", prefix, varName, measureDataType));
			sb.AppendLine();
		}

		/// <summary>
		/// Emits VB that declares one RunResultsData variable named name and fills it from
		/// context.&lt;runContextName&gt;: first run values, then per-channel run values, then
		/// reagent repeats, old calibrator repeats and samples. It relies on the Integer i declared
		/// by the caller.
		/// </summary>
		protected static void GenerateRunResultsAssignment(CalcFunctionCodeGenerationContext codeGenerationContext, StringBuilder sb,
			string prefix, string name, string runContextName)
		{
			if (codeGenerationContext.RunResultsData != null)
			{
				sb.AppendLine(String.Format("{0}Dim {1} As RunResultsData = New RunResultsData", prefix, name));
				// Члены RunResultsData объявлены без New: создаются все, кроме массивов
				foreach (Prop member in codeGenerationContext.RunResultsData)
				{
					if (!member.PropType.EndsWith("()"))
						sb.AppendLine(String.Format("{0}{1}.{2} = New {3}", prefix, name, member.PropName, member.PropType));
				}
				sb.AppendLine();

				List<string> channelNames;
				//if run data exist
				if (codeGenerationContext.RunData != null)
				{
					channelNames = new List<string>();
					// Ordinary run values are copied from the context's RunValues. The per-channel
					// entries instead get a new RunDataForChannel object, and their names are
					// collected for the per-channel pass below.
					foreach (Prop run in codeGenerationContext.RunData)
					{
						if (run.PropType != "RunDataForChannel")
						{
							CodeGenerationUtils.GeneratePropAssignment(sb, String.Format("{0}        ", prefix),
								String.Format("{0}.RunValues", name), String.Format("context.{0}.RunValues", runContextName), run);
						}
						else
						{
							// The per-channel entries are named after their channels.
							sb.AppendLine(String.Format("{0}{1}.RunValues.{2} = New RunDataForChannel", prefix, name, run.PropName));
							channelNames.Add(run.PropName);
						}
					}

					sb.AppendLine();
	
					if (codeGenerationContext.RunDataForChannel != null)
					{
						foreach (Prop run in codeGenerationContext.RunDataForChannel)
						{
							// For each per-channel value, the context entry must be a
							// Dictionary(Of String, Object) keyed by channel, and any other shape
							// is skipped. Example: value Temp with channel ch1 gives
							// name.RunValues.ch1.Temp = channelsDeviceValue("ch1").
							sb.AppendLine(String.Format("{0}If context.{1}.RunValues.ContainsKey(\"{2}\") Then", prefix, runContextName, run.PropName));
							sb.AppendLine(String.Format("{0}    If TypeOf context.{1}.RunValues(\"{2}\") Is Dictionary(Of String, Object) Then", prefix, runContextName, run.PropName));
							sb.AppendLine(String.Format("{0}        Dim channelsDeviceValue As Dictionary(Of String, Object) = context.{1}.RunValues(\"{2}\")", prefix, runContextName, run.PropName));

							foreach (string ch in channelNames)
							{
								// The channel's value goes to the member of its RunDataForChannel.
								sb.AppendLine(String.Format("{0}        If channelsDeviceValue.ContainsKey(\"{1}\")", prefix, ch));
								sb.AppendLine(String.Format("{0}            {1}.RunValues.{2}.{3} = channelsDeviceValue(\"{2}\")", prefix, name, ch, run.PropName));
								sb.AppendLine(String.Format("{0}        End If", prefix));
							}

							sb.AppendLine(String.Format("{0}    End If", prefix));
							sb.AppendLine(String.Format("{0}End If", prefix));
						}
					}
				}

				if (codeGenerationContext.MeasureData != null)
				{
					//reagents
					if (codeGenerationContext.ReagentsData != null)
					{
						foreach (Prop r in codeGenerationContext.ReagentsData)
						{
							// The reagent's array is sized to its repeat count, and each repeat is
							// filled through GenerateMeasureDataAssignment at index i. For three
							// repeats, ReDim uses upper bound 2 and i runs 0, 1, 2. A missing key
							// or an empty collection leaves the array as it was.
							sb.AppendLine(String.Format("{0}    If context.{1}.ReagentValues.ContainsKey(\"{2}\") Then", prefix, runContextName, r.PropName));
							sb.AppendLine(String.Format("{0}        If Not context.{1}.ReagentValues(\"{2}\") Is Nothing AndAlso context.{1}.ReagentValues(\"{2}\").Count > 0 Then", prefix, runContextName, r.PropName));
							sb.AppendLine(String.Format("{0}            ReDim {1}.Reagents.{2}(context.{3}.ReagentValues(\"{4}\").Count - 1)", prefix, name, r.PropName, runContextName, r.PropName));
							sb.AppendLine(String.Format("{0}            i = 0", prefix));
							sb.AppendLine(String.Format("{0}            For Each reagentMeasureContext In context.{1}.ReagentValues(\"{2}\")", prefix, runContextName, r.PropName));
							GenerateMeasureDataAssignment(sb, String.Format("{0}                ", prefix),
								String.Format("{0}.Reagents.{1}(i)", name, r.PropName), "reagentMeasureContext", "MeasureData", codeGenerationContext);
							sb.AppendLine(String.Format("{0}                i = i + 1", prefix));
							sb.AppendLine(String.Format("{0}            Next", prefix));
							sb.AppendLine(String.Format("{0}        End If", prefix));
							sb.AppendLine(String.Format("{0}    End If", prefix));
							sb.AppendLine();
						}
					}
					//old calibrator
					if (codeGenerationContext.OldCalibratorsData != null)
					{
						// Old calibrators follow the reagent pattern but read OldCalibratorValues
						// and fill OldCalibratorResults, still typed as MeasureData arrays.
						foreach (Prop r in codeGenerationContext.OldCalibratorsData)
						{
							sb.AppendLine(String.Format("{0}    If context.{1}.OldCalibratorValues.ContainsKey(\"{2}\") Then", prefix, runContextName, r.PropName));
							sb.AppendLine(String.Format("{0}        If Not context.{1}.OldCalibratorValues(\"{2}\") Is Nothing AndAlso context.{1}.OldCalibratorValues(\"{2}\").Count > 0 Then", prefix, runContextName, r.PropName));
							sb.AppendLine(String.Format("{0}            ReDim {1}.OldCalibratorResults.{2}(context.{3}.OldCalibratorValues(\"{4}\").Count - 1)", prefix, name, r.PropName, runContextName, r.PropName));
							sb.AppendLine(String.Format("{0}            i = 0", prefix));
							sb.AppendLine(String.Format("{0}            For Each reagentMeasureContext In context.{1}.OldCalibratorValues(\"{2}\")", prefix, runContextName, r.PropName));
							GenerateMeasureDataAssignment(sb, String.Format("{0}                ", prefix),
								String.Format("{0}.OldCalibratorResults.{1}(i)", name, r.PropName), "reagentMeasureContext", "MeasureData", codeGenerationContext);
							sb.AppendLine(String.Format("{0}                i = i + 1", prefix));
							sb.AppendLine(String.Format("{0}            Next", prefix));
							sb.AppendLine(String.Format("{0}        End If", prefix));
							sb.AppendLine(String.Format("{0}    End If", prefix));
							sb.AppendLine();
						}
					}
					//sample
					sb.AppendLine(String.Format("{0}    ReDim {1}.Samples(context.{2}.Samples.Count() - 1)", prefix, name, runContextName));
					sb.AppendLine(String.Format("{0}    i = 0", prefix));
					sb.AppendLine(String.Format("{0}    For Each sample As MeasureContext In context.{1}.Samples", prefix, runContextName));
					GenerateMeasureDataAssignment(sb, String.Format("{0}        ", prefix),
						String.Format("{0}.Samples(i)", name), "sample", "SampleMeasureData", codeGenerationContext);
					sb.AppendLine(String.Format("{0}        {1}.Samples(i).Age = sample.Age", prefix, name));
					sb.AppendLine(String.Format("{0}        {1}.Samples(i).Sex = sample.Sex", prefix, name));
					// Emits an If / Else If chain with one branch per biomaterial, matching the
					// sample's biomaterial string to the enum member name. For A, B and C it emits
					// If "A", Else If "B", Else If "C", and End If after the last one. A sample
					// matching no branch keeps the field's default value, and an empty biomaterial
					// list emits no chain at all.
					int n = 0;
					foreach (EnumValue e in codeGenerationContext.Biomaterials.EnumValues)
					{
						if (n == 0)
						{
							sb.AppendLine(String.Format("{0}        If sample.Biomaterial = \"{1}\" Then", prefix, e.ValName));
						}
						else
						{
							sb.AppendLine(String.Format("{0}        Else If sample.Biomaterial = \"{1}\" Then", prefix, e.ValName));
						}
						sb.AppendLine(String.Format("{0}            {1}.Samples(i).Biomaterial = E_Biomaterials.{2}", prefix, name, e.ValName));
						n++;
						if (n == codeGenerationContext.Biomaterials.EnumValues.Count)
						{
							sb.AppendLine(String.Format("{0}        End If", prefix));
						}
					}
					sb.AppendLine(String.Format("{0}        i = i + 1", prefix));
					sb.AppendLine(String.Format("{0}    Next sample", prefix));
				}

				sb.AppendLine();
			}
		}
		#endregion
			

		/// <summary>
		/// Generate files
		/// </summary>
		/// <param name="folderName">Path to a folder, where to save generated file</param>
		/// <exception cref="CommonLib.SystemException"></exception>
        /// <exception cref="CommonLib.UnknownException"></exception>
        public static string GenerateCode(MethodicDescription methodic, System.Collections.ObjectModel.ObservableCollection<Biomaterial> biomaterials, string folderName, bool isGenerateCalculatorFile)
		{
			// Both arguments are checked before any text is built. A null methodic or folder
			// raises a CommonLib.SystemException outside the try block below.
			if (methodic == null || folderName == null)
			{
				throw new CommonLib.SystemException("Parameter methodic and folderName can't be null.");
			}

			try
			{
				StringBuilder calculatorVbB=new StringBuilder();
				StringBuilder calculatorClassesVbB = new StringBuilder();
				StringBuilder calculatorGeneratedVbB=new StringBuilder();
				string executeCalculateParams;

				// All source text is built in memory before any file is touched. The classes file
				// must be generated before the calculator stub, because the stub's parameter list
				// comes from its out parameter.
				CalcFunctionCodeGenerationContext cg=GetGenerationContextFromMethodic(methodic, biomaterials);
				GenerateCalculatorClassesFile(calculatorClassesVbB, cg, methodic.Name1, out executeCalculateParams);
				if (isGenerateCalculatorFile)
				{
					GenerateCalculatorFile(calculatorVbB, cg, methodic.Name1, executeCalculateParams);
				}
				GenerateCalculatorGeneratedFile(calculatorGeneratedVbB, cg, methodic.Name1);

			
				FileStream file = null;
				StreamWriter sw;
				string fileName;

				if (isGenerateCalculatorFile)
				{
					try
					{
						// The path is joined with a backslash. An existing file is opened with
						// Truncate and overwritten; otherwise it is created.
						fileName = String.Format(@"{0}\Calculator.vb", folderName);
						if (File.Exists(fileName))
						{
							file = new FileStream(fileName, FileMode.Truncate);
						}
						else
						{
							file = new FileStream(fileName, FileMode.Create);
						}
					
						// Disposing the writer at the end of the using block flushes the text and
						// closes the stream. The Close in finally covers failures that happen
						// before the writer exists.
						sw = new StreamWriter(file, Encoding.UTF8);
						using (sw)
						{
							sw.Write(calculatorVbB.ToString());
						}
					}
					catch (Exception e)
					{
						// A failure while writing this file ends the method with null, and the
						// later files are not written.
						new CommonLib.UnknownException(e);
						return null;
					}
					finally
					{
						if (file != null)
						{
							file.Close();
						}
					}
				}


				try
				{
					// The classes file is written on every run, replacing earlier content, because
					// its data classes must always match the current methodic.
					fileName = String.Format(@"{0}\Calculator.classes.vb", folderName);
					if (File.Exists(fileName))
					{
						file = new FileStream(fileName, FileMode.Truncate);
					}
					else
					{
						file = new FileStream(fileName, FileMode.Create);
					}

					sw = new StreamWriter(file, Encoding.UTF8);
					using (sw)
					{
						sw.Write(calculatorClassesVbB.ToString());
					}
				}
				catch (Exception e)
				{
					new CommonLib.UnknownException(e);
					return null;
				}
				finally
				{
					if (file != null)
					{
						file.Close();
					}
				}
			
				
				try
				{
					// The generated file is written last and always overwritten. A failure while
					// writing the classes file above returns before this point.
					fileName = String.Format(@"{0}\Calculator.generated.vb", folderName);
					if (File.Exists(fileName))
					{
						file = new FileStream(fileName, FileMode.Truncate);
					}
					else
					{
						file = new FileStream(fileName, FileMode.Create);
					}

					sw = new StreamWriter(file, Encoding.UTF8);
					using (sw)
					{
						sw.Write(calculatorGeneratedVbB.ToString());
					}
				}
				catch (Exception e)
				{
					new CommonLib.UnknownException(e);
					return null;
				}
				finally
				{
					if (file != null)
					{
						file.Close();
					}
				}
			}
			catch (Exception e)
		    {
		        new CommonLib.UnknownException(e);
		    }
		    return null;
		}
	}
}
