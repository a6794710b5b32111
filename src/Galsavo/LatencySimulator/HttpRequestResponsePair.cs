/*
 * Records one HTTP exchange: its URL, the request time taken from the local clock at construction,
 * first- and last-byte times, applied latency and parsed response headers.
 */
using System;

namespace Galsavo.LatencySimulator {
    internal class HttpRequestResponsePair
    {
        public string Url { get; private set; }
        public DateTime RequestTime { get; set; }
        public DateTime ResponseFirstByte { get; set; }
        public DateTime ResponseLastByte { get; set; }
        public int AppliedLatency { get; set; }
        public HttpHeaders ResponseHeaders { get; set; }

	    public HttpRequestResponsePair(string url)
	    {
            Url = url;
            RequestTime = DateTime.Now;
	    }
    }
}
