/*
 * Wraps a SqliteDataReader with typed getters by column name or index. Failed reads are caught,
 * logged with Debug.LogError and return a default instead of throwing. A database null gives an
 * empty string, 0 or 0f, or the default in the named GetInt. Dispose closes the reader.
 */
using UnityEngine;
using System;
using Mono.Data.Sqlite;

namespace TalroDor
{
    /// <summary>
    /// 数据查询结果封装
    /// </summary>
    public class SqliteDataReaderHelper : IDisposable
    {
        /// <summary>
        /// 查询结果
        /// </summary>
        private SqliteDataReader _dataReader;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dataReader">数据结果集</param>
        public SqliteDataReaderHelper(SqliteDataReader dataReader)
        {
            // The reader is used as given; Read and the getters need it to be non-null.
            _dataReader = dataReader;
        }

        /// <summary>
        /// 查询结果集
        /// </summary>
        public SqliteDataReader dataReader { get { return _dataReader; } }

        public void Dispose()
        {
            // Closes the reader only when one was given.
            if (_dataReader != null)
                _dataReader.Close();
        }

        /// <summary> 功能:遍历查询到的数据 </summary>
        /// <returns> 结果 </returns>
        public bool Read()
        {
            // Moves to the next row and returns false when none are left; call it before any
            // getter.
            return _dataReader.Read();
        }

        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="index">序号</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>字符串</returns>
        public string GetString(int index, string defaultValue)
        {
            try
            {
                // A null column returns an empty string, not defaultValue; defaultValue is
                // returned only after an exception, such as an index out of range.
                if (_dataReader.IsDBNull(index))
                {
                    return string.Empty;
                }
                return _dataReader.GetString(index);
            }
            catch(Exception e)
            {
                Debug.LogError("GetString fail. " + index + " " + e.Message + "\n" + e.StackTrace);
            }
            return defaultValue;
        }

        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>字符串</returns>
        public string GetString(string fieldName, string defaultValue)
        {
            try
            {
                // GetOrdinal throws for an unknown column name; the catch logs it and returns
                // defaultValue.
                int index = _dataReader.GetOrdinal(fieldName);
                if (_dataReader.IsDBNull(index))
                {
                    return string.Empty;
                }

                return _dataReader.GetString(index);
            }
            catch(Exception e)
            {
                Debug.LogError("GetString fail. " + fieldName + " " + e.Message + "\n" + e.StackTrace);
            }

            return defaultValue;
        }

        public string GetString(string fieldName)
        {
            // Uses the empty string as the default.
            return GetString(fieldName, string.Empty);
        }

        public string GetString(int index)
        {
            // Uses the empty string as the default.
            return GetString(index, string.Empty);
        }

        /// <summary>
        /// 获取整型值
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>整型值</returns>
        public int GetInt(string fieldName, int defaultValue)
        {
            try
            {
                int index = _dataReader.GetOrdinal(fieldName);
                // Here a null column gives defaultValue, unlike GetString and GetFloat.
                if (_dataReader.IsDBNull(index))
                    return defaultValue;
                return _dataReader.GetInt32(index);
            }
            catch(Exception e)
            {
                Debug.LogError("GetInt() fail. " + fieldName + " " + e.Message + "\n" + e.StackTrace);
            }
            return defaultValue;
        }

        public int GetInt(string fieldName)
        {
            // Uses 0 as the default.
            return GetInt(fieldName, 0);
        }

        /// <summary>
        /// 获取整型值
        /// </summary>
        /// <param name="index">序号</param>
        /// <returns>整型值</returns>
        public int GetInt(int index)
        {
            try
            {
                // This overload has no default: both a null column and a failed read give 0.
                if (_dataReader.IsDBNull(index))
                    return 0;
                return _dataReader.GetInt32(index);
            }
            catch (Exception e)
            {
                Debug.LogError("GetInt() fail. " + index + " " + e.Message + "\n" + e.StackTrace);
            }

            return 0;
        }

        public float GetFloat(string fieldName, float defaultValue)
        {
            try
            {
                int index = _dataReader.GetOrdinal(fieldName);
                // A null column gives 0f whatever defaultValue is; defaultValue is used only when
                // the read throws.
                if (_dataReader.IsDBNull(index))
                    return 0f;
                return _dataReader.GetFloat(index); 
            }
            catch(Exception e)
            {
                Debug.LogError("GetFloat() fail. " + fieldName + " " + e.Message + "\n" + e.StackTrace);
            }
            return defaultValue;
        }

        public float GetFloat(string fieldName)
        {
            // Uses 0f as the default.
            return GetFloat(fieldName, 0f);
        }
    }
}
