/*
 * Helpers for the dataset-management update logic. They build a user-facing title and bullet-list
 * details when a schedule uses unsupported features, and run load-error merging as a task. They
 * also reset the opened dataset while keeping project-level settings, and expose debouncers held
 * in shared module data. The remaining helpers start a debounced save of the selected stored
 * dataset, keyed by its id, and sort messages by tag into busy and not busy.
 */
namespace Da {
    using Da.Cs;
    using Da.Shared;
    using static Da.DelayCalculation;
    using Elmish;
    using FSharp.Control.Tasks;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Primavera;
    using static Primavera.XerParser;
    using Serilog;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    public static partial class DatasetManagement
    {
      /// <summary>
      /// Casts the failure to the UsesUnsupportedFeatures case without checking it, so any other
      /// LoadFailure case throws InvalidCastException. Callers must pass only that case. Returns a
      /// (title, details) pair.
      /// </summary>
      internal static Tuple<string, string> unsupportedFeaturesError(LoadFailure failure, 
        Unit unitVar)
      {
        LoadFailure.UsesUnsupportedFeatures unsupported = (LoadFailure.UsesUnsupportedFeatures)failure;
        AdvancedScheduleFeatureStats stats = unsupported.item;
        StringBuilder details = new StringBuilder();
        details.AppendLine("The following unsupported features were found:");
        // A bullet is added only when its count is positive or its flag is set. For example, stats
        // with 3 resource-dependent activities and nothing else yield the header line plus "• 3
        // resource dependent activities".
        if (stats.NumResourceDependentActivities > 0) 
        {
          details.Append("• ").Append(stats.NumResourceDependentActivities).AppendLine(" resource dependent activities");
        }
        // Both external-relationship bullets also require UsesExternalRelationships, so a nonzero
        // count is left out whenever that flag is false.
        if (stats.UsesExternalRelationships && stats.NumExternalRelationships > 0) 
        {
          details.Append("• ").Append(stats.NumExternalRelationships).AppendLine(" external relationships");
        }
        if (stats.UsesExternalRelationships && stats.NumActivitiesWithExternalStartOrFinish > 0) 
        {
          details.Append("• ").Append(stats.NumActivitiesWithExternalStartOrFinish).AppendLine(" activities with an external start or finish value");
        }
        if (stats.UsesNonstandardProgressedSchedulingMode) 
        {
          details.Append("• ").AppendLine("A progress scheduling mode other than Retained Logic");
        }
        if (stats.UsesNonstandardStartToStartLagMode) 
        {
          details.Append("• ").AppendLine("A start-to-start lag scheduling mode other than Early Start");
        }
        if (stats.UsesNonstandardLagCalendarMode) 
        {
          details.Append("• ").AppendLine("A lag calendar scheduling mode other than Predecessor Activity Calendar");
        }

        // TrimEnd drops the newline left by the last AppendLine. If nothing was flagged, the
        // details are only the header sentence.
        return new Tuple<string, string>("Schedule uses P6 features that are not yet supported by Delay Analyzer. Please contact us to discuss accelerating support for these features.", 
          details.ToString().TrimEnd());
      }

      /// <summary>
      /// The merging itself happens in the HandleLoadErrors task body, which TaskBuilder.run starts
      /// and returns as a Task.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      public static Task<DatasetManagement.OpenProjectModel> mergeDataErrors(Tuple<SnapshotToLoad, LoadFailure>[] snapshotErrors, 
        DatasetManagement.OpenProjectModel projectModel)
      {
      
        return
          TaskBuilder.run<DatasetManagement.OpenProjectModel>(
            new DatasetManagement.HandleLoadErrors(snapshotErrors, projectModel)
          );
      }
      
      /// <summary>
      /// Builds a fresh model and does not change the one passed in. The opened nodes become an
      /// empty array, the set and both maps become empty, the count becomes 0 and the snapshot info
      /// becomes emptySnapshotInfo, with null as the last argument. The name-edited flag, analysis
      /// set name, busy flag, quick-load request, processing message and stored datasets are copied
      /// over unchanged.
      /// </summary>
      public static DatasetManagement.OpenProjectModel clearDataset(DatasetManagement.OpenProjectModel projectModel)
      {

        return new DatasetManagement.OpenProjectModel(new IOpenedDatasetNode[0], SetModule.Empty<int>(),  
          0, 
          MapModule.Empty<int, Tuple<string, string>>(), 
          MapModule.Empty<int, Tuple<string, string>>(), 
          projectModel.hasNameBeenEdited, 
          projectModel.analysisSetName, 
          projectModel.isBusy, 
          projectModel.isQuickLoadRequested, 
          projectModel.processingMessage, 
          DatasetManagement.emptySnapshotInfo, 
          projectModel.storedDatasets, 
          null);
      }

      /// <summary>
      /// These debouncer properties each return the one instance held in ModuleData, so every
      /// caller shares the same debouncing state.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static TaskDebouncer<DatasetManagement.OpenProjectModel> loadDatasetsDebouncer
      {
        get
          {

              return Da.ModuleData.DatasetManagement.loadDatasetsDebouncer;
          }
        
      }
      
      [CompilationMapping(SourceConstructFlags.Value)]
      public static TaskDebouncer<DatasetManagement.OpenProjectModel> openStoredDatasetDebouncer
      {
        get
          {

              return Da.ModuleData.DatasetManagement.openStoredDatasetDebouncer;
          }
        
      }
      
      /// <summary>
      /// Keyed by Guid, so operations under different keys are debounced separately.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static TaskDebouncerByKey<Unit, Guid> saveStoredDatasetDebouncer
      {
        get
          {

              return Da.ModuleData.DatasetManagement.saveStoredDatasetDebouncer;
          }
        
      }
      
      [CompilationMapping(SourceConstructFlags.Value)]
      public static TaskDebouncerByKey<Unit, Guid> saveDatasetDebouncer
      {
        get
          {

              return Da.ModuleData.DatasetManagement.saveDatasetDebouncer;
          }
        
      }
      
      /// <summary>
      /// Starts a debounced save for the currently selected stored dataset. The closure captures
      /// newModel, so the save works from the model as it was at this call.
      /// </summary>
      public static void saveDatasetIfNeeded(DatasetManagement.OpenProjectModel newModel)
      {

        FSharpOption<int> selection = newModel.selectedStoredDatasetIdx;
        // An F# None option is represented as null, so when no stored dataset is selected there is
        // nothing to save and the method returns.
        if (selection == null) 
        {
          return;
        }
        int selectedIndex = selection.Value;
        // The selected index is used directly, so an index outside storedDatasets throws.
        DatasetManagement.StoredDataset selectedDataset = newModel.storedDatasets[selectedIndex];
        // The dataset id is the debounce key, so saves of different datasets are not merged with
        // each other.
        saveDatasetDebouncer.TryExecute(
          new Func<CancellationToken, Task<Unit>>(
            new DatasetManagement.SaveStoredDatasetClosure(newModel, selectedDataset).Invoke)
          , selectedDataset.id
        );
      }
      
      /// <summary>
      /// Returns true only for tags 14, 17 and 18. Every other tag returns false, including any tag
      /// not listed, through the default branch.
      /// </summary>
      public static bool isBusyMsg(DatasetManagement.Msg msg)
      {
        switch (msg.Tag) {
          case 14:
          {

              return true;
          }
          
          case 17:
          {

              return true;
          }
          
          case 18:
          {

              return true;
          }
          
          case 0:
          {

              return false;
          }
          
          case 1:
          {

              return false;
          }
          
          case 2:
          {

              return false;
          }
          
          case 3:
          {

              return false;
          }
          
          case 4:
          {

              return false;
          }
          
          case 5:
          {

              return false;
          }
          
          case 6:
          {

              return false;
          }
          
          case 7:
          {

              return false;
          }
          
          case 8:
          {

              return false;
          }
          
          case 9:
          {

              return false;
          }
          
          case 10:
          {

              return false;
          }
          
          case 11:
          {

              return false;
          }
          
          case 12:
          {

              return false;
          }
          
          case 13:
          {

              return false;
          }
          
          case 15:
          {

              return false;
          }
          
          case 16:
          {

              return false;
          }
          
          case 19:
          {

              return false;
          }
          
          case 20:
          {

              return false;
          }
          
          case 21:
          {

              return false;
          }
          
          // Catches any tag outside 0–21, so a newly added message case counts as not busy unless
          // it is listed above.
          default:
          {
              return false;
          }
        }
      }
    }
}
