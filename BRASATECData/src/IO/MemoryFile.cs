/*
 * Collects written values in a byte buffer that grows on demand, keeping a write position and a
 * Length that records the furthest byte written; BufferContents returns a copy of exactly those
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BRASATEC.Data.IO
{
  public class MemoryFile
  {
    private readonly uint _growby = 1024;
    private byte[] _buffer;
    private uint _position;

    public MemoryFile()
    {
      _buffer = new byte[_growby];
      if( _buffer == null )
        throw new OutOfMemoryException();
    }

    public MemoryFile(uint growby)
    {
      _growby = growby;
      _buffer = new byte[_growby];
      if( _buffer == null )
        throw new OutOfMemoryException();
    }

    public byte[] BufferContents
    {
      get
      {
        byte[] buffer = new byte[Length];
        Array.Copy( _buffer, 0, buffer, 0, Length );
        return buffer;
      }
    }

    public uint Length { get; private set; }

    public uint Write(byte[] buf)
    {
      if( buf == null )
        throw new ArgumentNullException();

      uint len     = Convert.ToUInt32( buf.Length );

      // Growth comes in _growby steps until the write fits: with step 1024, a 1024-byte buffer and
      // position 1000, writing 3000 bytes grows it to 4096.
      if( _position + len > _buffer.Length )
      {
        uint newSize = Convert.ToUInt32( _buffer.Length ) + _growby;

        while( (_position + len) > newSize )
          newSize += _growby;

        byte[] buffer = new byte[newSize];
        _buffer.CopyTo( buffer, 0 );
        _buffer = buffer;
        GC.Collect();
      }

      buf.CopyTo( _buffer, _position );
      _position += len;

      if( _position > Length )
        Length = _position;

      return len;
    }

    public uint Write(UInt32 value)
    {
      // BitConverter gives bytes in the machine's byte order.
      return Write( BitConverter.GetBytes( value ) );
    }

    public uint Write(Int32 value)
    {
      return Write( BitConverter.GetBytes( value ) );
    }

    public uint Write(UInt16 value)
    {
      return Write( BitConverter.GetBytes( value ) );
    }

    public uint Write(Int16 value)
    {
      return Write( BitConverter.GetBytes( value ) );
    }

    public uint Write(bool value)
    {
      return Write( BitConverter.GetBytes( value ) );
    }

    public uint Write(double value)
    {
      return Write( BitConverter.GetBytes( value ) );
    }

    public uint Write(string value)
    {
      byte[] buf = Encoding.UTF8.GetBytes( value );
      // buf.Length is an int, so a 4-byte length goes first and then the UTF-8 bytes; the return
      // is 4 plus the byte count.
      return Write( buf.Length ) + Write( buf );
    }

  }
}
