// Stand-in for UnityEngine.WWWForm: the fields and files of a form post, kept in the order added.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, object>> m_fields = new List<KeyValuePair<string, object>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, object>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            m_fields.Add(new KeyValuePair<string, object>(fieldName, new KeyValuePair<string, byte[]>(fileName, contents)));
        }
    }
}
