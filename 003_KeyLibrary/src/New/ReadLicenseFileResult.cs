using System;

namespace KeyLibrary.New
{
    /// <summary>
    /// Immutable result of an attempt to read a license file.
    /// </summary>
    public class ReadLicenseFileResult
    {
        /// <summary>
        /// True if the file exists -- this could be true and ReadError not null (OS level read failure, etc).
        /// If this is true, either ReadError or FileContents will not be null.
        /// </summary>
        public bool FileExists { get; }

        /// <summary>
        /// not null if the file failed to read at OS level. Both ReadError and FileContents cannot be non-null.
        /// </summary>
        public Exception ReadError { get; }

        /// <summary>
        /// not null if the file was read correctly -- regardless of the content of the file.
        /// </summary>
        public string FileContents { get; }

        /// <summary>
        /// Creates the result, rejecting inconsistent combinations of arguments.
        /// </summary>
        /// <param name="fileExists"></param>
        /// <param name="readError"></param>
        /// <param name="fileContents"></param>
        public ReadLicenseFileResult(bool fileExists, Exception readError, string fileContents)
        {
            if ( readError != null && fileContents != null) { throw new InvalidOperationException("cannot have both file contents and an error"); }
            if ( fileContents != null && !fileExists ) { throw new InvalidOperationException("cannot have non-null file contents if the file does not exist"); }
            if ( readError != null && !fileExists) { throw new InvalidOperationException("there should not be a read error if the file does not exist"); }
            if (fileExists && readError == null && fileContents == null ) 
            { 
                throw new InvalidOperationException("if there file exists, there must be either a non-null fileContents (potentially empty), or a readError");
            }
            FileExists = fileExists;
            ReadError = readError;
            FileContents = fileContents;
        }
    }
}
