/*
 * Reads the loaded report section for the report view. The annotations keep an array of sections
 * and the index of the loaded one. A Period section carries an index into a separate periods
 * array, while every other section shares the single overview. Navigation requests become a
 * GoToReportSection message only while nothing is processing.
 */
using Da.Shared;
using Microsoft.FSharp.Core;
using System;
using UtilFs.Collections;

namespace Da
{
    public static partial class Program
    {
        public static Report.ReportData reportData(Model model, Annotations.SimulationModel annotations) {
            return annotations.reportView;
        }

        public static ReportSectionType currentReportSectionType(Model model, Annotations.SimulationModel annotations) {
            TypedIndexArray<Report.LoadedReportSection> sections = annotations.reportView.sections;
            int current = annotations.reportView.loadedSection;
            // Looks the loaded section up by its stored index; only the Period case is told apart.
            if (sections.rawArrayUnsafe[current] is Report.LoadedReportSection.Period) {
                return ReportSectionType.Period;
            }
            return ReportSectionType.NotPeriod;
        }

        /// <summary>
        /// The data of the current report section: its period data, or else the non-period data.
        /// </summary>
        public static object currentReportSectionData(Model model, Annotations.SimulationModel annotations) {
            TypedIndexArray<Report.LoadedReportSection> sections = annotations.reportView.sections;
            Report.LoadedReportSection section = sections.rawArrayUnsafe[annotations.reportView.loadedSection];
            if (section is Report.LoadedReportSection.Period period) {
                TypedIndexArray<Report.PeriodData> periods = annotations.reportView.periods;
                // The Period's Item picks the period: a section Period 3 returns periods[3].
                return periods.rawArrayUnsafe[period.Item];
            }
            return annotations.reportView.overview;
        }

        public static FSharpValueOption<Msg> goToReportSection(object param, Model model, Annotations.SimulationModel annotations) {
            // The section index is passed on as given.
            if (param is int section && model.processingDisplay.Equals(ProcessingDisplay.NoProcessing)) {
                return FSharpValueOption<Msg>.NewValueSome(Msg.NewGoToReportSection(section));
            }
            return FSharpValueOption<Msg>.ValueNone;
        }
    }
}
