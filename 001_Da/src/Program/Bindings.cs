using System;
using Da.Shared;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// The main window's bindings, from the closures Program/Bindings.Closures.cs holds: title, the open-project
        /// dialog (a window of its own), the two list controllers, the dataset's bindings while a
        /// dataset is held, the progress display and its Cancel, the screen and the menu commands.
        /// </summary>
        public static FSharpList<Binding<Model, Msg>> bindings()
        {
            static Binding<Model, Msg> oneWay<T>(string name, FSharpFunc<Model, T> get) =>
                Binding.oneWay<Model, T, Msg>(get).Invoke(name);
            static Binding<Model, Msg> cmd(string name, FSharpFunc<Model, Msg> exec, FSharpFunc<Model, bool> canExec = null) =>
                Binding.cmd<Model, Msg>(exec, canExec).Invoke(name);

            return ListModule.OfArray(new[]
            {
                oneWay("Title", FuncConvert.FromFunc((Model m) => m.title)),
                Binding.subModelWin<Model, DatasetManagement.OpenProjectModel, DatasetManagement.Msg, Msg, Da.Views.OpenProjectWindow>(
                    FuncConvert.FromFunc<Model, WindowState<DatasetManagement.OpenProjectModel>>(OpenProjectWindow),
                    WrapDatasetManagementMsg.Instance, DatasetManagementBindings.Instance, CreateOpenProjectWindow.Instance).Invoke("OpenProjectWindow"),
                oneWay("TimelineListController", GetFirstListController.Instance),
                oneWay("ReportTableOfContentsListController", GetSecondListController.Instance),
                oneWay("HasDataset", HasAnnotations.Instance),
                Binding.subModelOpt<Model, Annotations.SimulationModel, Msg>(GetAnnotations.Instance, DatasetBindingsFactory.Instance).Invoke("Dataset"),
                oneWay("IsProcessing", IsProcessing.Instance),
                Binding.oneWayOpt<Model, string, Msg>(GetSimpleMessage.Instance).Invoke("SimpleMessage"),
                Binding.oneWayOpt<Model, CalculationProgressVM, Msg>(GetCalculationProgress.Instance).Invoke("CalculationProgress"),
                cmd("CancelCurrentSession", CancelCurrentSession.Instance),
                oneWay("CanOpenDataset", IsIdleOnManualDatasets.Instance),
                cmd("OpenDataset", FuncConvert.FromFunc((Model m) => Msg.OpenDataset), CanProcess.Instance),
                cmd("ManageLicense", FuncConvert.FromFunc((Model m) => Msg.ManageLicense), CanProcess.Instance),
                cmd("ChangeReportingSetting", ChangeReportingSettingMsg.Instance),
                cmd("FlushLogs", FlushLogsMsg.Instance),
                cmd("Exit", ExitMsg.Instance),
                Binding.twoWay<Model, Screen, Msg>(FuncConvert.FromFunc<Model, Screen>(SelectedScreen),
                    FuncConvert.FromFunc<Screen, Model, Msg>(SelectScreen)).Invoke("Screen"),
                oneWay("IsNetworkScreenEnabled", FuncConvert.FromFunc((Model m) => m.isNetworkScreenEnabled)),
            });
        }
    }
}
