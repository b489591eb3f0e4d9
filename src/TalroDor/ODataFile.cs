/*
 * Stores keyed values of a few fixed types in memory and writes them to, or reads them from, a
 * binary file under the application's persistent data path. Three parallel lists hold the key, the
 * raw bytes and the type code at the same index, and every AddData overload appends to all three
 * together. Getters find the first index with a matching key and turn its bytes back into a value
 * with BitConverter. String and byte-array entries carry a four-byte length prefix inside their
 * buffer, which SaveFile writes as is and LoadFile rebuilds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace TalroDor
{
	public class ODataFile
	{
		/// <summary>
		/// Index i in keyList, dataList and typeList describes one entry, so the three lists must
		/// grow and be read in step.
		/// </summary>
		List<string> keyList;
		List<byte[]> dataList;
		List<DataTypeCode> typeList;
		
		public ODataFile()
		{
			keyList = new List<string>();
			dataList = new List<byte[]>();
			typeList = new List<DataTypeCode>();
		}
		/// <summary>
		/// Linear search that returns the first match, so with duplicate keys the earliest added or
		/// loaded entry wins. A missing key gives -1, which the List indexer in GetDataBuff rejects
		/// with an exception, so callers can test CheckHaveData first.
		/// </summary>
		private int GetKeyIndex(string key)
		{
			for (int i = 0; i < keyList.Count; i++)
			{
				if(keyList[i]==key)
				{
					return i;
				}
			}
			return -1;
		}
		private byte[] GetDataBuff(int index)
		{
			
			return dataList[index];
		}
		public byte[] GetDataBuff(string key)
		{
			
			return GetDataBuff(GetKeyIndex(key));
		}
		public DataTypeCode GetTypeCode(int index)
		{
			return typeList[index];
		}
		/// <summary>
		/// The numeric getters decode the leading bytes of the buffer as the requested type and do
		/// not consult typeList.
		/// </summary>
		public int GetIntData(string key)
		{
			return System.BitConverter.ToInt32(GetDataBuff(GetKeyIndex(key)),0);
		}
		public uint GetUintData(string key)
		{
			return System.BitConverter.ToUInt32(GetDataBuff(GetKeyIndex(key)), 0);
		}
		public long GetLongData(string key)
		{
			return System.BitConverter.ToInt64(GetDataBuff(GetKeyIndex(key)), 0);
		}
		public ulong GetUlongData(string key)
		{
			return System.BitConverter.ToUInt64(GetDataBuff(GetKeyIndex(key)), 0);
		}
		public float GetFloatData(string key)
		{
			return System.BitConverter.ToSingle(GetDataBuff(GetKeyIndex(key)), 0);
		}
		/// <summary>
		/// Decodes the stored ASCII text, without its length prefix.
		/// </summary>
		public string GetStringData(string key)
		{
			return System.Text.Encoding.ASCII.GetString(GetByteArrayData(GetDataBuff(GetKeyIndex(key))));
		}
		
		/// <summary>
		/// Expects a buffer with a four-byte length prefix as built by AddData. Missing trailing
		/// bytes are left as zero, e.g. prefix 5 with 3 bytes copies 3.
		/// </summary>
		public byte[] GetByteArrayData(byte[] buf)
		{
			int length = System.BitConverter.ToInt32(buf, 0);
			byte[] getBuf = new byte[length];
			System.Array.Copy(buf, 4, getBuf, 0, System.Math.Min(length, buf.Length - 4));
			return getBuf;
		}
		
		/// <summary>
		/// Appends without looking for an existing key, so adding the same key twice keeps both
		/// entries.
		/// </summary>
		public void AddData(string key, byte b)
		{
			keyList.Add(key);
			dataList.Add(new byte[] { b });
			typeList.Add(DataTypeCode.Byte);
		}
		
		public void AddData(string key, int b)
		{
			keyList.Add(key);
			dataList.Add(System.BitConverter.GetBytes(b));
			typeList.Add(DataTypeCode.Int);
		}
		public void AddData(string key, uint b)
		{
			keyList.Add(key);
			dataList.Add(System.BitConverter.GetBytes(b));
			typeList.Add(DataTypeCode.Uint);
		}
		
		public void AddData(string key, long b)
		{
			keyList.Add(key);
			dataList.Add(System.BitConverter.GetBytes(b));
			typeList.Add(DataTypeCode.Long);
		}
		public void AddData(string key, ulong b)
		{
			keyList.Add(key);
			dataList.Add(System.BitConverter.GetBytes(b));
			typeList.Add(DataTypeCode.Ulong);
		}
		public void AddData(string key, float b)
		{
			keyList.Add(key);
			dataList.Add(System.BitConverter.GetBytes(b));
			typeList.Add(DataTypeCode.Float);
		}
		
		/// <summary>
		/// ASCII encoding, after a four-byte length prefix.
		/// </summary>
		public void AddData(string key, string b)
		{
			keyList.Add(key);
			
			byte[] d = System.Text.Encoding.ASCII.GetBytes(b);
			byte[] f = new byte[d.Length + 4];
			System.BitConverter.GetBytes(d.Length).CopyTo(f, 0);
			d.CopyTo(f, 4);
			dataList.Add(f);
			
			typeList.Add(DataTypeCode.String);
		}
		public void AddData(string key, byte[] b)
		{
			keyList.Add(key);
			byte[] d = new byte[b.Length+4];
			System.BitConverter.GetBytes(b.Length).CopyTo(d, 0);
			b.CopyTo(d,4);
			dataList.Add(d);
			typeList.Add(DataTypeCode.ByteArray);
		}
		public bool CheckHaveData(string key)
		{
			return keyList.Contains(key);
		}
		
		
		public void SaveFile(string fileName)
		{
			fileName = Application.persistentDataPath + "/" + fileName;
			Debug.Log("Save file name:" + fileName);
			// FileMode.Create replaces any existing file of the same name.
			FileStream fs = new FileStream(fileName, FileMode.Create);
			BinaryWriter bwriter = new BinaryWriter(fs);
			
			// The layout is an int count, then for each entry the key as BinaryWriter's
			// length-prefixed string, one type-code byte and the raw buffer. Write(byte[]) adds no
			// length of its own, so LoadFile relies on the type code to know each entry's size.
			bwriter.Write(keyList.Count);
			for (int i = 0; i < keyList.Count; i++)
			{
				bwriter.Write(keyList[i]);
				bwriter.Write((byte)typeList[i]);
				bwriter.Write(dataList[i]);
			}
			
			fs.Flush();
			fs.Close();
		}
		
		
		public bool LoadFile(string fileName)
		{
			fileName = Application.persistentDataPath + "/" + fileName;
			Debug.Log("Load file name:" + fileName);
			if (!File.Exists(fileName))
			{
				return false;
			}
			
			
			FileStream fs = new FileStream(fileName, FileMode.Open);
			try
			{
				BinaryReader reader = new BinaryReader(fs);
			
			
				int l = reader.ReadInt32();
				for (int i = 0; i < l; i++)
				{
					string k = reader.ReadString();
					// Entries are appended to whatever this instance already holds, so after
					// loading into a non-empty object the older entries still win lookups.
					keyList.Add(k);
					DataTypeCode c = (DataTypeCode)reader.ReadByte();
					typeList.Add(c);
				
					switch (c)
					{
						case DataTypeCode.Byte:
							// These sizes match what BitConverter.GetBytes produced in AddData: 1
							// byte for byte, 4 for int, uint and float, and 8 for long and ulong.
							dataList.Add(reader.ReadBytes(1));
							break;
						case DataTypeCode.Int:
							dataList.Add(reader.ReadBytes(4));
							break;
						case DataTypeCode.Uint:
							dataList.Add(reader.ReadBytes(4));
							break;
						case DataTypeCode.Long:
							dataList.Add(reader.ReadBytes(8));
							break;
						case DataTypeCode.Ulong:
							dataList.Add(reader.ReadBytes(8));
							break;
						case DataTypeCode.Float:
							dataList.Add(reader.ReadBytes(4));
							break;
						case DataTypeCode.String:
						case DataTypeCode.ByteArray:
							// Keeps the length prefix, so a loaded buffer reads and saves back like a
							// freshly added one.
							int length = reader.ReadInt32();
							byte[] buf = new byte[length + 4];
							System.BitConverter.GetBytes(length).CopyTo(buf, 0);
							reader.ReadBytes(length).CopyTo(buf, 4);
							dataList.Add(buf);
							break;
					}
				}
			}
			finally
			{
				// Closing in finally releases the stream even when a truncated file makes the
				// reader throw, and the exception still reaches the caller.
				fs.Close();
			}
			Debug.Log("Load ok.");
			return true;
		}
	}
}
