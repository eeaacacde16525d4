using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Da;
using Da.Shared;
using Microsoft.FSharp.Core;
using Xunit;
using static Da.DatasetManagement;

namespace Da.Tests
{
    /// <summary>The open-project dialog, driven through its update with XER files and a data folder made in a temporary folder.</summary>
    public sealed class OpenProjectTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "dm-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Types.ApplicationContext appCtx;

        public OpenProjectTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "data"));
            // The context's other fields (app manager, main window) are WPF-side and unused by the dialog's jobs.
            appCtx = (Types.ApplicationContext)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Types.ApplicationContext));
            typeof(Types.ApplicationContext).GetField("_dataDir", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(appCtx, Path.Combine(root, "data"));
        }

        public void Dispose() => Directory.Delete(root, true);

        /// <summary>An XER file holding one project per (id, data date): two tasks, finish to start, on a 5-day calendar.</summary>
        private string Xer(string relativePath, params (string id, string dataDate)[] projects)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var lines = new System.Collections.Generic.List<string>
            {
                "ERMHDR\t19.12\t2024-01-09\tProject\tADMIN\tadmin\tdb\tProject Management\tUSD",
                "%T\tPROJECT",
                "%F\tproj_id\tproj_short_name\tclndr_id\tplan_start_date\tscd_end_date\tlast_recalc_date\texport_flag",
            };
            for (int i = 0; i < projects.Length; i++)
                lines.Add($"%R\t{i + 1}\t{projects[i].id}\t1\t2024-01-01 08:00\t\t{projects[i].dataDate} 08:00\tY");
            lines.Add("%T\tSCHEDOPTIONS");
            lines.Add("%F\tschedoptions_id\tproj_id\tsched_outer_depend_type\tsched_lag_early_start_flag\tsched_retained_logic\tsched_progress_override\tsched_calendar_on_relationship_lag");
            for (int i = 0; i < projects.Length; i++)
                lines.Add($"%R\t{i + 1}\t{i + 1}\tSD_Both\tY\tY\tN\trcal_Predecessor");
            lines.Add("%T\tCALENDAR");
            lines.Add("%F\tclndr_id\tdefault_flag\tclndr_name\tproj_id\tbase_clndr_id\tclndr_type\tday_hr_cnt\tclndr_data");
            lines.Add("%R\t1\tY\tStandard\t\t\tCA_Base\t8\t(0||CalendarData()((0||DaysOfWeek()((0||1()())(0||2()((0||0(s|08:00|f|16:00)())))(0||3()((0||0(s|08:00|f|16:00)())))(0||4()((0||0(s|08:00|f|16:00)())))(0||5()((0||0(s|08:00|f|16:00)())))(0||6()((0||0(s|08:00|f|16:00)())))(0||7()())))))");
            lines.Add("%T\tPROJWBS");
            lines.Add("%F\twbs_id\tproj_id\tseq_num\tproj_node_flag\twbs_short_name\twbs_name\tparent_wbs_id");
            for (int i = 0; i < projects.Length; i++)
                lines.Add($"%R\t{100 + i}\t{i + 1}\t0\tY\t{projects[i].id}\t{projects[i].id}\t");
            lines.Add("%T\tTASK");
            lines.Add("%F\ttask_id\tproj_id\twbs_id\tclndr_id\ttask_type\tstatus_code\ttask_code\ttask_name\tremain_drtn_hr_cnt");
            for (int i = 0; i < projects.Length; i++)
            {
                lines.Add($"%R\t{1000 + 10 * i}\t{i + 1}\t{100 + i}\t1\tTT_Task\tTK_NotStart\tA1000\tDesign\t16");
                lines.Add($"%R\t{1001 + 10 * i}\t{i + 1}\t{100 + i}\t1\tTT_Task\tTK_NotStart\tA1010\tBuild\t24");
            }
            lines.Add("%T\tTASKPRED");
            lines.Add("%F\ttask_pred_id\ttask_id\tpred_task_id\tproj_id\tpred_proj_id\tpred_type\tlag_hr_cnt");
            for (int i = 0; i < projects.Length; i++)
                lines.Add($"%R\t{i + 1}\t{1001 + 10 * i}\t{1000 + 10 * i}\t{i + 1}\t{i + 1}\tPR_FS\t0");
            lines.Add("%E");
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>Runs msg through update, then every message its commands send, until none is pending; External messages are collected, not updated.</summary>
        private (OpenProjectModel model, ExternalMsg[] externals) Run(OpenProjectModel model, params Msg[] msgs)
        {
            var queue = new BlockingCollection<Msg>();
            var externals = new System.Collections.Generic.List<ExternalMsg>();
            int pending = 0;
            foreach (Msg msg in msgs)
            {
                queue.Add(msg);
                pending++;
                while (pending > 0)
                {
                    Assert.True(queue.TryTake(out Msg next, TimeSpan.FromSeconds(30)), "a command sent no message");
                    pending--;
                    if (next is Msg.External external)
                    {
                        externals.Add(external.Item);
                        continue;
                    }
                    var (updated, cmd) = update(appCtx, next, model, null);
                    model = updated;
                    foreach (var sub in cmd)
                    {
                        pending++;
                        sub.Invoke(FuncConvert.FromAction<Msg>(queue.Add));
                    }
                }
            }
            return (model, externals.ToArray());
        }

        private static OpenedSnapshot[] Snapshots(OpenProjectModel model) =>
            model.rootNodes.SelectMany(AllSnapshots).ToArray();

        private static System.Collections.Generic.IEnumerable<OpenedSnapshot> AllSnapshots(IOpenedDatasetNode node) =>
            node is OpenedFolder folder ? folder.subNodes.SelectMany(AllSnapshots) : ((OpenedXerFile)node).snapshots;

        [Fact]
        public void AddingAFolderListsItsSnapshotsByDataDate_AndAnExcludedSnapshotIsNotLoaded()
        {
            Xer("updates/a.xer", ("FEB", "2024-02-01"), ("JAN", "2024-01-01"));
            Xer("updates/later/b.xer", ("MAR", "2024-03-01"));

            var (model, externals) = Run(emptyOpenProjectModel, Msg.NewDropFiles(new[] { Path.Combine(root, "updates") }));

            Assert.Empty(externals);
            var folder = Assert.IsType<OpenedFolder>(Assert.Single(model.rootNodes));
            Assert.Equal(new[] { "a.xer", "later" }, folder.subNodes.Select(nodeLabel));
            Assert.Equal(new[] { "JAN", "FEB", "MAR" }, Snapshots(model).Select(s => s.info.ProjectId));
            Assert.Equal(3, getSnapshotsToLoad(model).Length);

            OpenedSnapshot feb = Snapshots(model)[1];
            (model, _) = Run(model, Msg.NewSetSnapshotIsActive(feb.id, false));

            Assert.Equal(new[] { "JAN", "MAR" }, getSnapshotsToLoad(model).Select(s => s.projectInfo.ProjectId));
            Assert.Equal(2, model.nodeStats.numActiveSnapshots);
        }

        [Fact]
        public void ASubfolderWhoseFilesAllCantBeReadIsRemovable_HoweverManyItHolds()
        {
            Xer("updates/u1.xer", ("JOB", "2024-01-01"));
            foreach (string bad in new[] { "one/a.xer", "two/a.xer", "two/b.xer" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, "updates", bad)));
                File.WriteAllText(Path.Combine(root, "updates", bad), "not an XER file");
            }

            var (model, _) = Run(emptyOpenProjectModel, Msg.NewDropFiles(new[] { Path.Combine(root, "updates") }));

            var folders = Assert.IsType<OpenedFolder>(Assert.Single(model.rootNodes)).subNodes.OfType<OpenedFolder>().ToArray();
            Assert.Equal(new[] { "one", "two" }, folders.Select(nodeLabel));
            Assert.All(folders, folder => Assert.Contains(folder.id, model.nodeStats.removableNodes));
        }

        [Fact]
        public void NodeStatsFlagOnlySharedDataDates_TrimTheNameSuggestion_AndSurviveAnEmptyTree()
        {
            Xer("plant_a.xer", ("Plant_A", "2024-01-01"), ("Plant_B", "2024-02-01"));
            string c = Xer("plant_c.xer", ("Plant_C", "2024-02-01"));

            var (model, _) = Run(emptyOpenProjectModel, Msg.NewDropFiles(new[] { Path.Combine(root, "plant_a.xer"), c }));

            var byId = Snapshots(model).ToDictionary(s => s.info.ProjectId, s => s.id);
            Assert.Equal(new[] { byId["Plant_B"], byId["Plant_C"] }.OrderBy(i => i), model.nodeStats.snapshotsWithDuplicateDataDates.OrderBy(i => i));
            Assert.Equal("Plant", model.analysisSetName);

            foreach (IOpenedDatasetNode rootNode in model.rootNodes)
                (model, _) = Run(model, Msg.NewRemoveNode(rootNode.Id));

            Assert.Empty(model.rootNodes);
            Assert.Equal(0, model.nodeStats.numActiveSnapshots);
            Assert.Equal("[New Analysis Set]", model.analysisSetName);
        }

        [Fact]
        public void LoadingTwoSnapshotsGivesDatasetLoaded_AndLoadingOneGivesTheError()
        {
            Xer("updates/u1.xer", ("JOB", "2024-01-01"));
            Xer("updates/u2.xer", ("JOB", "2024-02-01"));
            var (model, _) = Run(emptyOpenProjectModel, Msg.NewDropFiles(new[] { Path.Combine(root, "updates") }));

            var (_, externals) = Run(model, Msg.LoadDataset);

            var loaded = Assert.IsType<ExternalMsg.DatasetLoaded>(Assert.Single(externals));
            Assert.Equal("JOB", loaded.datasetName);
            Assert.NotNull(loaded.Item2);

            (_, externals) = Run(model, Msg.NewSetSnapshotIsActive(Snapshots(model)[0].id, false), Msg.LoadDataset);

            Assert.IsType<ExternalMsg.ErrorOccurred>(Assert.Single(externals));
        }

        [Fact]
        public void AQuickLoadAskedForWhileFilesAreAddedRunsOnceTheyAre()
        {
            Xer("updates/u1.xer", ("JOB", "2024-01-01"));
            Xer("updates/u2.xer", ("JOB", "2024-02-01"));
            Run(Run(emptyOpenProjectModel, Msg.NewDropFiles(new[] { Path.Combine(root, "updates") })).model, Msg.LoadDataset);
            var (reopened, _) = Run(emptyOpenProjectModel, Msg.LoadDialog);

            var (adding, cmd) = update(appCtx, Msg.NewDropFiles(new[] { Xer("more/u3.xer", ("JOB", "2024-03-01")) }), reopened, null);
            var (waiting, _) = update(appCtx, Msg.RequestQuickLoad, adding, null);
            var completed = new BlockingCollection<Msg>();
            foreach (var sub in cmd)
                sub.Invoke(FuncConvert.FromAction<Msg>(completed.Add));
            Assert.True(completed.TryTake(out Msg added, TimeSpan.FromSeconds(30)));

            var (_, externals) = Run(waiting, added);

            Assert.IsType<ExternalMsg.DatasetLoaded>(Assert.Single(externals));
        }

        [Fact]
        public void ALoadedSetIsStored_ListedOnReopening_Renamed_ReopenedWithItsFiles_AndArchived()
        {
            Xer("updates/u1.xer", ("JOB", "2024-01-01"));
            Xer("updates/u2.xer", ("JOB", "2024-02-01"));
            Xer("updates/u3.xer", ("JOB", "2024-03-01"));
            var (model, _) = Run(emptyOpenProjectModel, Msg.NewDropFiles(new[] { Path.Combine(root, "updates") }));
            int excluded = Snapshots(model)[1].id;
            (model, _) = Run(model, Msg.NewSetSnapshotIsActive(excluded, false), Msg.LoadDataset);

            string stored = Assert.Single(Directory.GetDirectories(Path.Combine(root, "data"), "dataset_*"));
            Assert.True(File.Exists(Path.Combine(stored, "info")) && File.Exists(Path.Combine(stored, "files")));

            var (reopened, _) = Run(emptyOpenProjectModel, Msg.LoadDialog);

            Assert.Equal("JOB", Assert.Single(reopened.storedDatasets).name);
            Assert.Equal(0, reopened.selectedStoredDatasetIdx.Value);
            Assert.Equal(new[] { "2024-01-01", "2024-03-01" }, getSnapshotsToLoad(reopened).Select(s => s.projectInfo.DataDate.ToString("yyyy-MM-dd")));
            Assert.Equal(3, Snapshots(reopened).Length);

            var (_, closing) = Run(reopened, Msg.NewUpdateAnalysisSetName("Renamed"), Msg.CancelDialog);
            Assert.True(Assert.Single(closing).IsCloseDialog);
            (reopened, _) = Run(emptyOpenProjectModel, Msg.LoadDialog);
            Assert.Equal("Renamed", reopened.analysisSetName);
            Assert.Equal("Renamed", Assert.Single(reopened.storedDatasets).name);

            OpenProjectModel archived = Persistence.archiveStoredDataset(appCtx.dataDir, 0, reopened).Result;
            (model, _) = Run(reopened, Msg.NewRemoveStoredDatasetCompleted(archived));

            Assert.Empty(model.storedDatasets);
            Assert.Null(model.selectedStoredDatasetIdx);
            Assert.Empty(Directory.GetDirectories(Path.Combine(root, "data"), "dataset_*"));
            Assert.Single(Directory.GetDirectories(Path.Combine(root, "data"), "archive_*"));
            Assert.Empty(Run(emptyOpenProjectModel, Msg.LoadDialog).model.storedDatasets);
        }

        [Fact]
        public void AStoredFileThatIsGoneComesBackMarkedNotFound()
        {
            Xer("updates/u1.xer", ("JOB", "2024-01-01"));
            Xer("updates/u2.xer", ("JOB", "2024-02-01"));
            string gone = Xer("updates/u3.xer", ("JOB", "2024-03-01"));
            var (model, _) = Run(emptyOpenProjectModel, Msg.NewDropFiles(new[] { Path.Combine(root, "updates") }));
            Run(model, Msg.LoadDataset);
            File.Delete(gone);

            var (reopened, _) = Run(emptyOpenProjectModel, Msg.LoadDialog);

            var folder = Assert.IsType<OpenedFolder>(Assert.Single(reopened.rootNodes));
            var file = Assert.IsType<OpenedXerFile>(folder.subNodes.Single(n => nodeLabel(n) == "u3.xer"));
            Assert.Equal(fileNotFoundMsgs, reopened.storageErrors[file.id]);
            Assert.Equal(1, reopened.nodeStats.numActiveNodesWithStorageErrors);
            Assert.Equal(2, getSnapshotsToLoad(reopened).Length);
        }
    }
}
