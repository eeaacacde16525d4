/*
 * Gives the Msg union value semantics: two messages are equal, and hash alike, when they have the
 * same integer tag and equal payloads, so messages compare by content rather than by reference.
 * Each case is a nested subclass whose internal constructor passes a fixed tag to the base class
 * and keeps its payload in readonly fields, which Item properties expose. GetHashCode and both
 * Equals methods switch on Tag, cast to the matching subclass, and hash or compare only that
 * case's fields. Any tag without a branch in the switch is equal to itself and hashes as the bare
 * tag. ToString and __DebugDisplay supply the text seen in logs and in the debugger.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using static Da.DelayCalculation;
using Microsoft.FSharp.Core;

namespace Da {

public static partial class DatasetManagement {
  public partial class Msg : IEquatable<DatasetManagement.Msg>, IStructuralEquatable {
    /// <summary>
    /// Supplies the debugger text for every case class, whose DebuggerDisplay attribute calls this
    /// method with the nq option so the result is shown without quotes.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() {
      // Builds an F# printf formatter for the %+0.8A pattern and invokes it on this message, so
      // the debugger shows F#'s structural %A rendering under those flags.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DatasetManagement.Msg, string>>((PrintfFormat<FSharpFunc<DatasetManagement.Msg, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<DatasetManagement.Msg, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Reads the public properties by reflection on every call and returns the first true bool
    /// property whose name starts with Is, minus those two letters: a true IsFoo yields Foo.
    /// Reflection promises no property order, so if two such properties were true the result would
    /// depend on the runtime's listing.
    /// </summary>
    public override string ToString() {
      // The case's name: this class carries no F# union metadata, so "%+A" would call ToString again.
      foreach (var property in typeof(DatasetManagement.Msg).GetProperties())
        if (property.PropertyType == typeof(bool) && property.Name.StartsWith("Is") && (bool) property.GetValue(this))
          return property.Name.Substring(2);
      // Reached when no Is property reads true; object's ToString returns the full type name.
      return base.ToString();
    }
    /// <summary>
    /// Hashes the tag together with the case's payload, passing comp down to nested generic values.
    /// Each step folds a value into num as constant + value + (num &lt;&lt; 6) + (num &gt;&gt; 2)
    /// in int arithmetic, which wraps on overflow in the default unchecked context.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if (this != null) {
        int num = 0;
        switch (this.Tag) {
          case 4:
            DatasetManagement.Msg.BrowseForFilesCompleted filesCompleted = (DatasetManagement.Msg.BrowseForFilesCompleted) this;
            // Seeding num with the tag keeps cases with equal payloads apart: RemoveNode 5 and
            // OpenStoredDataset 5 start from 7 and 11 and get different hashes.
            num = 4;
            // F#'s generic hashing walks the option and the array inside it element by element, so
            // two separately built arrays holding the same paths hash alike; None is represented
            // as null.
            num = -1640531527 + ((int) LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string[]>>(comp, filesCompleted.item) + ((num << 6) + (num >> 2)));
            break;
          case 5:
            DatasetManagement.Msg.BrowseForFolderCompleted folderCompleted = (DatasetManagement.Msg.BrowseForFolderCompleted) this;
            num = 5;
            num = -1640531527 + ((int) LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, folderCompleted.item) + ((num << 6) + (num >> 2)));
            break;
          case 6:
            DatasetManagement.Msg.DropFiles dropFiles = (DatasetManagement.Msg.DropFiles) this;
            num = 6;
            num = -1640531527 + ((int) LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string[]>(comp, dropFiles.item) + ((num << 6) + (num >> 2)));
            break;
          case 7:
            DatasetManagement.Msg.RemoveNode removeNode = (DatasetManagement.Msg.RemoveNode) this;
            num = 7;
            // Worked example for RemoveNode 5: (7 << 6) + (7 >> 2) is 448 + 1 = 449, adding 5
            // gives 454, and adding -1640531527 gives -1640531073.
            num = -1640531527 + (removeNode.item + ((num << 6) + (num >> 2)));
            break;
          case 8:
            DatasetManagement.Msg.SetNodeIsActive setNodeIsActive = (DatasetManagement.Msg.SetNodeIsActive) this;
            num = 8;
            // The fields are folded in reverse order, item2 before item1, and the bool counts as 1
            // or 0. For tag 8 this first step gives the constant + flag + 514, since (8 << 6) + (8
            // >> 2) is 512 + 2.
            num = -1640531527 + ((setNodeIsActive.item2 ? 1 : 0) + ((num << 6) + (num >> 2)));
            // The second step shifts the first result, so the same int and bool in swapped
            // positions of another case do not cancel out.
            num = -1640531527 + (setNodeIsActive.item1 + ((num << 6) + (num >> 2)));
            break;
          case 9:
            DatasetManagement.Msg.SetSnapshotIsActive snapshotIsActive = (DatasetManagement.Msg.SetSnapshotIsActive) this;
            num = 9;
            num = -1640531527 + ((snapshotIsActive.item2 ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (snapshotIsActive.item1 + ((num << 6) + (num >> 2)));
            break;
          case 11:
            DatasetManagement.Msg.OpenStoredDataset openStoredDataset = (DatasetManagement.Msg.OpenStoredDataset) this;
            num = 11;
            num = -1640531527 + (openStoredDataset.item + ((num << 6) + (num >> 2)));
            break;
          case 13:
            DatasetManagement.Msg.RemoveStoredDataset removeStoredDataset = (DatasetManagement.Msg.RemoveStoredDataset) this;
            num = 13;
            num = -1640531527 + (removeStoredDataset.item + ((num << 6) + (num >> 2)));
            break;
          case 14:
            DatasetManagement.Msg.RemoveStoredDatasetCompleted datasetCompleted = (DatasetManagement.Msg.RemoveStoredDatasetCompleted) this;
            num = 14;
            // The payload type has its own comparer-aware GetHashCode, which is called directly
            // with the same comp.
            num = -1640531527 + (datasetCompleted.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            break;
          case 15:
            DatasetManagement.Msg.UpdateAnalysisSetName analysisSetName = (DatasetManagement.Msg.UpdateAnalysisSetName) this;
            num = 15;
            // Unlike the other cases, the string uses its own GetHashCode and ignores comp, and a
            // null name hashes as 0. The additions are grouped differently here, but the wrapped
            // sum is the same.
            num = -1640531527 + ((object) analysisSetName.item != null ? analysisSetName.item.GetHashCode() : 0) + ((num << 6) + (num >> 2));
            break;
          case 17:
            DatasetManagement.Msg.LoadDatasetSucceeded loadDatasetSucceeded = (DatasetManagement.Msg.LoadDatasetSucceeded) this;
            num = 17;
            num = -1640531527 + (loadDatasetSucceeded.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            break;
          case 18:
            DatasetManagement.Msg.LoadDatasetFailed loadDatasetFailed = (DatasetManagement.Msg.LoadDatasetFailed) this;
            num = 18;
            num = -1640531527 + (loadDatasetFailed.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            break;
          case 19:
            DatasetManagement.Msg.OperationCompleted operationCompleted = (DatasetManagement.Msg.OperationCompleted) this;
            num = 19;
            num = -1640531527 + (operationCompleted.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            break;
          case 20:
            DatasetManagement.Msg.OperationCompletedOrCanceled orCanceled = (DatasetManagement.Msg.OperationCompletedOrCanceled) this;
            num = 20;
            // The optional project model goes through F#'s generic hashing, which gives None a
            // fixed hash and hashes Some by its contents through comp.
            num = -1640531527 + ((int) LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<DatasetManagement.OpenProjectModel>>(comp, orCanceled.item) + ((num << 6) + (num >> 2)));
            break;
          case 21:
            DatasetManagement.Msg.External external = (DatasetManagement.Msg.External) this;
            num = 21;
            num = -1640531527 + (external.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            break;
          // Any other tag becomes the hash on its own, so all instances of such a case hash alike.
          // This matches both Equals methods, which treat same-tag instances of those cases as
          // equal.
          default:
            return this._tag;
        }
        return num;
      }
      return 0;
    }
    /// <summary>
    /// Sealed, so no case subclass can change hashing. It routes through F#'s generic equality
    /// comparer, so nested arrays and options are still hashed by content.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Structural equality for IStructuralEquatable. A non-Msg object or a different tag gives
    /// false before any cast, and comp is passed down to the nested payload comparisons.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if (this != null) {
        if (obj is DatasetManagement.Msg msg) {
          // Matching the raw _tag fields first is what makes both casts in each branch below
          // valid.
          int tag1 = this._tag;
          int tag2 = msg._tag;
          if (tag1 == tag2) {
            switch (this.Tag) {
              case 4:
                DatasetManagement.Msg.BrowseForFilesCompleted filesCompleted1 = (DatasetManagement.Msg.BrowseForFilesCompleted) this;
                DatasetManagement.Msg.BrowseForFilesCompleted filesCompleted2 = (DatasetManagement.Msg.BrowseForFilesCompleted) msg;
                // Compares the options and the path arrays inside them element by element through
                // comp; two None values are equal.
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string[]>>(comp, filesCompleted1.item, filesCompleted2.item);
              case 5:
                DatasetManagement.Msg.BrowseForFolderCompleted folderCompleted1 = (DatasetManagement.Msg.BrowseForFolderCompleted) this;
                DatasetManagement.Msg.BrowseForFolderCompleted folderCompleted2 = (DatasetManagement.Msg.BrowseForFolderCompleted) msg;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, folderCompleted1.item, folderCompleted2.item);
              case 6:
                DatasetManagement.Msg.DropFiles dropFiles1 = (DatasetManagement.Msg.DropFiles) this;
                DatasetManagement.Msg.DropFiles dropFiles2 = (DatasetManagement.Msg.DropFiles) msg;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string[]>(comp, dropFiles1.item, dropFiles2.item);
              case 7:
                DatasetManagement.Msg.RemoveNode removeNode1 = (DatasetManagement.Msg.RemoveNode) this;
                DatasetManagement.Msg.RemoveNode removeNode2 = (DatasetManagement.Msg.RemoveNode) msg;
                // Int payloads compare by value, so two separate RemoveNode 3 messages are equal.
                return removeNode1.item == removeNode2.item;
              case 8:
                DatasetManagement.Msg.SetNodeIsActive setNodeIsActive1 = (DatasetManagement.Msg.SetNodeIsActive) this;
                DatasetManagement.Msg.SetNodeIsActive setNodeIsActive2 = (DatasetManagement.Msg.SetNodeIsActive) msg;
                // Both fields must match; SetNodeIsActive(2, true) and SetNodeIsActive(2, false)
                // differ.
                return setNodeIsActive1.item1 == setNodeIsActive2.item1 && setNodeIsActive1.item2 == setNodeIsActive2.item2;
              case 9:
                DatasetManagement.Msg.SetSnapshotIsActive snapshotIsActive1 = (DatasetManagement.Msg.SetSnapshotIsActive) this;
                DatasetManagement.Msg.SetSnapshotIsActive snapshotIsActive2 = (DatasetManagement.Msg.SetSnapshotIsActive) msg;
                return snapshotIsActive1.item1 == snapshotIsActive2.item1 && snapshotIsActive1.item2 == snapshotIsActive2.item2;
              case 11:
                DatasetManagement.Msg.OpenStoredDataset openStoredDataset1 = (DatasetManagement.Msg.OpenStoredDataset) this;
                DatasetManagement.Msg.OpenStoredDataset openStoredDataset2 = (DatasetManagement.Msg.OpenStoredDataset) msg;
                return openStoredDataset1.item == openStoredDataset2.item;
              case 13:
                DatasetManagement.Msg.RemoveStoredDataset removeStoredDataset1 = (DatasetManagement.Msg.RemoveStoredDataset) this;
                DatasetManagement.Msg.RemoveStoredDataset removeStoredDataset2 = (DatasetManagement.Msg.RemoveStoredDataset) msg;
                return removeStoredDataset1.item == removeStoredDataset2.item;
              case 14:
                DatasetManagement.Msg.RemoveStoredDatasetCompleted datasetCompleted1 = (DatasetManagement.Msg.RemoveStoredDatasetCompleted) this;
                DatasetManagement.Msg.RemoveStoredDatasetCompleted datasetCompleted2 = (DatasetManagement.Msg.RemoveStoredDatasetCompleted) msg;
                // Delegates to the first payload's comparer-aware Equals, passing comp along.
                return datasetCompleted1.item.Equals(datasetCompleted2.item, comp);
              case 15:
                DatasetManagement.Msg.UpdateAnalysisSetName analysisSetName1 = (DatasetManagement.Msg.UpdateAnalysisSetName) this;
                DatasetManagement.Msg.UpdateAnalysisSetName analysisSetName2 = (DatasetManagement.Msg.UpdateAnalysisSetName) msg;
                // string.Equals is ordinal and case-sensitive, two null names are equal, and comp
                // is not consulted.
                return string.Equals(analysisSetName1.item, analysisSetName2.item);
              case 17:
                DatasetManagement.Msg.LoadDatasetSucceeded loadDatasetSucceeded1 = (DatasetManagement.Msg.LoadDatasetSucceeded) this;
                DatasetManagement.Msg.LoadDatasetSucceeded loadDatasetSucceeded2 = (DatasetManagement.Msg.LoadDatasetSucceeded) msg;
                LoadedDataset loadedDataset1 = loadDatasetSucceeded1.item;
                LoadedDataset loadedDataset2 = loadDatasetSucceeded2.item;
                // Both payloads are taken into locals first; the first one's Equals decides, with
                // comp passed in.
                return loadedDataset1.Equals(loadedDataset2, comp);
              case 18:
                DatasetManagement.Msg.LoadDatasetFailed loadDatasetFailed1 = (DatasetManagement.Msg.LoadDatasetFailed) this;
                DatasetManagement.Msg.LoadDatasetFailed loadDatasetFailed2 = (DatasetManagement.Msg.LoadDatasetFailed) msg;
                LoadFailureInfo loadFailureInfo1 = loadDatasetFailed1.item;
                LoadFailureInfo loadFailureInfo2 = loadDatasetFailed2.item;
                return loadFailureInfo1.Equals(loadFailureInfo2, comp);
              case 19:
                DatasetManagement.Msg.OperationCompleted operationCompleted1 = (DatasetManagement.Msg.OperationCompleted) this;
                DatasetManagement.Msg.OperationCompleted operationCompleted2 = (DatasetManagement.Msg.OperationCompleted) msg;
                DatasetManagement.OpenProjectModel openProjectModel1 = operationCompleted1.item;
                DatasetManagement.OpenProjectModel openProjectModel2 = operationCompleted2.item;
                return openProjectModel1.Equals(openProjectModel2, comp);
              case 20:
                DatasetManagement.Msg.OperationCompletedOrCanceled orCanceled1 = (DatasetManagement.Msg.OperationCompletedOrCanceled) this;
                DatasetManagement.Msg.OperationCompletedOrCanceled orCanceled2 = (DatasetManagement.Msg.OperationCompletedOrCanceled) msg;
                // Option-aware comparison: None equals only None, and Some values compare their
                // project models through comp.
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<DatasetManagement.OpenProjectModel>>(comp, orCanceled1.item, orCanceled2.item);
              case 21:
                DatasetManagement.Msg.External external1 = (DatasetManagement.Msg.External) this;
                DatasetManagement.Msg.External external2 = (DatasetManagement.Msg.External) msg;
                DatasetManagement.ExternalMsg externalMsg1 = external1.item;
                DatasetManagement.ExternalMsg externalMsg2 = external2.item;
                return externalMsg1.Equals(externalMsg2, comp);
              default:
                // Tags with no branch carry nothing this method compares, so matching tags alone
                // make them equal.
                return true;
            }
          } else
            return false;
        } else
          return false;
      } else
        return (object) obj == null;
    }
    /// <summary>
    /// Typed equality, used by IEquatable and by Equals(object). It follows the same
    /// tag-then-payload steps as the comparer overload, but nested values use F#'s comparer-free
    /// structural equality and payloads use their parameterless Equals.
    /// </summary>
    public bool Equals(DatasetManagement.Msg obj) {
      if (this != null) {
        if (obj != null) {
          int tag1 = this._tag;
          int tag2 = obj._tag;
          if (tag1 == tag2) {
            switch (this.Tag) {
              case 4:
                DatasetManagement.Msg.BrowseForFilesCompleted filesCompleted1 = (DatasetManagement.Msg.BrowseForFilesCompleted) this;
                DatasetManagement.Msg.BrowseForFilesCompleted filesCompleted2 = (DatasetManagement.Msg.BrowseForFilesCompleted) obj;
                // GenericEqualityERIntrinsic compares the option and its array element by element,
                // so separately built arrays holding the same paths are equal.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string[]>>(filesCompleted1.item, filesCompleted2.item);
              case 5:
                DatasetManagement.Msg.BrowseForFolderCompleted folderCompleted1 = (DatasetManagement.Msg.BrowseForFolderCompleted) this;
                DatasetManagement.Msg.BrowseForFolderCompleted folderCompleted2 = (DatasetManagement.Msg.BrowseForFolderCompleted) obj;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(folderCompleted1.item, folderCompleted2.item);
              case 6:
                DatasetManagement.Msg.DropFiles dropFiles1 = (DatasetManagement.Msg.DropFiles) this;
                DatasetManagement.Msg.DropFiles dropFiles2 = (DatasetManagement.Msg.DropFiles) obj;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<string[]>(dropFiles1.item, dropFiles2.item);
              case 7:
                DatasetManagement.Msg.RemoveNode removeNode1 = (DatasetManagement.Msg.RemoveNode) this;
                DatasetManagement.Msg.RemoveNode removeNode2 = (DatasetManagement.Msg.RemoveNode) obj;
                // Plain int comparison, the same as in the comparer overload.
                return removeNode1.item == removeNode2.item;
              case 8:
                DatasetManagement.Msg.SetNodeIsActive setNodeIsActive1 = (DatasetManagement.Msg.SetNodeIsActive) this;
                DatasetManagement.Msg.SetNodeIsActive setNodeIsActive2 = (DatasetManagement.Msg.SetNodeIsActive) obj;
                return setNodeIsActive1.item1 == setNodeIsActive2.item1 && setNodeIsActive1.item2 == setNodeIsActive2.item2;
              case 9:
                DatasetManagement.Msg.SetSnapshotIsActive snapshotIsActive1 = (DatasetManagement.Msg.SetSnapshotIsActive) this;
                DatasetManagement.Msg.SetSnapshotIsActive snapshotIsActive2 = (DatasetManagement.Msg.SetSnapshotIsActive) obj;
                return snapshotIsActive1.item1 == snapshotIsActive2.item1 && snapshotIsActive1.item2 == snapshotIsActive2.item2;
              case 11:
                DatasetManagement.Msg.OpenStoredDataset openStoredDataset1 = (DatasetManagement.Msg.OpenStoredDataset) this;
                DatasetManagement.Msg.OpenStoredDataset openStoredDataset2 = (DatasetManagement.Msg.OpenStoredDataset) obj;
                return openStoredDataset1.item == openStoredDataset2.item;
              case 13:
                DatasetManagement.Msg.RemoveStoredDataset removeStoredDataset1 = (DatasetManagement.Msg.RemoveStoredDataset) this;
                DatasetManagement.Msg.RemoveStoredDataset removeStoredDataset2 = (DatasetManagement.Msg.RemoveStoredDataset) obj;
                return removeStoredDataset1.item == removeStoredDataset2.item;
              case 14:
                DatasetManagement.Msg.RemoveStoredDatasetCompleted datasetCompleted1 = (DatasetManagement.Msg.RemoveStoredDatasetCompleted) this;
                DatasetManagement.Msg.RemoveStoredDatasetCompleted datasetCompleted2 = (DatasetManagement.Msg.RemoveStoredDatasetCompleted) obj;
                // Calls the payload's parameterless Equals; no comparer reaches it on this path.
                return datasetCompleted1.item.Equals(datasetCompleted2.item);
              case 15:
                DatasetManagement.Msg.UpdateAnalysisSetName analysisSetName1 = (DatasetManagement.Msg.UpdateAnalysisSetName) this;
                DatasetManagement.Msg.UpdateAnalysisSetName analysisSetName2 = (DatasetManagement.Msg.UpdateAnalysisSetName) obj;
                // The same ordinal, null-tolerant string comparison used in the comparer overload.
                return string.Equals(analysisSetName1.item, analysisSetName2.item);
              case 17:
                DatasetManagement.Msg.LoadDatasetSucceeded loadDatasetSucceeded1 = (DatasetManagement.Msg.LoadDatasetSucceeded) this;
                DatasetManagement.Msg.LoadDatasetSucceeded loadDatasetSucceeded2 = (DatasetManagement.Msg.LoadDatasetSucceeded) obj;
                return loadDatasetSucceeded1.item.Equals(loadDatasetSucceeded2.item);
              case 18:
                DatasetManagement.Msg.LoadDatasetFailed loadDatasetFailed1 = (DatasetManagement.Msg.LoadDatasetFailed) this;
                DatasetManagement.Msg.LoadDatasetFailed loadDatasetFailed2 = (DatasetManagement.Msg.LoadDatasetFailed) obj;
                return loadDatasetFailed1.item.Equals(loadDatasetFailed2.item);
              case 19:
                DatasetManagement.Msg.OperationCompleted operationCompleted1 = (DatasetManagement.Msg.OperationCompleted) this;
                DatasetManagement.Msg.OperationCompleted operationCompleted2 = (DatasetManagement.Msg.OperationCompleted) obj;
                return operationCompleted1.item.Equals(operationCompleted2.item);
              case 20:
                DatasetManagement.Msg.OperationCompletedOrCanceled orCanceled1 = (DatasetManagement.Msg.OperationCompletedOrCanceled) this;
                DatasetManagement.Msg.OperationCompletedOrCanceled orCanceled2 = (DatasetManagement.Msg.OperationCompletedOrCanceled) obj;
                // None equals only None; two Some values are compared by F# structural equality on
                // the project model.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<DatasetManagement.OpenProjectModel>>(orCanceled1.item, orCanceled2.item);
              case 21:
                DatasetManagement.Msg.External external1 = (DatasetManagement.Msg.External) this;
                DatasetManagement.Msg.External external2 = (DatasetManagement.Msg.External) obj;
                // The nested message decides through its own typed or object Equals.
                return external1.item.Equals(external2.item);
              default:
                return true;
            }
          } else
            return false;
        } else
          return false;
      } else
        return (object) obj == null;
    }
    /// <summary>
    /// A null or non-Msg argument gives false; otherwise the typed overload decides, so both entry
    /// points share one definition.
    /// </summary>
    public sealed override bool Equals(object obj) {
      return obj is DatasetManagement.Msg msg && this.Equals(msg);
    }

    /// <summary>
    /// Union case with tag 4, carrying an optional array of paths from a file browse. A None
    /// payload is valid and is handled by the option-aware equality and hashing above.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BrowseForFilesCompleted : DatasetManagement.Msg {
      /// <summary>
      /// Hidden from the debugger's field list; the Item property shows the same value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<string[]> item;
      /// <summary>
      /// Internal, so only this assembly creates cases. base(4) fixes the tag that every switch
      /// above relies on to choose the cast.
      /// </summary>
      [DebuggerNonUserCode]
      internal BrowseForFilesCompleted(FSharpOption<string[]> item)
        : base(4) {
        this.item = item;
      }
      /// <summary>
      /// CompilationMapping marks Item as field 0 of union case 4, which lets F# reflection and
      /// formatting find the payload.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
      [DebuggerNonUserCode]
      public FSharpOption<string[]> Item {
        [DebuggerNonUserCode] get => this.item;
      }
    }

    /// <summary>
    /// Union case with tag 5, carrying an optional single path from a folder browse.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BrowseForFolderCompleted : DatasetManagement.Msg {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<string> item;
      /// <summary>
      /// base(5) fixes the tag that selects the FSharpOption&lt;string&gt; branches in hashing and
      /// equality.
      /// </summary>
      [DebuggerNonUserCode]
      internal BrowseForFolderCompleted(FSharpOption<string> item)
        : base(5) {
        this.item = item;
      }
      /// <summary>
      /// CompilationMapping marks Item as field 0 of union case 5.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
      [DebuggerNonUserCode]
      public FSharpOption<string> Item {
        [DebuggerNonUserCode] get => this.item;
      }
    }

    /// <summary>
    /// Union case with tag 6, carrying dropped paths as a plain array that is never wrapped in an
    /// option.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class DropFiles : DatasetManagement.Msg {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string[] item;
      /// <summary>
      /// The array reference is stored as given, not copied, so changing its elements later also
      /// changes this message's equality and hash.
      /// </summary>
      [DebuggerNonUserCode]
      internal DropFiles(string[] item)
        : base(6) {
        this.item = item;
      }
      /// <summary>
      /// CompilationMapping marks Item as field 0 of union case 6.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
      [DebuggerNonUserCode]
      public string[] Item {
        [DebuggerNonUserCode] get => this.item;
      }
    }

    /// <summary>
    /// Union case with tag 7, carrying a single int that the hash adds directly and the Equals
    /// methods compare by value.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class RemoveNode : DatasetManagement.Msg {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int item;
      /// <summary>
      /// base(7) fixes the tag that the RemoveNode branches depend on.
      /// </summary>
      [DebuggerNonUserCode]
      internal RemoveNode(int item)
        : base(7) {
        this.item = item;
      }
      /// <summary>
      /// CompilationMapping marks Item as field 0 of union case 7.
      /// </summary>
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
      public int Item {
        [DebuggerNonUserCode] get => this.item;
      }
    }

    /// <summary>
    /// Union case with tag 8, carrying an int and a bool. Both must match for equality, and the
    /// hash folds the bool before the int.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class SetNodeIsActive : DatasetManagement.Msg {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int item1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool item2;
      /// <summary>
      /// base(8) fixes the tag; the two arguments land in item1 and item2 in the order given.
      /// </summary>
      [DebuggerNonUserCode]
      internal SetNodeIsActive(int item1, bool item2)
        : base(8) {
        this.item1 = item1;
        this.item2 = item2;
      }
      /// <summary>
      /// CompilationMapping marks Item1 as field 0 of union case 8.
      /// </summary>
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
      public int Item1 {
        [DebuggerNonUserCode] get => this.item1;
      }
      /// <summary>
      /// CompilationMapping marks Item2 as field 1 of union case 8, the second payload slot.
      /// </summary>
      [DebuggerNonUserCode]
      [CompilationMapping(SourceConstructFlags.Field, 8, 1)]
      public bool Item2 {
        [DebuggerNonUserCode] get => this.item2;
      }
    }
  }
}

}
