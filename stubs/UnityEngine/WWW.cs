// Stand-in for Unity's WWW and WWWForm, written for this project: a real HTTP request through
// HttpClient (POST of the form's fields as application/x-www-form-urlencoded, GET without a form).
// A coroutine that yields a WWW resumes once the answer is in: the frame waits for it, so simulated
// time does not pass while a request is out.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                    sb.Append(sb.Length > 0 ? "&" : "").Append(System.Uri.EscapeDataString(f.Key)).Append('=').Append(System.Uri.EscapeDataString(f.Value));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] body = new byte[0];
        string failure;

        public WWW(string url, WWWForm form) { task = Send(url, form); }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage r;
                if (form == null) r = await client.GetAsync(url).ConfigureAwait(false);
                else
                {
                    var content = new ByteArrayContent(form.data);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    r = await client.PostAsync(url, content).ConfigureAwait(false);
                }
                using (r)
                {
                    body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (System.Exception e) { failure = e.InnerException?.Message ?? e.Message; }
        }

        /// <summary>Blocks until the answer is in (a coroutine waiting on this WWW uses it).</summary>
        internal void WaitDone() { try { task.Wait(); } catch (System.Exception) { } }

        public bool isDone => task.IsCompleted;
        /// <summary>null on success (2xx); the status or the failure's message otherwise.</summary>
        public string error => isDone ? failure : null;
        public string text => isDone ? Encoding.UTF8.GetString(body) : "";
    }
}
