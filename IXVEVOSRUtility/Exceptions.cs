using System;

namespace IXVEVO.SR.Utility
{
    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class UpdateApplicationException : Exception
    {
        /// <summary>
        /// Each exception type offers a parameterless constructor and a message constructor. The
        /// type itself tells callers which step failed.
        /// </summary>
        public UpdateApplicationException() : base() { }
        public UpdateApplicationException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class NotEnoughSpaceOnSystemException : Exception
    {
        /// <summary>
        /// Thrown by Library.createTempSrLocation when no volume has the required free space.
        /// </summary>
        public NotEnoughSpaceOnSystemException() : base() { }
        public NotEnoughSpaceOnSystemException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class NetUseException : Exception
    {
        public NetUseException() : base() { }
        public NetUseException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Path Not Exists Exception.
    /// </summary>
    public class InvalidPathException : Exception
    {
        /// <summary>
        /// Thrown by Library.createTempSrLocation when the source folder does not exist.
        /// </summary>
        public InvalidPathException() : base() { }
        public InvalidPathException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class ManifestOperationException : Exception
    {
        public ManifestOperationException() : base() { }
        public ManifestOperationException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class ManifestPlatformNotSupportedException : ManifestOperationException
    {
        /// <summary>
        /// This derives from ManifestOperationException, so a handler for that type also catches
        /// this one.
        /// </summary>
        public ManifestPlatformNotSupportedException() : base() { }
        public ManifestPlatformNotSupportedException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class LibraryException : Exception
    {
        /// <summary>
        /// Thrown by Library.regRead when a key exists but the requested value cannot be read.
        /// </summary>
        public LibraryException() : base() { }
        public LibraryException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class XmlParserException : Exception
    {
        public XmlParserException() : base() { }
        public XmlParserException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class loadManifestException : XmlParserException
    {
        /// <summary>
        /// This derives from XmlParserException, so handlers for XmlParserException also catch this
        /// one.
        /// </summary>
        public loadManifestException() : base() { }
        public loadManifestException(string message) : base(message) { }
    }

    /// <summary>
    /// Summary description for Exception.
    /// </summary>
    public class RomCheckException : Exception
    {
        public RomCheckException() : base() { }
        public RomCheckException(string message) : base(message) { }
    }
}
