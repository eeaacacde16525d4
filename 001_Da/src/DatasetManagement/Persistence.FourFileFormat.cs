/*
 * Saves and restores a project's dataset tree as JSON files in per-dataset folders, named
 * "dataset_" plus a GUID, under a persistence root. loadAllStoredDatasets finds these folders
 * through their info file. loadStoredDataset reads a folder's xerFiles, meta, rootFolders and
 * inactiveFolders files, marks inactive nodes with getInactivePathsFromNode, and then rebuilds the
 * tree with mergeNodeWithSerializedDataset, which sorts each XER file's stored snapshots and
 * merges them with the open ones. saveDataset walks the tree the other way through
 * rebuildSerializedDatasetFromFolderTree and writes the same four files, while saveStoredDataset
 * writes only info. Loading adds to the incoming model's inactive-id set in place and passes the
 * node id counter through an FSharpRef, so new snapshot nodes get consecutive ids.
 */
using Da.Shared;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Newtonsoft.Json;

using Primavera;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using UtilFs;

namespace Da
{
	public static partial class DatasetManagement
	{
		public static partial class Persistence
		{
			/// <summary>
			/// Loads all readable dataset folders under the given persistence root.
			/// </summary>
			public static async Task<OpenProjectModel> loadOpenProjectModel(string persistenceRoot)
			{
				var storedDatasets = loadAllStoredDatasets(persistenceRoot);

				// With no readable dataset folders the empty model is returned unchanged;
				// otherwise the first discovered dataset, in the order Directory.GetDirectories
				// returned it, is loaded into an empty model that already carries the discovered
				// list.
				if (storedDatasets.Length == 0)
					return OpenProjectModel.empty;
				else
					return await loadStoredDataset(0, CancellationToken.None, OpenProjectModel.empty.SetItem(3, storedDatasets));
			}

			[Serializable]
			[CompilationMapping(SourceConstructFlags.RecordType)]
			public sealed partial class SerializedSnapshot
			{
				/// <summary>
				/// These fields are nullable, so JSON missing a property still deserializes; the
				/// comparers and merge code call .Value on _dataDate and _isActive and throw
				/// InvalidOperationException when either is absent.
				/// </summary>
				internal string _projectId;
				internal string _projectName;
				internal DateTime? _dataDate;
				internal bool? _isActive;

				public string projectId  => this._projectId ;
				public string projectName  => this._projectName ;
				public DateTime? dataDate  => this._dataDate ;
				public bool? isActive  => this._isActive ;

				public SerializedSnapshot(string projectId, string projectName, DateTime? dataDate, bool? isActive)
				{
					this._projectId = projectId;
					this._projectName = projectName;
					this._dataDate = dataDate;
					this._isActive = isActive;
				}
			}


			/// <summary>
			/// Orders snapshots by data date first and project id second through F# structural
			/// comparison, e.g. (Jan 5, "B") sorts before (Jan 7, "A") because the dates differ,
			/// and (Jan 5, "A") before (Jan 5, "B").
			/// </summary>
			internal static int compareSerializedSnapshots(SerializedSnapshot snapshot1, SerializedSnapshot snapshot2)
			{
				var key1 = ValueTuple.Create(snapshot1._dataDate.Value, snapshot1._projectId );
				var key2 = ValueTuple.Create(snapshot2._dataDate.Value, snapshot2._projectId );
				return Operators.Compare(key1, key2);
			}

			/// <summary>
			/// Uses exactly the same (date, id) key as compareSerializedSnapshots, so an open
			/// snapshot and a stored one compare as 0 when they describe the same project at the
			/// same data date; the merge depends on both orderings agreeing.
			/// </summary>
			internal static int compareProjectInfoWithSerializedSnapshot(ProjectInfo projectInfo, SerializedSnapshot snapshot)
			{
				var key1 = ValueTuple.Create(projectInfo.DataDate, projectInfo.ProjectId);
				var key2 = ValueTuple.Create(snapshot._dataDate.Value, snapshot._projectId);
				return Operators.Compare(key1, key2);
			}

			[Serializable]
			[CompilationMapping(SourceConstructFlags.RecordType)]
			public sealed class SerializedDatasetInfo
			{
				internal Guid? _id;
				internal string _name;
				internal DateTime? _firstLoad;
				internal DateTime? _lastLoad;

				public Guid? id  => this._id ;
				public string name  => this._name ;
				public DateTime? firstLoad  => this._firstLoad ;
				public DateTime? lastLoad  => this._lastLoad ;

				public SerializedDatasetInfo(Guid? id, string name, DateTime? firstLoad, DateTime? lastLoad)
				{
					this._id = id;
					this._name = name;
					this._firstLoad = firstLoad;
					this._lastLoad = lastLoad;
				}

				[Newtonsoft.Json.JsonIgnore]
				public bool IsMissingData
				{
					get
					{
						// True when any of the four fields is absent from the info JSON, e.g. an
						// info file without lastLoad; loadAllStoredDatasets then skips that
						// folder.
						return !this._id.HasValue || 
						       this._name == null || 
						       !this._firstLoad.HasValue || 
						       !this._lastLoad.HasValue;
					}
				}
			}

			internal static StoredDataset[] loadAllStoredDatasets(string persistenceRoot)
			{
				var results = new List<StoredDataset>();

				// The folder's GUID suffix is only checked for being parseable; the
				// StoredDataset's guid comes from the info file, not from the folder name.
				foreach (var datasetDir in Directory.GetDirectories(persistenceRoot, "dataset_" + "*"))
				{
					var dirName = new DirectoryInfo(datasetDir).Name;
					// A folder named exactly "dataset_" has no suffix to parse, so it is skipped
					// before Substring.
					if (dirName.Length <= "dataset_".Length)
						continue;

					var guidStr = dirName.Substring("dataset_".Length);
					var guidOpt = UtilFs.General.tryParseGuid.Invoke(guidStr);
					if (guidOpt == null)
						continue;

					var infoFilePath = Path.Combine(datasetDir, "info");
					// Any failure here, such as a missing info file, invalid JSON, or JSON "null"
					// making info null, is swallowed and the folder is left out of the results.
					try
					{
						var info = JsonConvert.DeserializeObject<SerializedDatasetInfo>(File.ReadAllText(infoFilePath));
						if (info.IsMissingData)
							continue;

						results.Add(new StoredDataset(
							guid: info._id.Value,
							dir: datasetDir,
							name: info._name,
							firstLoad: info._firstLoad.Value,
							lastLoad: info._lastLoad.Value));
					}
					catch (Exception)
					{
					}
				}

				return results.ToArray();
			}

			/// <summary>
			/// Builds ProjectInfo for a stored snapshot that has no open counterpart, using only
			/// the stored id, name and data date; id and activityCount are -1, added is
			/// DateTime.MinValue and both planned dates are ValueNone.
			/// </summary>
			internal static ProjectInfo createProjectInfoFromMissingSnapshot(string xerFilePath, SerializedSnapshot serializedSnapshot)
			{
				return new ProjectInfo(
					id: -1,
					xerFile: xerFilePath,
					projId: serializedSnapshot._projectId, 
					name: serializedSnapshot._projectName, 
					dataDate: serializedSnapshot._dataDate.Value, 
					added: DateTime.MinValue, 
					plannedStartDate: FSharpValueOption<DateTime>.ValueNone,
					plannedFinishDate: FSharpValueOption<DateTime>.ValueNone, 
					activityCount: -1);
			}

			/// <summary>
			/// Two-pointer merge of the open snapshots with the stored ones, both of which must
			/// already be sorted by (data date, project id); existing is not sorted here. Every
			/// existing snapshot is kept; a stored snapshot matching one marks its idx inactive if
			/// stored inactive; a stored-only active snapshot becomes a new node with the next id,
			/// recorded in missingSnapshotIds; a stored-only inactive one is dropped.
			/// </summary>
			internal static OpenedSnapshot[] mergeSnapshotsWithSerializedSnapshot
				(List<int> missingSnapshotIds, 
				 HashSet<int> inactiveIds, 
				 List<OpenedSnapshot> mergeBuffer,
				 FSharpRef<int> nextNodeId,
				 string xerFilePath,
				 OpenedSnapshot[] existing,
				 SerializedSnapshot[] serialized)
			{
				// mergeBuffer is shared across all XER files of one load, so it is cleared here
				// and copied out with ToArray at the end; returning the list itself would let the
				// next call overwrite the result.
				mergeBuffer.Clear();

				int iExisting = 0;
				int iSerialized = 0;
				while (iExisting < existing.Length || 
				       iSerialized < serialized.Length)
				{
					// Existing side exhausted: the remaining stored snapshots are handled as in
					// the "stored comes first" branch below, active ones becoming new nodes and
					// inactive ones skipped.
					if (iExisting == existing.Length)
					{
						for (int z = iSerialized; z < serialized.Length; ++z)
						{
							if (!serialized[z]._isActive.Value)
							{
							}
							else
							{
								// Takes the current counter value as the new id and advances it,
								// so ids stay unique across every XER file merged with the same
								// FSharpRef.
								var generatedId = nextNodeId.contents;
								nextNodeId.contents += 1;

								var newOpenedSnapshot = new OpenedSnapshot(
									idx: generatedId,
									info: createProjectInfoFromMissingSnapshot(xerFilePath, serialized[z]));

								mergeBuffer.Add(newOpenedSnapshot);
								
								missingSnapshotIds.Add(newOpenedSnapshot.idx );
							}
						}
						iSerialized = serialized.Length;
					}
					else if (iSerialized == serialized.Length)
					{
						// Stored side exhausted: the remaining open snapshots are copied over
						// unchanged.
						for (int z = iExisting; z < existing.Length; ++z)
						{
							mergeBuffer.Add(existing[z]);
						}
						iExisting = existing.Length;
					}
					else
					{
						var existingNode   = existing[iExisting];
						var serializedNode = serialized[iSerialized];
						// Example: existing [(d1,A),(d3,C)], stored
						// [(d1,A,inactive),(d2,B,active)] with counter n gives [A, new B with idx
						// n, C], A's idx added to inactiveIds, B's idx n added to
						// missingSnapshotIds, counter n+1.
						var nodesOrder     = compareProjectInfoWithSerializedSnapshot(existingNode.info, serializedNode);

						if (nodesOrder < 0)
						{
							mergeBuffer.Add(existingNode);
							iExisting += 1;
						}
						else if (nodesOrder == 0)
						{
							// A match keeps the existing node and its idx; the stored entry only
							// contributes its active flag.
							mergeBuffer.Add(existingNode);
							if (!serializedNode._isActive.Value) inactiveIds.Add(existingNode.idx);
							iExisting += 1;
							iSerialized += 1;
						}
						else
						{
							if (!serializedNode._isActive.Value)
							{
							}
							else
							{
								var generatedId = nextNodeId.contents;
								nextNodeId.contents += 1;

								var newOpenedSnapshot = new OpenedSnapshot(
									idx: generatedId,
									info: createProjectInfoFromMissingSnapshot(xerFilePath, serializedNode));

								mergeBuffer.Add(newOpenedSnapshot);
								
								missingSnapshotIds.Add(newOpenedSnapshot.idx );
							}
							iSerialized += 1;
						}
					}
				}

				return mergeBuffer.ToArray();
			}

			/// <summary>
			/// Returns a new node tree mirroring node, with folders rebuilt around merged children
			/// and XER files given their merged snapshot arrays; any other node type throws.
			/// </summary>
			internal static IOpenedDatasetNode mergeNodeWithSerializedDataset
				(OpenProjectModel _arg2, 
				 HashSet<string> serializedInactiveFolderPaths, 
				 Dictionary<string, (bool, SerializedSnapshot[])> serializedXerFilesLookup,
				 List<int> missingSnapshotIds, 
				 HashSet<int> inactiveIds, 
				 List<OpenedSnapshot> mergeBuffer, 
				 FSharpRef<int> nextNodeId,
				 IOpenedDatasetNode node)
			{
				switch (node)
				{
					case OpenedFolder folder:
					{
						// Folders carry no stored snapshot data; only their path is checked
						// against the stored inactive folder list.
						if (serializedInactiveFolderPaths.Contains(folder.path ))
							inactiveIds.Add(folder.id );

						var children = folder.children ?? throw new ArgumentNullException("array");
						var newSubnodes = new IOpenedDatasetNode[children.Length ];
						for (int z = 0; z < newSubnodes.Length; ++z)
							newSubnodes[z] = mergeNodeWithSerializedDataset(
								_arg2,
								serializedInactiveFolderPaths,
								serializedXerFilesLookup,
								missingSnapshotIds,
								inactiveIds,
								mergeBuffer,
								nextNodeId,
								children [z]);

						return new OpenedFolder(folder.id , folder.path , folder.name , newSubnodes);
					}

					case OpenedXerFile xerFile:
					{
						// XER files already present in openedXerFiles are returned as they are, so
						// their snapshot lists are never replaced by stored data.
						if (_arg2.openedXerFiles.ContainsKey(xerFile.id ))
							return node;

						var serializedXerFileOption = serializedXerFilesLookup.TryGetValueFs(xerFile.path );
						if (!serializedXerFileOption.IsSome)
							return node;

						var serializedXerFile = serializedXerFileOption.Value;
						var (serializedXerFileActive, serializedSnapshots) = serializedXerFile;
						// Removing the entry means each stored XER record is merged at most once;
						// a second node with the same path in the tree finds nothing and is
						// returned unchanged.
						serializedXerFilesLookup.Remove(xerFile.path );

						if (!serializedXerFileActive)
							inactiveIds.Add(xerFile.id );

						// Sorts the stored array in place with the same key the merge compares by,
						// meeting mergeSnapshotsWithSerializedSnapshot's ordering precondition for
						// the stored side.
						Microsoft.FSharp.Collections.ArrayModule.SortInPlaceWith(
							FuncConvert.FromFunc<SerializedSnapshot, SerializedSnapshot, int>(compareSerializedSnapshots),
							serializedSnapshots);

						var newSubnodes = mergeSnapshotsWithSerializedSnapshot(
							missingSnapshotIds,
							inactiveIds,
							mergeBuffer,
							nextNodeId,
							xerFile.path,
							xerFile.snapshots,
							serializedSnapshots);

						return new OpenedXerFile(xerFile.id, xerFile.path, xerFile.name, newSubnodes);
						
					}

					default:
						throw new Exception("impossible");
				}
			}

			/// <summary>
			/// Pre-pass over the whole tree that only records inactive folder and XER file ids,
			/// without changing nodes or the lookup; unlike the merge it also covers XER files that
			/// are already opened.
			/// </summary>
			internal static void getInactivePathsFromNode
				(HashSet<string> serializedInactiveFolderPaths, 
				 Dictionary<string, (bool, SerializedSnapshot[])> serializedXerFilesLookup,
				 HashSet<int> inactiveIds,
				 IOpenedDatasetNode node)
			{
				switch (node)
				{
					case OpenedFolder folder:
					{
						if (serializedInactiveFolderPaths.Contains(folder.path ))
							inactiveIds.Add(folder.id );

						foreach (var subnode in folder.children )
							getInactivePathsFromNode(
								serializedInactiveFolderPaths,
								serializedXerFilesLookup,
								inactiveIds,
								subnode);
						break;
					}

					case OpenedXerFile xerFile:
					{
						var serializedXerFileOption = serializedXerFilesLookup.TryGetValueFs(xerFile.path );
						// Item1 is the stored active flag; only a stored entry marked false adds
						// the id, and a path with no stored entry leaves it untouched.
						if ( serializedXerFileOption.IsSome && !serializedXerFileOption.Value.Item1 )
							inactiveIds.Add(xerFile.id );
						break;
					}

					default:
						throw new Exception("impossible");
				}
			}

			/// <summary>
			/// Loads the dataset at the index `storedDatasetIdx` (the last one when -1) and merges it into the folder tree.
			/// </summary>
			public static async Task<OpenProjectModel> loadStoredDataset(int storedDatasetIdx, CancellationToken ct, OpenProjectModel openProjectModel)
			{
				// -1 selects the last stored dataset, e.g. with three datasets index 2; any other
				// out-of-range index throws on the array access below.
				if (storedDatasetIdx == -1)
					storedDatasetIdx = openProjectModel.storedDatasets .Length - 1;

				var storedDataset = openProjectModel.storedDatasets [storedDatasetIdx];

				/* 
					Create a dictionary. The keys are XER file paths, 
					the values are all their DB snapshot paths and a bool
					indicating whether they are inactive or not. 
				*/
				var serializedXerFilesLookup = new Dictionary<string, (bool, SerializedSnapshot[])>();

				var serializedInactiveFolderPaths = new HashSet<string>();

				// All four files must exist, since File.ReadAllText throws when one is missing;
				// the ?? fallbacks only cover files whose JSON is null.
				var oldRootXerFiles = JsonConvert.DeserializeObject<(string, SerializedSnapshot[])[]>(
					File.ReadAllText(Path.Combine(storedDataset.dir, "xerFiles"))) ?? new (string,SerializedSnapshot[])[0];

				var oldNestedXerFiles = JsonConvert.DeserializeObject<(string, bool?, SerializedSnapshot[])[]>(
					File.ReadAllText(Path.Combine(storedDataset.dir, "meta"))) ?? new (string, bool?, SerializedSnapshot[])[0];

				var oldRootFolders = JsonConvert.DeserializeObject<string[]>(
					File.ReadAllText(Path.Combine(storedDataset.dir, "rootFolders"))) ?? new string[0];

				var oldInactiveNestedFolders = JsonConvert.DeserializeObject<string[]>(
					File.ReadAllText(Path.Combine(storedDataset.dir, "inactiveFolders"))) ?? new string[0];

				foreach (var inactiveFolderPath in oldInactiveNestedFolders) serializedInactiveFolderPaths.Add(inactiveFolderPath);

				// Root XER files are always entered as active, because the xerFiles file stores no
				// flag for them.
				foreach (var rootXerFile in oldRootXerFiles ?? new (string, SerializedSnapshot[])[0]) serializedXerFilesLookup.Add(rootXerFile.Item1, (true, rootXerFile.Item2));
				// Dictionary.Add throws on a path that appears twice across xerFiles and meta, and
				// .Value throws if a nested entry has no active flag.
				foreach (var nestedXerFile in oldNestedXerFiles ?? new (string, bool?, SerializedSnapshot[])[0]) serializedXerFilesLookup.Add(nestedXerFile.Item1, (nestedXerFile.Item2.Value, nestedXerFile.Item3));

				// This pass must run before the merge below, because the merge removes entries
				// from serializedXerFilesLookup as it consumes them.
				foreach (var node in openProjectModel.rootNodes ) getInactivePathsFromNode(serializedInactiveFolderPaths, serializedXerFilesLookup, openProjectModel.inactiveIds, node);

				var missingSnapshotIds = new List<int>();
				var mergeBuffer        = new List<OpenedSnapshot>();

				// The counter starts at the model's nextNodeId, and its final value is written
				// back into the new model so later nodes do not reuse ids handed out here.
				FSharpRef<int> nextNodeIdRef = new FSharpRef<int>(openProjectModel.nextNodeId );

				// Finally merge all info from the stored snapshots back into the tree.
				var newRootNodes = new IOpenedDatasetNode[openProjectModel.rootNodes.Length];
				for (int z = 0; z < newRootNodes.Length; ++z) 
					newRootNodes[z] = mergeNodeWithSerializedDataset(
						openProjectModel,
						serializedInactiveFolderPaths,
						serializedXerFilesLookup,
						missingSnapshotIds,
						openProjectModel.inactiveIds,
						mergeBuffer,
						nextNodeIdRef,
						openProjectModel.rootNodes [z]);

				var newOpenedXerFilesLookup = openProjectModel.openedXerFiles ;
				var newOpenedDatabasesLookup = openProjectModel.openedDatabases ;
				var newMissingXerFilesLookup = openProjectModel.missingXerFiles ;

				var newMissingSnapshotIds = SetModule.OfSeq(missingSnapshotIds);

				// Root XER files are reduced to their file names with Path.GetFileName, while root
				// folders keep their full stored paths.
				return new OpenProjectModel(
					oldRootFolders,
					oldRootXerFiles.Select(z => Path.GetFileName(z.Item1 )).ToArray(),
					storedDataset.guid ,
					new Da.Concurrent.RVLazy(DateTime.Now ),
					nextNodeIdRef.contents ,
					newRootNodes,
					openProjectModel.storedDatasets .ToArray(),
					storedDatasetIdx,
					newOpenedXerFilesLookup,
					newOpenedDatabasesLookup,
					newMissingXerFilesLookup,
					newMissingSnapshotIds,
					openProjectModel.inactiveIds ,
					openProjectModel.missingSnapshotIds ,
					false);
			}

			/// <summary>
			/// Writes only the info file that loadAllStoredDatasets reads; null is returned as the
			/// F# unit value.
			/// </summary>
			public static async Task<Microsoft.FSharp.Core.Unit> saveStoredDataset(StoredDataset dataset)
			{
				var infoFilePath = Path.Combine(dataset.dir , "info");
				var infoObj = new SerializedDatasetInfo(
					id: dataset.guid, 
					dataset.name, 
					firstLoad: dataset.firstLoad, 
					lastLoad: dataset.lastLoad);

				await Extensions.writeAllTextAsync(infoFilePath, JsonConvert.SerializeObject(infoObj));
				return null;
			}

			/// <summary>
			/// Inverse of the load: collects root folder paths, stored paths of inactive nested
			/// folders, root XER files without a flag, and nested XER files with their active flag.
			/// Inactive status of a root folder or root XER file is not recorded, and loading
			/// treats root XER files as active.
			/// </summary>
			internal static void rebuildSerializedDatasetFromFolderTree(
				OpenProjectModel openProjectModel, 
				List<string> rootFolders, 
				List<(string, SerializedSnapshot[])> rootXerFiles, 
				List<(string, bool?, SerializedSnapshot[])> nestedXerFiles,
				List<string> inactiveNestedFolders,
				IOpenedDatasetNode node, 
				bool isRoot)
			{
				switch (node)
				{
					case OpenedFolder folder:
					{
						if (isRoot)
							rootFolders.Add(folder.path );
						else if (openProjectModel.inactiveIds .Contains(folder.id )) 
							inactiveNestedFolders.Add(folder.path );

						foreach (var node2 in folder.children ) 
							rebuildSerializedDatasetFromFolderTree(
								openProjectModel,
								rootFolders,
								rootXerFiles,
								nestedXerFiles,
								inactiveNestedFolders,
								node2,
								false);

						break;
					}

					case OpenedXerFile file:
					{
						// Each open snapshot is turned into its stored form by
						// buildSerializedDatabase, keeping the tree's snapshot order; loading
						// sorts them again before merging.
						var databasesArray = file.snapshots ?? throw new ArgumentNullException("array");
						var serializedSnapshots = new SerializedSnapshot[databasesArray.Length];
						for (int z = 0; z < serializedSnapshots.Length; ++z)
							serializedSnapshots[z] = buildSerializedDatabase(openProjectModel, databasesArray[z]);

						if (isRoot) rootXerFiles.Add((file.path , serializedSnapshots));
						else
						{
							var isActive = !openProjectModel.inactiveIds .Contains(file.id );
							nestedXerFiles.Add((file.path , isActive, serializedSnapshots));
						}

						break;
					}

					default:
						throw new Exception("impossible");
				}
			}

			/// <summary>
			/// Stores several metadata files (folder tree, XER files and snapshots) into
			/// the folder of <paramref name="storedDataset"/>, overwriting any pre-existing data.
			/// </summary>
			public static async Task<Microsoft.FSharp.Core.Unit> saveDataset(StoredDataset storedDataset, OpenProjectModel openProjectModel)
			{
				// These four lists are filled by the recursive walk over the root nodes and then
				// written one to one to the files loadStoredDataset reads.
				var rootFolders = new List<string>();
				var rootXerFiles = new List<(string, SerializedSnapshot[])>();
				var nestedXerFiles = new List<(string, bool?, SerializedSnapshot[])>();
				var inactiveNestedFolders = new List<string>();

				foreach (var node in openProjectModel.rootNodes )
					rebuildSerializedDatasetFromFolderTree(
						openProjectModel,
						rootFolders,
						rootXerFiles,
						nestedXerFiles,
						inactiveNestedFolders,
						node,
						true);

				// Create the files even if empty. That indicates to subsequent runs that the dataset is meant to be empty
				var rootFoldersPath = Path.Combine(storedDataset.dir , "rootFolders");
				var rootXerFilesPath = Path.Combine(storedDataset.dir , "xerFiles");
				var rootMetaPath = Path.Combine(storedDataset.dir , "meta");
				var inactiveFoldersPath = Path.Combine(storedDataset.dir , "inactiveFolders");

				// The writes are awaited one after another, so a failure partway leaves the
				// earlier files rewritten and the later ones as they were.
				await Extensions.writeAllTextAsync(rootFoldersPath, JsonConvert.SerializeObject(rootFolders));
				await Extensions.writeAllTextAsync(rootXerFilesPath, JsonConvert.SerializeObject(rootXerFiles));
				await Extensions.writeAllTextAsync(rootMetaPath, JsonConvert.SerializeObject(nestedXerFiles));
				await Extensions.writeAllTextAsync(inactiveFoldersPath, JsonConvert.SerializeObject(inactiveNestedFolders));

				return null;
			}

			public static async Task<OpenProjectModel> createOrPromoteCurrentDataset(string persistenceRoot, OpenProjectModel openProjectModel)
			{
				var storedDatasets = loadAllStoredDatasets(persistenceRoot);

				// With no stored dataset, a new folder is created whose name uses the lowercase
				// GUID so loadAllStoredDatasets can parse it back, and firstLoad and lastLoad both
				// take the model's load time.
				if (storedDatasets.Length == 0)
				{
					var guid = Guid.NewGuid();
					var firstLoad = openProjectModel.loadedAt .Time;

					var storedDataset = new StoredDataset(
						guid: guid,
						dir: Path.Combine(persistenceRoot, "dataset_" + guid.ToString().ToLower()),
						name: "first",
						firstLoad: firstLoad,
						lastLoad: firstLoad);

					Directory.CreateDirectory(storedDataset.dir );

					var newOpenProjectModel = OpenProjectModel.empty.SetItem(0, storedDataset);

					// Only the info file is written here, before the model is returned.
					await saveStoredDataset(storedDataset);
					return newOpenProjectModel;
				}
				else
				{
					// Otherwise the last stored dataset is merged into the current model.
					var uncompressed = await loadStoredDataset(-1, CancellationToken.None, openProjectModel);

					// Intentionally drop all missing snapshot ids, for they are probably an unsatisfiable
					// XER missing dependencies, which currently seldom ends up being reopened manually by the user.
					uncompressed = uncompressed.SetItem(13, SetModule.Empty<int>());

					// The copy stamped with DateTime.Now is taken from the incoming model's last
					// dataset, then saved and placed into the loaded model.
					var nowLoaded = openProjectModel.storedDatasets [openProjectModel.storedDatasets .Length - 1].SetItem(5, DateTime.Now);

					await saveStoredDataset(nowLoaded);
					return uncompressed.SetItem(uncompressed.storedDatasets .Length - 1, nowLoaded);
				}
			}

			/// <summary>
			/// Moves the dataset folder at idx to a new GUID-named folder and writes a fresh info
			/// file there, keeping the old first and last load times; Directory.Move throws if the
			/// target exists or the source is missing.
			/// </summary>
			public static async Task<OpenProjectModel> archiveStoredDataset(string persistenceRoot, int idx, OpenProjectModel openProjectModel)
			{
				var oldDataset = openProjectModel.storedDatasets [idx];
				var archivedGuid = Guid.NewGuid();
				// The archive name uses DateTime.Now's default string form, which follows the
				// current culture.
				var newDataset = new StoredDataset(
					guid: archivedGuid,
					dir: Path.Combine(persistenceRoot, "dataset_" + archivedGuid.ToString().ToLower()),
					name: "archived dataset from " + DateTime.Now,
					firstLoad: oldDataset.firstLoad,
					lastLoad: oldDataset.lastLoad);

				// Copies the dataset array with the new archived entry appended at the end; the
				// entry at idx is kept as it was.
				var newStoredDatasets = new StoredDataset[openProjectModel.storedDatasets.Length + 1];
				for (int z = 0; z < openProjectModel.storedDatasets.Length; ++z) newStoredDatasets[z] = openProjectModel.storedDatasets[z];
				newStoredDatasets[openProjectModel.storedDatasets.Length] = newDataset;

				Directory.Move(oldDataset.dir, newDataset.dir);

				await saveStoredDataset(newDataset);

				return openProjectModel.SetItem(2, openProjectModel.storedDatasets.Length - 1)
				                       .SetItem(0, ArrayModule.OfSeq(new string[0]))
				                       .SetItem(1, ArrayModule.OfSeq(new string[0]))
				                       .SetItem(3, newStoredDatasets);
			}
		}
	}
}
