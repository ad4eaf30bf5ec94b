// Stand-in for UnityEngine (Unity engine): WWW and WWWForm. There is no network: each request is recorded in
// WWW.Requests and is done at once, without error unless a test sets WWW.FailWith.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString()));
        }

        // Stand-in: the fields in the order they were added.
        public IList<KeyValuePair<string, string>> Fields
        {
            get { return m_Fields.AsReadOnly(); }
        }
    }

    public sealed class WWW
    {
        // Stand-in: every request made, in order.
        public static readonly List<WWW> Requests = new List<WWW>();

        // Stand-in: when not null, every new request fails with this error text.
        public static string FailWith;

        private readonly string m_Url;
        private readonly WWWForm m_Form;
        private readonly string m_Error;

        public WWW(string url, WWWForm form)
        {
            m_Url = url;
            m_Form = form;
            m_Error = FailWith;
            Requests.Add(this);
        }

        public string url
        {
            get { return m_Url; }
        }

        // Stand-in: the form posted with the request (null for a GET).
        public WWWForm form
        {
            get { return m_Form; }
        }

        public bool isDone
        {
            get { return true; }
        }

        public string error
        {
            get { return m_Error; }
        }
    }
}
