/*
 * Parses a raw HTTP response header block. The second space-separated token of the first line
 * becomes StatusCode, which stays 0 when missing or non-numeric. Each later "name: value" line is
 * stored under its lowercased name, and the first occurrence of a name wins. ContentLength,
 * ContentType and IsVideo read from that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Galsavo.LatencySimulator {
    internal class HttpHeaders
    {
        public int StatusCode { get; private set; }
        private Dictionary<string, string> _headers = new Dictionary<string, string>();

	    public HttpHeaders(string headersString)
	    {
            string[] headers = headersString.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            // For a status line like "HTTP/1.1 200 OK", status[1] is "200".
            string[] status = headers[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int statusCode = 0;
            if (int.TryParse(status[1], out statusCode))
                StatusCode = statusCode;

            for(int index=1; index<headers.Length; index++) {
                int i = headers[index].IndexOf(':');

                // Only lines whose colon is past the first character are stored; lines without a
                // colon are skipped.
                if (i > 0) {
                    string key = headers[index].Substring(0, i).ToLower();

                    if (_headers.ContainsKey(key))
                        Debug.Write("HttpHeaders, key already exists: " + key);
                    else
                        _headers.Add(key, headers[index].Substring(i + 1));
                }
            }
        }

        public int ContentLength
        {
            get {
                int returnValue = 0;

                // Returns 0 when the header is absent or does not parse.
                if (_headers.ContainsKey("content-length"))
                    int.TryParse(_headers["content-length"], out returnValue);

                return returnValue;
            }
        }

        public string ContentType
        {
            get
            {
                if (_headers.ContainsKey("content-type"))
                    return _headers["content-type"];
                else
                    return String.Empty;
            }
        }

        public bool IsVideo
        {
            get
            {
                // The match is case-sensitive and succeeds anywhere in the value, e.g.
                // "video/mp4".
                return ContentType.Contains("video");
            }
        }
    }
}
