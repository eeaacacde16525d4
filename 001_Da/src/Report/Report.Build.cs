using System;
using System.ComponentModel;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

// The report's missing parts: PeriodData's equivalence-relation equality, ReportDataVM's event and
// constructor, and the builder that turns an analysed dataset into the report (its table of contents,
// the project overview and one section per period).
namespace Da
{
    public static partial class Report
    {
        internal static bool equalsPeriodDataER(PeriodData _this, PeriodData that, Unit unitVar)
        {
            return _this.diffId == that.diffId
                && _this.reportSectionId == that.reportSectionId
                && _this.periodNumber == that.periodNumber
                && DateTime.Equals(_this.periodStart, that.periodStart)
                && DateTime.Equals(_this.periodFinish, that.periodFinish)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_this.rangeFragments, that.rangeFragments)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_this.targetActivityId, that.targetActivityId)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_this.nearCriticalThreshold, that.nearCriticalThreshold)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_this.activitySummaries, that.activitySummaries)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_this.vm, that.vm);
        }

        public partial class ReportDataVM
        {
            public ReportDataVM()
            {
                this.ev = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
                this.currentTransform = new ActivityTimelineTransform(0d, 1d, 0d, 1d);
                this.currentRange = emptyRange;
                this._tmpPeriodStart = DateTime.MinValue;
                this._tmpPeriodFinish = DateTime.MinValue;
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add { this.ev.Publish.AddHandler(value); }
                remove { this.ev.Publish.RemoveHandler(value); }
            }
        }

        /// <summary>
        /// The report of an analysed dataset: section 0 is the project overview, section i (1..n) the
        /// i-th period; the table of contents shows one row per section, the loaded one (the overview)
        /// with template 1.
        /// </summary>
        public static ReportData buildReportData(SuperListBoxController controller, string datasetName, DelayCalculation.PartitionedDataset partitioned)
        {
            var unifiedSchedule = partitioned.unified.schedule;
            DateTime baseDate = unifiedSchedule.cwt;
            TypedIndexArray<string> codes = unifiedSchedule.cwu.cwo;
            TypedIndexArray<string> names = unifiedSchedule.cwu.cwq;
            var parameters = partitioned.simulated.simulationParameters;
            FSharpValueOption<string> targetActivityId =
                parameters.target is SchedulingEngine.BackwardPassTarget.Activity target
                    ? FSharpValueOption<string>.NewValueSome(codes.rawArrayUnsafe[target.Item])
                    : FSharpValueOption<string>.ValueNone;
            FSharpValueOption<string> nearCriticalThreshold =
                parameters.nearCriticalMax > 0
                    ? FSharpValueOption<string>.NewValueSome((parameters.nearCriticalMax / 1440d).ToString("0.#") + "d")
                    : FSharpValueOption<string>.ValueNone;
            var diffs = partitioned.customized.diffs.rawArrayUnsafe;
            var simulations = partitioned.simulated.simulations.rawArrayUnsafe;
            var periodFragments = new TypedIndexArray<TextFragment[]>(ArrayModule.MapIndexed(
                FSharpFunc<int, FSharpFunc<Customization.CustomizedDiff, TextFragment[]>>.FromConverter(
                    idx => FSharpFunc<Customization.CustomizedDiff, TextFragment[]>.FromConverter(diff => buildRangeFragments(baseDate, idx, diff))),
                diffs));
            var vm = new ReportDataVM();
            var periods = new PeriodData[diffs.Length];
            for (int idx = 0; idx < diffs.Length; idx++)
            {
                periods[idx] = buildPeriodData(partitioned, baseDate, targetActivityId, nearCriticalThreshold, periodFragments, codes, names, vm, idx, diffs[idx]);
            }
            int baseTargetFinish = simulations.Length > 0 ? simulations[0].initialTargetFinish : 0;
            var intervals = new CurCumIntervalValues[simulations.Length];
            for (int idx = 0; idx < simulations.Length; idx++)
            {
                intervals[idx] = buildIntervalValues(partitioned, baseDate, targetActivityId, periodFragments, baseTargetFinish, idx, simulations[idx]);
            }
            var overview = new ProjectOverviewData(datasetName, new CurCumChartData(baseDate, baseTargetFinish, intervals));
            var sections = new LoadedReportSection[periods.Length + 1];
            var items = new SuperListBoxItem[periods.Length + 1];
            sections[0] = LoadedReportSection.ProjectOverview;
            items[0] = new SuperListBoxItem(0, overview, -1, 1, true, false, false, false, false);
            for (int idx = 0; idx < periods.Length; idx++)
            {
                sections[idx + 1] = LoadedReportSection.NewPeriod(idx);
                items[idx + 1] = new SuperListBoxItem(idx + 1, periods[idx], -1, 0, true, false, false, false, false);
            }
            controller.SetItems(items);
            return new ReportData(overview, new TypedIndexArray<PeriodData>(periods), 0, new TypedIndexArray<LoadedReportSection>(sections), MapModule.Empty<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>>(), vm);
        }
    }
}
