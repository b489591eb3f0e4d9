// Stands in for Unity's TextAsset: a file's bytes (and its text) loaded through Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];

        public TextAsset()
        {
        }

        /// <summary>Host side: a text asset holding these bytes.</summary>
        public TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            data = bytes == null ? new byte[0] : (byte[])bytes.Clone();
        }

        public byte[] bytes
        {
            get { return (byte[])data.Clone(); }
        }

        /// <summary>The bytes read as UTF-8.</summary>
        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }
}
