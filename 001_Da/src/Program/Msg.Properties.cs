/*
 * Defines the later cases of the message type, tags 21 through 41. Cases without data are exposed
 * as static properties that return a shared instance. Cases with data have New* factories that
 * build a nested subclass wrapping the arguments. Each Is* test compares the single Tag value
 * against that case's fixed number. ToString turns the case back into its name by finding which
 * Is* test holds.
 */
using System;
using Microsoft.FSharp.Core;

namespace Da {
public static partial class Program {
    public partial class Msg {
        /// <summary>
        /// Returns a stored instance rather than building a new one, so every StartNearCriticalEdit
        /// message is the same object and tests by Tag or by reference agree.
        /// </summary>
        public static Msg StartNearCriticalEdit { get { return _unique_StartNearCriticalEdit; } }
        public bool IsStartNearCriticalEdit { get { return Tag == 21; } }
        /// <summary>
        /// The numeric payload is stored unchecked; the matching IsEditNearCritical test relies
        /// only on the subclass setting Tag to 22.
        /// </summary>
        public static Msg NewEditNearCritical(double item) {
            return new Msg.EditNearCritical(item);
        }
        public bool IsEditNearCritical { get { return Tag == 22; } }
        public static Msg CancelNearCriticalEdit { get { return _unique_CancelNearCriticalEdit; } }
        public bool IsCancelNearCriticalEdit { get { return Tag == 23; } }
        public static Msg SubmitNearCriticalEdit { get { return _unique_SubmitNearCriticalEdit; } }
        public bool IsSubmitNearCriticalEdit { get { return Tag == 24; } }
        public static Msg ClearNearCritical { get { return _unique_ClearNearCritical; } }
        public bool IsClearNearCritical { get { return Tag == 25; } }
        /// <summary>
        /// Both reanalysis messages carry the same dataset type and differ only by case, so
        /// handlers must branch on Tag 26 versus 27 to learn what triggered the reanalysis.
        /// </summary>
        public static Msg NewReanalysisCompletedAfterTargetChanged(DelayCalculation.PartitionedDataset item) {
            return new Msg.ReanalysisCompletedAfterTargetChanged(item);
        }
        public bool IsReanalysisCompletedAfterTargetChanged { get { return Tag == 26; } }
        public static Msg NewReanalysisCompletedAfterNearCriticalEdit(DelayCalculation.PartitionedDataset item) {
            return new Msg.ReanalysisCompletedAfterNearCriticalEdit(item);
        }
        public bool IsReanalysisCompletedAfterNearCriticalEdit { get { return Tag == 27; } }
        public static Msg NewSelectNetworkNode(int item) {
            return new Msg.SelectNetworkNode(item);
        }
        public bool IsSelectNetworkNode { get { return Tag == 28; } }
        public static Msg NewSetAnnotationPages(Da.Shared.AnnotationPage[] item) {
            return new Msg.SetAnnotationPages(item);
        }
        public bool IsSetAnnotationPages { get { return Tag == 29; } }
        public static Msg PrevAnnotationPage { get { return _unique_PrevAnnotationPage; } }
        public bool IsPrevAnnotationPage { get { return Tag == 30; } }
        public static Msg NextAnnotationPage { get { return _unique_NextAnnotationPage; } }
        public bool IsNextAnnotationPage { get { return Tag == 31; } }
        /// <summary>
        /// The payload is an F# value option, so a message can carry no activity index at all as
        /// well as a specific one.
        /// </summary>
        public static Msg NewGoToNetworkActivity(
          FSharpValueOption<int> item) {
            return new Msg.GoToNetworkActivity(item);
        }
        public bool IsGoToNetworkActivity { get { return Tag == 32; } }
        public static Msg NewGoToGanttActivity(
          FSharpValueOption<int> item) {
            return new Msg.GoToGanttActivity(item);
        }
        public bool IsGoToGanttActivity { get { return Tag == 33; } }
        /// <summary>
        /// The first and third arguments are passed through unchanged; _keyNumber is the int that
        /// sits between them in the constructor call.
        /// </summary>
        public static Msg NewChangeRevisionSortKey(SyntheticEventKind item1, int _keyNumber,
          Da.Shared.RevisionKey item3) {
            return new Msg.ChangeRevisionSortKey(item1, _keyNumber, item3);
        }
        public bool IsChangeRevisionSortKey { get { return Tag == 34; } }
        public static Msg NewChangeRevisionSortKeyDirection(SyntheticEventKind item1, int _keyNumber,
          Da.Shared.RevisionKeyDirection item3) {
            return new Msg.ChangeRevisionSortKeyDirection(item1, _keyNumber, item3);
        }
        public bool IsChangeRevisionSortKeyDirection { get { return Tag == 35; } }
        public static Msg FlushLogs { get { return _unique_FlushLogs; } }
        public bool IsFlushLogs { get { return Tag == 36; } }
        public static Msg FlushLogsCompleted { get { return _unique_FlushLogsCompleted; } }
        public bool IsFlushLogsCompleted { get { return Tag == 37; } }
        public static Msg Exit { get { return _unique_Exit; } }
        public bool IsExit { get { return Tag == 38; } }
        public static Msg ShutDown { get { return _unique_ShutDown; } }
        public bool IsShutDown { get { return Tag == 39; } }
        public static Msg NewErrorOccurred(Exception item) {
            return new Msg.ErrorOccurred(item);
        }
        public bool IsErrorOccurred { get { return Tag == 40; } }
        public static Msg NoOp { get { return _unique_NoOp; } }
        public bool IsNoOp { get { return Tag == 41; } }
        /// <summary>
        /// Every Is* property reads this one field, so a message whose subclass sets a tag outside
        /// 21–41 matches none of the tests in this part.
        /// </summary>
        public int Tag { get { return _tag; } }
        /// <summary>
        /// Builds an F# formatter from the "%+0.8A" pattern and applies it at once to this message,
        /// returning the formatted result as an object.
        /// </summary>
        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Msg, string>>(
              new PrintfFormat<FSharpFunc<Msg, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// For a message with Tag 22, IsEditNearCritical is true, so its name with "Is" stripped,
        /// "EditNearCritical", is returned.
        /// </summary>
        public override string ToString() {
            // The case's name: this class carries no F# union metadata, so "%+A" would call ToString again.
            foreach (var property in typeof(Msg).GetProperties())
                if (property.PropertyType == typeof(bool) && property.Name.StartsWith("Is") && (bool)property.GetValue(this))
                    return property.Name.Substring(2);
            // Reached when no Is-prefixed bool property on the type evaluates to true for this
            // instance.
            return base.ToString();
        }
    }
}
}
