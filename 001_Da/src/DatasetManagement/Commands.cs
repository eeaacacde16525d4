/*
 * Holds the update steps, background tasks and WPF bindings for an immutable OpenProjectModel. The
 * model holds a tree of dataset nodes with their snapshots and a list of stored datasets. Each
 * change returns a new model together with an empty command list. Saves run on the static
 * saveStoredDatasetDebouncer and saveDatasetDebouncer, so the update step never blocks on disk
 * work. Later steps that depend on a save first await the debouncer's Processing task, then call
 * Persistence. The binding lists pass the outer (a, model) pair down to every node and snapshot,
 * and pass child messages up unchanged (each carries the node or snapshot id it is about).
 */
using Da.Cs;
using Da.Shared;
using Elmish.WPF;
using FSharp.Control.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Primavera;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
namespace Da
{
	public static partial class DatasetManagement
	{
		//
		// Tasks
		//

		internal static Task<FSharpOption<OpenProjectModel>> loadOpenProjectModel(Types.ApplicationContext appCtx, Unit unitVar) =>
			TaskBuilder.run<FSharpOption<OpenProjectModel>>(new LoadDatasetsStep(appCtx));

		/// <summary>
		/// Takes the processing tasks of both save paths as arguments. The body therefore works
		/// with whichever tasks the caller captured, and does not re-read the debouncers when it
		/// runs.
		/// </summary>
		internal static Task<Unit> waitForPendingSaves(Task saveStoredDatasetProcessing, Task saveDatasetProcessing, Unit unitVar) =>
			TaskBuilder.run<Unit>(new SaveProcessingStep(saveStoredDatasetProcessing, saveDatasetProcessing));

		/// <summary>
		/// The body receives the whole model and the stored-dataset index. Its result is an option,
		/// so a caller must handle the case where no new model comes back.
		/// </summary>
		internal static Task<FSharpOption<OpenProjectModel>> loadStoredDatasetAt(OpenProjectModel model, int idx, Unit unitVar) =>
			TaskBuilder.run<FSharpOption<OpenProjectModel>>(new OpenStoredDatasetDebouncedStep(model, idx));

		/// <summary>
		/// Handles only the UpdateAnalysisSetName case; the cast throws InvalidCastException for
		/// any other Msg case. Both branches return an empty command list, because the save is
		/// started here directly rather than through a command.
		/// </summary>
		internal static Tuple<OpenProjectModel, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> updateAnalysisSetName(Msg msg, OpenProjectModel model, Unit unitVar)
		{
			string analysisSetName = ((Msg.UpdateAnalysisSetName)msg).Item;
			FSharpOption<int> selected = model.selectedStoredDatasetIdx;
			// With no stored dataset selected, nothing is saved. The name is kept only on the
			// model, marked as edited (hasNameBeenEdited) so node changes no longer rename it.
			if (selected == null)
				return Tuple.Create(
					new OpenProjectModel(model.rootNodes, model.inactiveNodes, model.nextNodeId, model.storageErrors, model.dataErrors, true, analysisSetName, model.isBusy, model.isQuickLoadRequested, model.processingMessage, model.nodeStats, model.storedDatasets, model.selectedStoredDatasetIdx),
					FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);

			int idx = selected.Value;
			// The selected index must lie within StoredDatasets, otherwise this throws
			// IndexOutOfRangeException.
			StoredDataset current = model.storedDatasets[idx];
			// Only the name changes; id, path, firstLoad and lastLoad are carried over unchanged.
			StoredDataset updated = new StoredDataset(current.id, current.path, analysisSetName, current.firstLoad, current.lastLoad);
			// The save is keyed by the dataset's Id and its returned value is discarded. The
			// update therefore returns at once, and repeated edits to the same dataset go to the
			// debouncer under the same key.
			_ = saveStoredDatasetDebouncer.TryExecute(new Func<CancellationToken, Task<Unit>>(new SaveStoredDatasetJob(updated).Invoke), updated.id);

			// The array is shallow-copied before the slot is replaced, so the previous model's
			// StoredDatasets array is left unchanged. The copy is needed because older models may
			// still be read.
			StoredDataset[] storedDatasets = ArrayModule.Copy(model.storedDatasets);
			storedDatasets[idx] = updated;
			// hasNameBeenEdited keeps its earlier value here because the stored set's name has been
			// queued for saving.
			return Tuple.Create(
				new OpenProjectModel(model.rootNodes, model.inactiveNodes, model.nextNodeId, model.storageErrors, model.dataErrors, model.hasNameBeenEdited, analysisSetName, model.isBusy, model.isQuickLoadRequested, model.processingMessage, model.nodeStats, storedDatasets, model.selectedStoredDatasetIdx),
				FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
		}

		/// <summary>
		/// Returns a pair of a string and the loaded dataset. The body is built from the model and
		/// dataset captured at the time of the call.
		/// </summary>
		internal static Task<Tuple<string, DelayCalculation.LoadedDataset>> promoteCurrentDatasetAfterSave(Types.ApplicationContext appCtx, OpenProjectModel model, DelayCalculation.LoadedDataset loadedDataset, Unit unitVar) =>
			TaskBuilder.run<Tuple<string, DelayCalculation.LoadedDataset>>(new LoadDatasetStep(appCtx, model, loadedDataset));

		/// <summary>
		/// Produces a single step for the task builder. If the task has already finished, it
		/// returns at once; otherwise it suspends on the awaiter and continues in
		/// SaveDatasetAwaited.
		/// </summary>
		internal static TaskBuilder.Step<Unit> waitForSaveDataset(Task saveDatasetProcessing, Unit unitVar)
		{
			TaskAwaiter awaiter = saveDatasetProcessing.GetAwaiter();
			if (awaiter.IsCompleted)
			{
				// GetResult rethrows the task's exception if it faulted, or throws if it was
				// cancelled. A failed save therefore fails this step instead of being ignored.
				awaiter.GetResult();
				// Unit is represented by null, so this is the ordinary Unit return.
				return TaskBuilder.Step<Unit>.NewReturn(null);
			}
			return TaskBuilder.Step<Unit>.NewAwait(awaiter, new AwaitUnitContinuation(awaiter));
		}

		internal static TaskBuilder.Step<OpenProjectModel> loadStoredDatasetUnlessCancelled(OpenProjectModel model, int idx, CancellationToken ct, Unit unitVar)
		{
			// The token is checked only once, before loading starts. When cancellation has been
			// requested, the model is returned unchanged and Persistence is never called.
			if (ct.IsCancellationRequested)
				return TaskBuilder.Step<OpenProjectModel>.NewReturn(model);
			// Hands the step's result over to the Persistence task. That task still receives ct,
			// so it can also be cancelled while it runs.
			return TaskBuilder.Step<OpenProjectModel>.NewReturnFrom(Persistence.loadStoredDataset(idx, ct, model));
		}

		internal static TaskBuilder.Step<Tuple<string, DelayCalculation.LoadedDataset>> waitForSaveDatasetThenPromote(Types.ApplicationContext appCtx, OpenProjectModel model, DelayCalculation.LoadedDataset loadedDataset, Unit unitVar)
		{
			// Reads the static debouncer's current Processing task when this step runs. A save
			// queued before this point, such as one from updateAnalysisSetName, is awaited before
			// promotion.
			TaskAwaiter awaiter = saveDatasetDebouncer.Processing.GetAwaiter();
			if (awaiter.IsCompleted)
			{
				awaiter.GetResult();
				// When the save has already finished, this continues straight into promotion
				// without a suspension. GetResult above still surfaces a save failure first.
				return promoteCurrentDataset(appCtx, model, loadedDataset, null);
			}
			// The continuation captures the awaiter along with the context, model and dataset, so
			// it can read the save's result and then promote.
			return TaskBuilder.Step<Tuple<string, DelayCalculation.LoadedDataset>>.NewAwait(awaiter, new SavedDatasetAwaitContinuation(appCtx, model, loadedDataset, awaiter));
		}

		internal static TaskBuilder.Step<Tuple<string, DelayCalculation.LoadedDataset>> promoteCurrentDataset(Types.ApplicationContext appCtx, OpenProjectModel model, DelayCalculation.LoadedDataset loadedDataset, Unit unitVar)
		{
			// Promotion starts from the model passed in, not from any model the earlier save
			// produced.
			Task<OpenProjectModel> promotion = Persistence.createOrPromoteCurrentDataset(appCtx.dataDir, model);
			// The continuation receives the model returned by Persistence. It also keeps the
			// original model and loadedDataset, so both versions are available when the result
			// pair is built.
			FSharpFunc<OpenProjectModel, TaskBuilder.Step<Tuple<string, DelayCalculation.LoadedDataset>>> continuation = new LoadDatasetContinuation(model, loadedDataset);
			// Binds the promotion task to the continuation, giving a step that finishes only after
			// Persistence completes and the continuation has run.
			return TaskBuilder.BindS.op_GreaterGreaterEquals<OpenProjectModel, Tuple<string, DelayCalculation.LoadedDataset>>(TaskBuilder.BindS.Priority1, promotion).Invoke(continuation);
		}


		//
		// Bindings
		//

		public static FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>> snapshotBindings<a>() => FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, int, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, int>(m => m.Item2.id)).Invoke("Id"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, bool, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, bool>(m => m.Item1.Item2.nodeStats.removableNodes.Contains(m.Item2.id))).Invoke("IsRemovable"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>.Cons(
				Binding.twoWay<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, bool, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, bool>(m => !m.Item1.Item2.inactiveNodes.Contains(m.Item2.id)), SnapshotIsIncludedSetter<a>.Instance, null).Invoke("IsIncluded"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, bool, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, bool>(m => m.Item1.Item2.nodeStats.snapshotsWithDuplicateDataDates.Contains(m.Item2.id))).Invoke("IsDuplicate"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, ProjectInfo, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, ProjectInfo>(m => m.Item2.info)).Invoke("ProjectInfo"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>.Cons(
				Binding.oneWayOpt<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, string, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, FSharpOption<string>>(m => errorTitle(m.Item1.Item2, m.Item2.id))).Invoke("Error"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>.Cons(
				Binding.oneWayOpt<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, string, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, FSharpOption<string>>(m => errorDetail(m.Item1.Item2, m.Item2.id))).Invoke("ErrorDetail"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>.Empty)))))));


		/// <summary>
		/// Builds the bindings recursively. Children reuse this same list through a function called
		/// for each child, and snapshots use snapshotBindings. Each child keeps the outer (a,
		/// model) pair and replaces only the node, so every level can read the whole model.
		/// Children are keyed by Id, so sibling Ids must be unique. A child's message reaches the
		/// parent unchanged, since it names the node by id. IsExpanded (the node's include check box:
		/// not inactive) is the only two-way node property; the view's changes go through
		/// DatasetNodeIsExpandedSetter as SetNodeIsActive.
		/// </summary>
		public static FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>> openedDatasetNodeBindings<a>() => FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, int, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, int>(m => m.Item2.Id)).Invoke("Id"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool>(m => m.Item2 is OpenedFolder)).Invoke("IsFolder"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool>(m => m.Item1.Item2.nodeStats.removableNodes.Contains(m.Item2.Id))).Invoke("IsRemovable"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool>(m => System.Array.Exists(m.Item1.Item2.rootNodes, root => root.Id == m.Item2.Id))).Invoke("IsRoot"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.oneWayOpt<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, string, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, FSharpOption<string>>(m => errorTitle(m.Item1.Item2, m.Item2.Id))).Invoke("Error"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.oneWayOpt<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, string, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, FSharpOption<string>>(m => errorDetail(m.Item1.Item2, m.Item2.Id))).Invoke("ErrorDetail"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.twoWay<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool>(m => !m.Item1.Item2.inactiveNodes.Contains(m.Item2.Id)), DatasetNodeIsExpandedSetter<a>.Instance, null).Invoke("IsExpanded"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, string, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, string>(m => nodeLabel(m.Item2))).Invoke("Label"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.oneWay<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, bool>(m => nodeChildren(m.Item2).Length == 0 && nodeSnapshots(m.Item2).Length == 0)).Invoke("IsEmpty"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.subModelSeq<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, IOpenedDatasetNode[], IOpenedDatasetNode, Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, int, Msg, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, IOpenedDatasetNode[]>(m => nodeChildren(m.Item2)), FuncConvert.FromFunc<Tuple<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, IOpenedDatasetNode>, Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>>(m => Tuple.Create(m.Item1.Item1, m.Item2)), FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, int>(m => m.Item2.Id), FuncConvert.FromFunc<Tuple<int, Msg>, Msg>(m => m.Item2), FuncConvert.FromFunc<Unit, FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>>(unit => openedDatasetNodeBindings<a>())).Invoke("Children"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Cons(
				Binding.subModelSeq<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot[], OpenedSnapshot, Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, int, Msg, Msg>(FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot[]>(m => nodeSnapshots(m.Item2)), FuncConvert.FromFunc<Tuple<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, OpenedSnapshot>, Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>>(m => Tuple.Create(m.Item1.Item1, m.Item2)), FuncConvert.FromFunc<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, int>(m => m.Item2.id), FuncConvert.FromFunc<Tuple<int, Msg>, Msg>(m => m.Item2), FuncConvert.FromFunc<Unit, FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>>>(unit => snapshotBindings<a>())).Invoke("Snapshots"), FSharpList<Binding<Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>>.Empty)))))))))));


		/// <summary>
		/// All three bindings are one-way and none of them dispatches a message, so the message
		/// type b is left open. The analysis set name edited by updateAnalysisSetName is not
		/// exposed here.
		/// </summary>
		public static FSharpList<Binding<Tuple<a, StoredDataset>, b>> storedDatasetBindings<a, b>() => FSharpList<Binding<Tuple<a, StoredDataset>, b>>.Cons(
				Binding.oneWay<Tuple<a, StoredDataset>, Guid, b>(FuncConvert.FromFunc<Tuple<a, StoredDataset>, Guid>(m => m.Item2.id)).Invoke("Id"), FSharpList<Binding<Tuple<a, StoredDataset>, b>>.Cons(
				Binding.oneWay<Tuple<a, StoredDataset>, string, b>(FuncConvert.FromFunc<Tuple<a, StoredDataset>, string>(m => m.Item2.name)).Invoke("Name"), FSharpList<Binding<Tuple<a, StoredDataset>, b>>.Cons(
				Binding.oneWay<Tuple<a, StoredDataset>, DateTime, b>(FuncConvert.FromFunc<Tuple<a, StoredDataset>, DateTime>(m => m.Item2.lastLoad)).Invoke("LastLoad"), FSharpList<Binding<Tuple<a, StoredDataset>, b>>.Empty)));

	}
}
