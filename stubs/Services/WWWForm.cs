// Stands in for Unity's WWWForm: keeps its text fields and binary data (read by the Facebook stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        internal readonly Dictionary<string, byte[]> binary = new Dictionary<string, byte[]>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { binary[fieldName] = contents; }
    }
}
