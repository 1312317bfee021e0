using System;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Application
{
    /// <summary>
    /// Interface for serialization/deserialization to a memory mapped file
    /// </summary>
    public interface IMemoryMappedFileSerialization
    {
        /// <summary>
        /// Returns the size of the serialized item if one were to write it to a stream.
        /// </summary>
        /// <param name="includeid">True to account for the id of the object as well</param>
        /// <returns>Total size of the serialized data</returns>
        Int32 GetSerializedSize(Boolean includeid);

        /// <summary>
        /// Write the object to the specified MemoryMappedViewAccessor
        /// object. Must be consistent with the GetSerializedSize method
        /// in determining size.
        /// </summary>
        void Serialize(MemoryMappedViewAccessor va, Boolean includeid);


        /// <summary>
        /// Write the object to the specified BinaryWriter
        /// object. Must be consistent with the GetSerializedSize method
        /// in determining size.
        /// </summary>
        void Serialize(BinaryWriter writer, Boolean includeid);

        /// <summary>
        /// Read the object from the specified MemoryMappedViewAccessor.
        /// </summary>
        /// <param name="va">The view that has the object data</param>
        /// <param name="includeid">True if there is an id written first</param>
        /// <returns>The size of the data deserialized</returns>
        Int64 Deserialize(MemoryMappedViewAccessor va, Boolean includeid);
    }

}
