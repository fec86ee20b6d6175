// Stand-in for UnityEngine (Unity's engine API): WWW. Reads file:// and http:// URLs as Unity does, and
// jar:file://<dataPath>!/assets/<x> (Unity's streaming-assets URL on Android) as <dataPath>/StreamingAssets/<x>.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
    /// <summary>A download; a coroutine that yields it resumes once it is done.</summary>
    public class WWW : IDisposable
    {
        readonly string urlValue;
        readonly ManualResetEvent finished = new ManualResetEvent(false);
        byte[] data;
        string errorValue;
        volatile bool done;

        public WWW(string url)
        {
            urlValue = url;
            string file = LocalPath(url);
            if (file != null)
            {
                if (File.Exists(file))
                {
                    data = File.ReadAllBytes(file);
                }
                else
                {
                    errorValue = "Couldn't open file " + file;
                }
                Finish();
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                new Thread(Download) { IsBackground = true }.Start();
            }
            else
            {
                errorValue = "<url> malformed";
                Finish();
            }
        }

        static string LocalPath(string url)
        {
            const string jar = "jar:file://";
            const string assets = "!/assets/";
            if (url.StartsWith(jar, StringComparison.OrdinalIgnoreCase))
            {
                int bang = url.IndexOf(assets, StringComparison.Ordinal);
                if (bang < 0)
                {
                    return url.Substring(jar.Length);
                }
                return Path.Combine(Path.Combine(url.Substring(jar.Length, bang - jar.Length), "StreamingAssets"), Uri.UnescapeDataString(url.Substring(bang + assets.Length)));
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return Uri.UnescapeDataString(url.Substring("file://".Length));
            }
            return null;
        }

        void Download()
        {
            try
            {
                using (var client = new WebClient { Proxy = null })
                {
                    data = client.DownloadData(urlValue);
                }
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                errorValue = response != null ? (int)response.StatusCode + " " + response.StatusDescription : e.Message;
            }
            catch (Exception e)
            {
                errorValue = e.Message;
            }
            Finish();
        }

        void Finish()
        {
            done = true;
            finished.Set();
        }

        public string url { get { return urlValue; } }

        public bool isDone { get { return done; } }

        /// <summary>
        /// Progress goes straight from 0 to 1 when the download finishes in this stub, unlike
        /// Unity, whose WWW reports fractional progress while the data arrives.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }

        /// <summary>Null when the download succeeded, else what went wrong.</summary>
        public string error
        {
            get
            {
                finished.WaitOne();
                return errorValue;
            }
        }

        public byte[] bytes
        {
            get
            {
                finished.WaitOne();
                return data ?? new byte[0];
            }
        }

        public string text
        {
            get
            {
                finished.WaitOne();
                return data == null ? "" : Engine.DecodeText(data);
            }
        }

        /// <summary>The downloaded bundle (its assets are placeholders); null when the download failed.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                finished.WaitOne();
                return data == null ? null : new AssetBundle();
            }
        }

        public void Dispose()
        {
        }
    }
}
