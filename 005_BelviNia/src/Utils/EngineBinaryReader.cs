using JetBrains.Annotations;
using System.IO;
using System.Text;

namespace BelviNia.Utils
{
	/// <summary>
	/// A BinaryReader that has been modified to read strings in the specific way that the BRINOTIA 3.x
	/// engine writes them.  This means that the byte count is written as a 32-bit integer prefix
	/// rather than a variable-length 7-bit encoded integer.
	/// </summary>
	public class EngineBinaryReader : BinaryReader
	{
		/// <summary>
		/// Initializes a new binary reader for the specified input.
		/// </summary>
		/// <param name="input">
		/// The stream to use.  Stream does not have to support seeking, but if it does not,
		/// the binary reader will assume that the written binary is not of the Microsoft Foundation Class (MFC)
		/// variety.  If the stream supports seeking, the binary reader will attempt to determine what kind of
		/// binary is being read.
		/// </param>
		public EngineBinaryReader([NotNull] Stream input) : base(input, Encoding.UTF8)
		{
			// A stream that cannot seek cannot be rewound, so it must start with the magic number
			// or construction fails.
			if(!input.CanSeek)
			{
				var readValue = ReadUInt32();
				if(_magic != readValue)
					throw new System.ArgumentException("EngineBinaryReader: bad magic number.");
				return;
			}

			var startPos = input.Position;
			var mfcMagic = ReadUInt32();
			// When the magic number is absent, the reader treats the input as the MFC format and
			// rewinds so those bytes are read again as data.
			if(_magic != mfcMagic)
			{
				_mfc = true;
				input.Position = startPos;
			}
		}

		public override string ReadString()
		{
			if(_mfc)
				return ReadCString();
			// The non-MFC format uses a 32-bit byte count followed by big-endian UTF-16 text.
			var stringLengthInBytes = ReadUInt32();
			var bytes = ReadAvailableBytes(stringLengthInBytes);
			return Encoding.BigEndianUnicode.GetString(bytes);
		}

		// Reads up to count bytes in chunks, so that the buffer grows only with the data actually present.
		private byte[] ReadAvailableBytes(long count)
		{
			const int chunkSize = 81920;
			if(count <= chunkSize)
				return ReadBytes((int)count);

			// A large declared length is read in chunks, so a truncated stream returns only the
			// bytes actually present.
			using(var buffer = new MemoryStream())
			{
				while(count > 0)
				{
					var chunk = ReadBytes((int)System.Math.Min(count, chunkSize));
					if(chunk.Length == 0)
						break;
					buffer.Write(chunk, 0, chunk.Length);
					count -= chunk.Length;
				}
				return buffer.ToArray();
			}
		}

		// Classical string reading methods 
		private string ReadCString()
		{
			var length = ReadCStringLength(out var characterSize);

			if(characterSize == CStringCharacterType.Char)
			{
				var bytes = ReadAvailableBytes(length);
				return Encoding.ASCII.GetString(bytes);
			}

			// Wide strings give a length in characters, each two bytes, read as little-endian
			// UTF-16.
			var widebytes = ReadAvailableBytes((long)length * sizeof(char));
			return Encoding.Unicode.GetString(widebytes);
		}

		private enum CStringCharacterType { Char, WChar };

		/// <summary>
		/// Lengths escalate in size: a byte below 0xff, otherwise a ushort below 0xffff, otherwise
		/// a uint. The marker 0xfffe after 0xff switches to wide characters and restarts at a byte.
		/// </summary>
		private uint ReadCStringLength(out CStringCharacterType characterSize)
		{
			characterSize = CStringCharacterType.Char;
			var value = ReadByte();
			if(value < 0xff)
				return value;

			var value2 = ReadUInt16();
			if(value2 == 0xfffe)
			{
				characterSize = CStringCharacterType.WChar;
				value = ReadByte();
				if(value < 0xff)
					return value;

				value2 = ReadUInt16();
			}
			if(value2 < 0xffff)
				return value2;

			var value4 = ReadUInt32();
			if(value4 < 0xffffffff)
				return value4;

			// The all-ones 32-bit value is reserved and is rejected here.
			throw new IOException("Invalid CString length.");
		}

		private readonly bool _mfc;
		private uint _magic = 4207868622; // See CArchive::readPREAMBLE32()
	}
}
