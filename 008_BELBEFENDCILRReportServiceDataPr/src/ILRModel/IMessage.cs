/*
 * Minimal read-only view of an ILR message, reaching only the header's file preparation date.
 */
using System;

namespace BELBEFEN.DC.ILR.Model.Interface
{
    public interface IMessage
    {
        IHeader HeaderEntity { get; }
    }

    public interface IHeader
    {
        ICollectionDetails CollectionDetailsEntity { get; }
    }

    public interface ICollectionDetails
    {
        DateTime FilePreparationDate { get; }
    }
}
