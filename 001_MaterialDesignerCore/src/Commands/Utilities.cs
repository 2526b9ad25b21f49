using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.FileManagement;
using Melmedex.Core.FileManagement.Commands;
using System.IO;
using System.Diagnostics;
using System;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    public class Utilities
    {
        /// <summary>
        /// A null or empty location does nothing. A registered file goes to the DataReference
        /// overload. An unregistered file is moved to backup, and then each additional extension is
        /// handled as a sibling file.
        /// </summary>
        public static void UnregisterAndBackupFile(IFullContext context, string location, DataContainerReference container, IEnumerable<string> additionalExtensions)
        {
            
            if (string.IsNullOrEmpty(location)) return;

            var dataRef = Melmedex.Core.FileManagement.Queries.GetRegisteredFileQuery.InvokeAndWait(context, location);
            if (dataRef != null)
            {
                UnregisterAndBackupFile(context, dataRef, container, additionalExtensions);
            }
            else
            {
                if (!string.IsNullOrEmpty(location))
                {
                    BackupFile(context, location, true);
                    //Unregister all the additional extensions
                    if (additionalExtensions != null)
                    {
                        foreach (var ext in additionalExtensions)
                        {
                            // Each extension replaces the previous one and does not stack. For
                            // example, "a.geo" with "log" gives "a.log", and then "bak" gives
                            // "a.bak".
                            location = Path.ChangeExtension(location, ext);

                            // Passing null for the extensions keeps the recursion to one level.
                            UnregisterAndBackupFile(context, location, container, null);
                        }
                    }
                }
            }
        }

        public static void UnregisterAndBackupFile(IFullContext context, DataReference file, DataContainerReference container, IEnumerable<string> additionalExtensions)
        {
            long count;
            string location = null;
            bool unregister = true;
            // For a null or dead reference, location stays null, so nothing is unregistered or
            // backed up.
            if ((file != null) && (file.IsAlive))
            {
                List<DataContainerReference> associatedContainers;
                //Get various properties while we have the lock in place
                using (context.ContainerReadLock(file.Container))
                {
                    location = (string)context.Project.GetProperty(file, "Location");
                    count = FileReferenceEntityReader.GetReferenceCount(file, context.Project);

                    associatedContainers = FileReferenceEntityReader.GetContainerAssociations(file, context.Project);
                }

                if (associatedContainers != null)
                {
                    // The file is fully unregistered only if every associated container is this
                    // one. An empty list also counts as all.
                    unregister = associatedContainers.All(associatedContainer => associatedContainer == container);
                }

                // The association is removed, and one unregister happens even when the file is
                // shared with another container.
                DisassociateFileWithContainerCommand.InvokeAndWait(context, file, container);
                UnregisterFileCommand.InvokeAndWait(context, file, true, true);

                //note: the registered counter is refcount -1
                if (unregister)
                {
                    // With count 3, the call above plus i = 1 and 2 unregister three times. With
                    // count 0 or 1 the loop does not run.
                    for (int i = 1; i < count; i++)
                    {
                        UnregisterFileCommand.InvokeAndWait(context, file, true, true);
                    }
                }


            }

            if (!string.IsNullOrEmpty(location))
            {
                // When the file is shared, unregister is false, so it is backed up by copy and
                // stays in place.
                BackupFile(context, location, unregister);
                if (additionalExtensions != null)
                {
                    foreach (var ext in additionalExtensions)
                    {
                        location = Path.ChangeExtension(location, ext);
                        UnregisterAndBackupFile(context, location, container, null);
                    }
                }
            }
        }

        /// <summary>
        /// With remove false, an existing file is backed up and kept. With remove true, it is moved
        /// to backup. A missing file leads to no backup.
        /// </summary>
        public static void BackupFile(IFullContext context, string location, bool remove)
        {
            if (File.Exists(location))
            {
                if (!remove)
                {
                    context.Project.FileManager.BackupFile(location);
                    return;
                }
                else
                {
                    context.Project.FileManager.MoveFileToBackup(location);
                }
            }

            // Reached only with remove true or a missing file. A copy that still exists after the
            // move is deleted.
            if (File.Exists(location))
            {
                try
                {
                    File.Delete(location);
                }
                catch (Exception e)
                {
                    // A failed delete is only traced and is not rethrown.
                    Trace.TraceError(e.Message);
                }

            }
        }

        /// <summary>
        /// Copy and register a new file with the specified DataContainerReference.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="container">The container to associate the file with.</param>
        /// <param name="cwd">The destination directory of new file.</param>
        /// <param name="inputFile">The name of the source file.</param>
        /// <param name="newFileNameWithoutExt">The new destination file name without extension. If null or empty, the source file name is kept.</param>
        /// <returns>A reference to the newly created file.</returns>
        public static DataReference CopyAndRegisterFile(IFullContext context, DataContainerReference container, string cwd, string inputFile, string newFileNameWithoutExt)
        {
            var copiedFileRef = CopyAndRegisterFile(context, cwd, inputFile, newFileNameWithoutExt);

            if (copiedFileRef != null)
            {
                AssociateFileWithContainerCommand.InvokeAndWait(context, copiedFileRef, container);
            }

            return copiedFileRef;
        }

        /// <summary>
        /// Copy a file to the specified directory and register the copy, keeping the source file's extension.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="cwd">The destination directory of new file.</param>
        /// <param name="inputFile">The name of the source file.</param>
        /// <param name="newFileNameWithoutExt">The new destination file name without extension. If null or empty, the source file name is kept. Example: for a.bin, 
        ///   when this param is null or "", output filename is a.bin, 
        ///   when it's "n", output is n.bin. </param>
        /// <returns>A reference to the registered file, or null if nothing was copied or the file type is unknown.</returns>
        public static DataReference CopyAndRegisterFile(IFullContext context, string cwd, string inputFile, string newFileNameWithoutExt)
        {
            //Copy file to target directory. Name might be changed.
            var copiedfilelocation = CopyFile(cwd, inputFile, newFileNameWithoutExt);

            // Null when the source path is empty or the file does not exist.
            if (string.IsNullOrEmpty(copiedfilelocation)) return null;

            //Register new file with context.
            var filetype = Melmedex.Core.FileManagement.Queries.GetFileTypeOfFileQuery.InvokeAndWait(context, inputFile);
            // The type is looked up from the source file, not the copy. If the type is unknown,
            // the copy stays on disk unregistered.
            if (filetype != null)
            {
                return Melmedex.Core.FileManagement.Commands.RegisterFileCommand.InvokeAndWait(context, copiedfilelocation, null, filetype);
            }

            return null;
        }

        /// <summary>
        /// Copy and register a new file with the specified DataContainerReference and the active addin directory as cwd.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="container">The container to associate the file with.</param>
        /// <param name="fileRef">The reference to the source file.</param>
        /// <param name="systemId">The system id of the addin.</param>
        /// <param name="newFileNameWithoutExt">The new destination file name without extension. If null or empty, the source file name is kept.</param>
        /// <returns>A reference to the newly created file.</returns>
        public static DataReference CopyAndRegisterFile(IFullContext context, DataContainerReference container, DataReference fileRef, string systemId, string newFileNameWithoutExt)
        {
            // A null or dead reference returns null without copying anything.
            if ((fileRef == null) || (!fileRef.IsAlive))
                return null;

            var cwd = context.Project.FileManager.GetActiveAddinDirectoryPath(systemId, "MD");
            var file = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<string>(context, fileRef, "Location");

            return CopyAndRegisterFile(context, container, cwd, file, newFileNameWithoutExt);
        }

        public static string CopyFile(string cwd, string inputFile, string newFileNameWithoutExt)
        {
            if (string.IsNullOrEmpty(inputFile) || !File.Exists(inputFile))
                return null;

            String destfile;
            if (string.IsNullOrEmpty(newFileNameWithoutExt))
            {
                destfile = Path.Combine(cwd, Path.GetFileName(inputFile));
            }
            else
            {
                destfile = Path.Combine(cwd, newFileNameWithoutExt) + Path.GetExtension(inputFile);
            }

            // An existing destination file is overwritten.
            File.Copy(inputFile, destfile, true);
            return destfile;
        }
    }
}
