// Stand-in for UnityEngine.TextAsset: a text or binary file from Resources.
using System.Text;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }
    }
}
