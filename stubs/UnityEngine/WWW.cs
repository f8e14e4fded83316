// Stand-in for the engine's WWW and WWWForm: no server on this machine answers the addresses the game asks (pictures, quotes), so a request finishes at once with an error and no data.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
            Debug.Log("[WWW] " + url + ": " + error);
        }

        public string url { get; private set; }

        public bool isDone { get { return true; } }

        public string error { get { return "Cannot resolve destination host"; } }

        public string text { get { return ""; } }

        public byte[] bytes { get { return new byte[0]; } }

        public Texture2D texture { get { return null; } }

        public override bool keepWaiting { get { return false; } }
    }

    /// <summary>The fields and files of a form post, kept as given.</summary>
    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        internal readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public void AddField(string fieldName, string value) { fields[fieldName] = value; }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { files[fieldName] = contents; }
    }
}
