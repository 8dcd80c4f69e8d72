/*
 * An Exception subclass that adds no members; its three constructors mirror those of Exception and
 * pass their arguments straight to the base.
 */
using System;

namespace PrisaVan.SermonTracker
{
    class SermonDataException : Exception
    {
        #region standard contructors and accessors

        public SermonDataException()
            : base()
        {
        }

        public SermonDataException(string message)
            : base(message)
        {
        }

        public SermonDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }
}
