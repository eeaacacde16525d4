/*
 * Handles snapshots that failed to load, and defines the messages this part of the program sends
 * outward. HandleLoadErrors first picks out failures caused by a missing XER file. If there are
 * any, it groups them by xerNodeId, asks xerFileToRefresh for one replacement per group and passes
 * that list to refreshXerFiles. Otherwise it folds every failure through AddLoadError into the
 * model's dataErrors map as a (title, details) pair, recomputes node stats and returns an updated
 * model. ExternalMsg is a three-case union (CloseDialog, DatasetLoaded, ErrorOccurred) with
 * structural equality and hashing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FSharp.Control.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Da.DelayCalculation;

namespace Da
{
    public static partial class DatasetManagement
    {
        internal sealed partial class KeepUnremovedStorageError : OptimizedClosures.FSharpFunc<int, Tuple<string, string>, bool>
        {
            /// <summary>
            /// Two-argument predicate over map entries: an entry is kept only when its id is not in
            /// the removed set.
            /// </summary>
            [DebuggerNonUserCode]
            internal KeepUnremovedStorageError(HashSet<int> removedIds)
            {
                this.removedIds = removedIds;
            }

            /// <summary>
            /// The value is ignored and only the key decides. For example, with removedIds {3},
            /// entry 3 gives false and is dropped, while entry 5 gives true and is kept.
            /// </summary>
            public override bool Invoke(int id, Tuple<string, string> value)
            {
                return !removedIds.Contains(id);
            }
        }

        [Serializable]
        internal sealed class KeepUnremoved : OptimizedClosures.FSharpFunc<int, Tuple<string, string>, bool>
        {
            /// <summary>
            /// Holds a reference to the caller's set, so ids added to that set after construction
            /// affect later calls.
            /// </summary>
            public HashSet<int> removedIds;

            /// <summary>
            /// Same predicate as KeepUnremovedStorageError, in a serializable form that stores the
            /// set in a public field.
            /// </summary>
            [DebuggerNonUserCode]
            internal KeepUnremoved(HashSet<int> removedIds)
            {
                this.removedIds = removedIds;
            }

            public override bool Invoke(int id, Tuple<string, string> value)
            {
                return !removedIds.Contains(id);
            }
        }

        /// <summary>
        /// Task-builder step that refreshes the project's XER files without substituting any file
        /// paths.
        /// </summary>
        [Serializable]
        internal sealed class RefreshWithoutReplacements : FSharpFunc<Microsoft.FSharp.Core.Unit, TaskBuilder.Step<OpenProjectModel>>
        {
            public OpenProjectModel projectModel;

            [DebuggerNonUserCode]
            internal RefreshWithoutReplacements(OpenProjectModel projectModel)
            {
                this.projectModel = projectModel;
            }

            public override TaskBuilder.Step<OpenProjectModel> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // An empty replacement list means refreshXerFiles gets no new paths to apply.
                List<Tuple<int, string>> replacements = new List<Tuple<int, string>>();
                // NewReturnFrom hands the task from refreshXerFiles back to the builder, so that
                // task's model becomes the result of the whole step.
                return TaskBuilder.Step<OpenProjectModel>.NewReturnFrom(DatasetManagement.refreshXerFiles(replacements, projectModel));
            }
        }

        /// <summary>
        /// Chooser for Array.Choose that keeps only the snapshots whose failure is a parse error of
        /// kind FileNotFound.
        /// </summary>
        [Serializable]
        internal sealed class MissingFileSnapshot : FSharpFunc<Tuple<SnapshotToLoad, LoadFailure>, FSharpOption<SnapshotToLoad>>
        {
            [DebuggerNonUserCode]
            internal MissingFileSnapshot() { }

            internal static readonly MissingFileSnapshot Instance = new MissingFileSnapshot();

            public override FSharpOption<SnapshotToLoad> Invoke(Tuple<SnapshotToLoad, LoadFailure> tupledArg)
            {
                SnapshotToLoad snapshot = tupledArg.Item1;
                LoadFailure failure = tupledArg.Item2;
                // UsesUnsupportedFeatures, HasCycle and other parse errors all skip this branch
                // and yield None.
                if (failure is LoadFailure.ParseError)
                {
                    LoadFailure.ParseError parseError = (LoadFailure.ParseError)failure;
                    if (parseError.item is Primavera.XerParser.ParseScheduleError.FileNotFound)
                    {
                        return FSharpOption<SnapshotToLoad>.Some(snapshot);
                    }
                }
                // A null FSharpOption is F#'s None, so Choose drops this pair.
                return null;
            }
        }

        /// <summary>
        /// Grouping key for missing-file snapshots, so snapshots sharing one xerNodeId end up in
        /// the same group.
        /// </summary>
        [Serializable]
        internal sealed class SnapshotKey : FSharpFunc<SnapshotToLoad, int>
        {
            [DebuggerNonUserCode]
            internal SnapshotKey() { }

            internal static readonly SnapshotKey Instance = new SnapshotKey();

            public override int Invoke(SnapshotToLoad snap)
            {
                return snap.xerNodeId;
            }
        }

        [Serializable]
        internal sealed class FormatRest : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> applied;

            [DebuggerNonUserCode]
            internal FormatRest(FSharpFunc<string, string> applied)
            {
                this.applied = applied;
            }

            public override string Invoke(string second)
            {
                return applied.Invoke(second);
            }
        }

        /// <summary>
        /// Wraps a curried printf formatter. Invoke applies the first string, then returns a
        /// FormatRest waiting for the second, which lets InvokeFast supply both arguments in order.
        /// </summary>
        [Serializable]
        internal sealed class FormatCurried : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> format;

            [DebuggerNonUserCode]
            internal FormatCurried(FSharpFunc<string, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }

            public override FSharpFunc<string, string> Invoke(string first)
            {
                FSharpFunc<string, string> applied = format.Invoke(first);
                return new FormatRest(applied);
            }
        }

        /// <summary>
        /// Formats one activity as a bullet line. The two %P() holes are filled with act.Code and
        /// then act.Name, giving e.g. "• [A100] Pour slab".
        /// </summary>
        [Serializable]
        internal sealed class ActivityBullet : FSharpFunc<Primavera.Activity, string>
        {
            [DebuggerNonUserCode]
            internal ActivityBullet() { }

            internal static readonly ActivityBullet Instance = new ActivityBullet();

            public override string Invoke(Primavera.Activity act)
            {
                return PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, Tuple<string, string>>("• [%P()] %P()", new object[] { act.Code, act.Name }, null));
            }
        }

        /// <summary>
        /// Fold step that turns one failed snapshot into a (title, details) error and stores it
        /// under the snapshot's snapshotNodeId.
        /// </summary>
        [Serializable]
        internal sealed class AddLoadError : OptimizedClosures.FSharpFunc<FSharpMap<int, Tuple<string, string>>, Tuple<SnapshotToLoad, LoadFailure>, FSharpMap<int, Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal AddLoadError() { }

            internal static readonly AddLoadError Instance = new AddLoadError();

            public override FSharpMap<int, Tuple<string, string>> Invoke(FSharpMap<int, Tuple<string, string>> errors, Tuple<SnapshotToLoad, LoadFailure> tupledArg)
            {
                SnapshotToLoad snapshot = tupledArg.Item1;
                LoadFailure failure = tupledArg.Item2;
                int snapshotId = snapshot.snapshotNodeId;
                Tuple<string, string> error;
                // The first two cases are tested by type; anything else is treated as a ParseError
                // by the cast below.
                if (failure is LoadFailure.UsesUnsupportedFeatures)
                {
                    // The title and details come entirely from unsupportedFeaturesError.
                    error = DatasetManagement.unsupportedFeaturesError(failure, null);
                }
                else if (failure is LoadFailure.HasCycle)
                {
                    LoadFailure.HasCycle cycle = (LoadFailure.HasCycle)failure;
                    Primavera.Activity[] activities = cycle.item;
                    // Details are a header line followed by one bullet per activity in the cycle.
                    // For activities A1 "Start" and A2 "Finish" this gives "An example cycle:\n•
                    // [A1] Start\n• [A2] Finish".
                    string details = "An example cycle:\n" + string.Join<string>('\n', SeqModule.Map<Primavera.Activity, string>(ActivityBullet.Instance, activities));
                    // The title has no placeholders, so the argument array is empty.
                    error = new Tuple<string, string>(PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, Microsoft.FSharp.Core.Unit>("The schedule contains at least one activity cycle (circular relationships); please review and correct in P6", new object[0], null)), details);
                }
                else
                {
                    LoadFailure.ParseError parseError = (LoadFailure.ParseError)failure;
                    Primavera.XerParser.ParseScheduleError scheduleError = parseError.item;
                    // Parse errors are split into three kinds: bad calendar data, unknown
                    // exceptions, and missing files.
                    if (scheduleError is Primavera.XerParser.ParseScheduleError.BadCalendarData)
                    {
                        Primavera.XerParser.ParseScheduleError.BadCalendarData badCalendar = (Primavera.XerParser.ParseScheduleError.BadCalendarData)scheduleError;
                        Exception ex = badCalendar.Item2;
                        string calendarName = badCalendar.calendarName;
                        string title = "Couldn't read file";
                        // With calendarName "Standard" and message "Bad token", the details read
                        // "The data for calendar 'Standard' could not be read: Bad token".
                        FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Microsoft.FSharp.Core.Unit, string, string, Tuple<string, string>>("The data for calendar '%s' could not be read: %s"));
                        // InvokeFast applies the calendar name first, then the exception message,
                        // matching the order of the two %s holes.
                        error = new Tuple<string, string>(title, FSharpFunc<string, string>.InvokeFast<string>(new FormatCurried(format), calendarName, ex.Message));
                    }
                    else if (scheduleError is Primavera.XerParser.ParseScheduleError.Unknown)
                    {
                        Primavera.XerParser.ParseScheduleError.Unknown unknown = (Primavera.XerParser.ParseScheduleError.Unknown)scheduleError;
                        Exception ex = unknown.Item;
                        // Only the exception message reaches the user; the exception type and
                        // stack are not kept.
                        error = new Tuple<string, string>("Couldn't read file", ex.Message);
                    }
                    else
                    {
                        Primavera.XerParser.ParseScheduleError.FileNotFound notFound = (Primavera.XerParser.ParseScheduleError.FileNotFound)scheduleError;
                        FileNotFoundException ex = notFound.Item;
                        error = new Tuple<string, string>("File not found", ex.Message);
                    }
                }
                // FSharpMap.Add returns a new map and replaces any existing entry with the same
                // key. A snapshot's newest error therefore overwrites an older one, including one
                // already in dataErrors.
                return errors.Add(snapshotId, error);
            }
        }

        /// <summary>
        /// Task-builder step run after loading: it either retries with located replacement files or
        /// records the failures in the model.
        /// </summary>
        [Serializable]
        internal sealed class HandleLoadErrors : FSharpFunc<Microsoft.FSharp.Core.Unit, TaskBuilder.Step<OpenProjectModel>>
        {
            public Tuple<SnapshotToLoad, LoadFailure>[] snapshotErrors;
            public OpenProjectModel projectModel;

            [DebuggerNonUserCode]
            internal HandleLoadErrors(Tuple<SnapshotToLoad, LoadFailure>[] snapshotErrors, OpenProjectModel projectModel)
            {
                this.snapshotErrors = snapshotErrors;
                this.projectModel = projectModel;
            }

            public override TaskBuilder.Step<OpenProjectModel> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Keeps only the snapshots whose XER file was not found, preserving their order in
                // snapshotErrors.
                SnapshotToLoad[] missing = ArrayModule.Choose<Tuple<SnapshotToLoad, LoadFailure>, SnapshotToLoad>(MissingFileSnapshot.Instance, snapshotErrors);
                Tuple<int, string>[] replacements;
                // Missing files take priority. On this path none of the failures, missing-file or
                // otherwise, are added to dataErrors.
                if (missing.Length > 0)
                {
                    // For snapshots with xerNodeId 7, 7 and 9, this yields two groups: (7, [first,
                    // second]) and (9, [third]).
                    Tuple<int, SnapshotToLoad[]>[] groups = ArrayModule.GroupBy<SnapshotToLoad, int>(SnapshotKey.Instance, missing);
                    Tuple<int, string>[] located = new Tuple<int, string>[groups.Length];
                    int index = 0;
                    // Fills located with one (id, path) pair per group, in the same order as
                    // groups.
                    while (index < located.Length)
                    {
                        Tuple<int, SnapshotToLoad[]> group = groups[index];
                        located[index] = DatasetManagement.xerFileToRefresh(group.Item1, group.Item2);
                        index = index + 1;
                    }
                    replacements = located;
                    // The refresh task's model becomes the result of this step.
                    return TaskBuilder.Step<OpenProjectModel>.NewReturnFrom(DatasetManagement.refreshXerFiles(replacements, projectModel));
                }
                else
                {
                    // The fold starts from the existing dataErrors, so earlier errors stay unless
                    // a failure for the same snapshot id replaces them.
                    FSharpMap<int, Tuple<string, string>> errors = ArrayModule.Fold<Tuple<SnapshotToLoad, LoadFailure>, FSharpMap<int, Tuple<string, string>>>(AddLoadError.Instance, projectModel.dataErrors, snapshotErrors);
                    // Stats are recomputed from the nodes, the unchanged storageErrors and the new
                    // data-error map.
                    NodeStats stats = DatasetManagement.getNodeStats<Tuple<string, string>, Tuple<string, string>>(projectModel.rootNodes, projectModel.inactiveNodes, projectModel.storageErrors, errors);
                    // The new model copies every field except dataErrors and stats. NewReturn
                    // makes it the immediate result, with no further task to await.
                    return TaskBuilder.Step<OpenProjectModel>.NewReturn(new OpenProjectModel(projectModel.rootNodes, projectModel.inactiveNodes, projectModel.nextNodeId, projectModel.storageErrors, errors, projectModel.hasNameBeenEdited, projectModel.analysisSetName, projectModel.isBusy, projectModel.isQuickLoadRequested, projectModel.processingMessage, stats, projectModel.storedDatasets, projectModel.selectedStoredDatasetIdx));
                }
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class ExternalMsg : IEquatable<ExternalMsg>, IStructuralEquatable
        {
            /// <summary>
            /// Single shared CloseDialog instance, so every CloseDialog value is the same object.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly ExternalMsg _unique_CloseDialog = new _CloseDialog();

            [DebuggerNonUserCode]
            internal ExternalMsg() { }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static ExternalMsg CloseDialog
            {
                // Case 0; returns the shared instance instead of allocating a new one.
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_CloseDialog;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsCloseDialog
            {
                [DebuggerNonUserCode]
                get
                {
                    // The case is decided by runtime type, not by a stored tag field.
                    return (((object)this) is _CloseDialog);
                }
            }

            /// <summary>
            /// Case 1, carrying a dataset name and the loaded dataset.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static ExternalMsg NewDatasetLoaded(string _datasetName, LoadedDataset item2)
            {
                return new DatasetLoaded(_datasetName, item2);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsDatasetLoaded
            {
                [DebuggerNonUserCode]
                get
                {
                    return (((object)this) is DatasetLoaded);
                }
            }

            /// <summary>
            /// Case 2, carrying the exception that occurred.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static ExternalMsg NewErrorOccurred(Exception item)
            {
                return new ErrorOccurred(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsErrorOccurred
            {
                [DebuggerNonUserCode]
                get
                {
                    return (((object)this) is ErrorOccurred);
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    // Maps the runtime type to a case number: ErrorOccurred 2, DatasetLoaded 1,
                    // and anything else 0 (CloseDialog).
                    int a;
                    if (((object)this) is ErrorOccurred)
                    {
                        a = 2;
                    }
                    else if (((object)this) is DatasetLoaded)
                    {
                        a = 1;
                    }
                    else
                    {
                        a = 0;
                    }
                    return a;
                }
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Debugger display uses F#'s structured %A formatting with a precision of 8.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ExternalMsg, string>>(new PrintfFormat<FSharpFunc<ExternalMsg, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                // Uses F#'s structured printing, which shows the case name and its fields.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ExternalMsg, string>>(new PrintfFormat<FSharpFunc<ExternalMsg, string>, Microsoft.FSharp.Core.Unit, string, string, ExternalMsg>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Hashes the case number together with the case's fields, using the same mixing step
            /// each time: seed = -1640531527 + (fieldHash + (seed &lt;&lt; 6) + (seed &gt;&gt; 2)).
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (((object)this) != null)
                {
                    int a = 0;
                    ExternalMsg b = (ExternalMsg)this;
                    if (((object)b) is DatasetLoaded)
                    {
                        DatasetLoaded d = (DatasetLoaded)(object)this;
                        a = 1;
                        // Starting from seed 1, 1 << 6 is 64 and 1 >> 2 is 0, so this gives
                        // -1640531527 + (item2 hash + 64).
                        a = ((-1640531527) + (d.item2.GetHashCode(comp) + ((a << 6) + (a >> 2))));
                        // A null name contributes 0. The name uses its own GetHashCode rather than
                        // comp, while item2 is hashed with comp.
                        int i = ((-1640531527) + (((d._datasetName != null) ? ((object)d._datasetName).GetHashCode() : 0) + ((a << 6) + (a >> 2))));
                        return i;
                    }
                    else if (((object)b) is ErrorOccurred)
                    {
                        ErrorOccurred f = (ErrorOccurred)(object)this;
                        a = 2;
                        // Starting from seed 2, 2 << 6 is 128, so the result is -1640531527 +
                        // (exception hash + 128). The exception is hashed through comp.
                        a = ((-1640531527) + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, f.item) + ((a << 6) + (a >> 2))));
                        return a;
                    }
                    // Only CloseDialog reaches here; it has no fields, so its hash is just its
                    // case number, 0.
                    ExternalMsg c = (ExternalMsg)this;
                    int g;
                    if (((object)c) is ErrorOccurred)
                    {
                        g = 2;
                    }
                    else if (((object)c) is DatasetLoaded)
                    {
                        g = 1;
                    }
                    else
                    {
                        g = 0;
                    }
                    return g;
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                // Uses F#'s default generic equality comparer, so plain hashing agrees with the
                // comparer-based overload.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Values with different case numbers are never equal. Same cases then compare their
            /// fields, with comp applied to item2 and to the exception.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (((object)this) != null)
                {
                    ExternalMsg a = obj as ExternalMsg;
                    if (((object)a) != null)
                    {
                        int b;
                        ExternalMsg c = (ExternalMsg)this;
                        if (((object)c) is ErrorOccurred)
                        {
                            b = 2;
                        }
                        else if (((object)c) is DatasetLoaded)
                        {
                            b = 1;
                        }
                        else
                        {
                            b = 0;
                        }
                        int d;
                        ExternalMsg e = a;
                        if (((object)e) is ErrorOccurred)
                        {
                            d = 2;
                        }
                        else if (((object)e) is DatasetLoaded)
                        {
                            d = 1;
                        }
                        else
                        {
                            d = 0;
                        }
                        if (b == d)
                        {
                            ExternalMsg f = (ExternalMsg)this;
                            if (((object)f) is DatasetLoaded)
                            {
                                DatasetLoaded g = (DatasetLoaded)(object)this;
                                DatasetLoaded i = (DatasetLoaded)(object)a;
                                // The static string.Equals compares ordinally and treats two null
                                // names as equal.
                                if (string.Equals(g._datasetName, i._datasetName))
                                {
                                    return g.item2.Equals((object)i.item2, comp);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else if (((object)f) is ErrorOccurred)
                            {
                                ErrorOccurred r = (ErrorOccurred)(object)this;
                                ErrorOccurred s = (ErrorOccurred)(object)a;
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, r.item, s.item);
                            }
                            else
                            {
                                // Both values are CloseDialog, which carries no data.
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(((object)obj) != null);
                }
            }

            /// <summary>
            /// Same comparison as the comparer overload, but item2 uses its own Equals and the
            /// exceptions use F#'s equivalence-relation equality.
            /// </summary>
            public bool Equals(ExternalMsg obj)
            {
                if (((object)this) != null)
                {
                    if (((object)obj) != null)
                    {
                        int a;
                        ExternalMsg b = (ExternalMsg)this;
                        if (((object)b) is ErrorOccurred)
                        {
                            a = 2;
                        }
                        else if (((object)b) is DatasetLoaded)
                        {
                            a = 1;
                        }
                        else
                        {
                            a = 0;
                        }
                        int c;
                        ExternalMsg d = (ExternalMsg)obj;
                        if (((object)d) is ErrorOccurred)
                        {
                            c = 2;
                        }
                        else if (((object)d) is DatasetLoaded)
                        {
                            c = 1;
                        }
                        else
                        {
                            c = 0;
                        }
                        if (a == c)
                        {
                            ExternalMsg e = (ExternalMsg)this;
                            if (((object)e) is DatasetLoaded)
                            {
                                DatasetLoaded f = (DatasetLoaded)(object)this;
                                DatasetLoaded g = (DatasetLoaded)(object)obj;
                                if (string.Equals(f._datasetName, g._datasetName))
                                {
                                    return f.item2.Equals(g.item2);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else if (((object)e) is ErrorOccurred)
                            {
                                ErrorOccurred i = (ErrorOccurred)(object)this;
                                ErrorOccurred m = (ErrorOccurred)(object)obj;
                                // Compares the two exceptions with F#'s generic equality, which
                                // for exception objects normally falls back to their own Equals.
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Exception>(i.item, m.item);
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(((object)obj) != null);
                }
            }

            /// <summary>
            /// A null argument or any non-ExternalMsg object is unequal to any ExternalMsg.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                ExternalMsg a = obj as ExternalMsg;
                if (((object)a) != null)
                {
                    return Equals(a);
                }
                return false;
            }

            /// <summary>
            /// Data-less subclass behind the shared CloseDialog instance.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _CloseDialog : ExternalMsg
            {
                [DebuggerNonUserCode]
                internal _CloseDialog() { }
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public partial class DatasetLoaded : ExternalMsg
            {
                /// <summary>
                /// Name of the dataset; equality compares it ordinally and hashing allows it to be
                /// null.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _datasetName;
                /// <summary>
                /// The loaded dataset, compared and hashed through its own structural Equals and
                /// GetHashCode.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly LoadedDataset item2;

                [DebuggerNonUserCode]
                internal DatasetLoaded(string _datasetName, LoadedDataset item2)
                {
                    this._datasetName = _datasetName;
                    this.item2 = item2;
                }
            }
        }
    }
}
