/*
 * Checks how HttpHeaders reads a raw response header block and how LatencyProfile turns a byte
 * count into a delay. The latency test changes the shared settings instance and then restores it.
 */
using Xunit;

namespace Galsavo.LatencySimulator.Tests
{
    public class RuleTests
    {
        [Fact]
        public void HttpHeaders_ReadTheStatusAndTheFirstOfEachHeader_WhateverItsCase()
        {
            HttpHeaders headers = new HttpHeaders("HTTP/1.1 404 Not Found\r\nContent-Type: video/mp4\r\nCONTENT-LENGTH: 1234\r\ncontent-length: 99\r\n\r\n");
            Assert.Equal(404, headers.StatusCode);
            Assert.Equal(1234, headers.ContentLength);
            Assert.True(headers.IsVideo);
        }

        [Fact]
        public void HttpHeaders_GiveZeroForAStatusOrLengthThatIsNoNumber()
        {
            // Only bare \n line breaks are used here, so parsing must not need \r\n.
            HttpHeaders headers = new HttpHeaders("HTTP/1.1 OK\nContent-Length: many");
            Assert.Equal(0, headers.StatusCode);
            Assert.Equal(0, headers.ContentLength);
            Assert.Equal("", headers.ContentType);
            Assert.False(headers.IsVideo);
        }

        [Fact]
        public void LatencyProfile_AddsTheRoundTripToTheTransferTime_InWholeMilliseconds()
        {
            SimulatorSettings settings = SimulatorSettings.Instance;
            double indirection = settings.IndirectionFactor;
            // With factor 1 the distance term is the plain light-speed round trip. The finally
            // block restores the shared value even if an assertion fails.
            settings.IndirectionFactor = 1;
            try
            {
                // 1000 miles there and back at the speed of light take 10.7 ms; 10240 bytes at
                // 800 kbps take 100 ms.
                Assert.Equal(110, new LatencyProfile { Distance = 1000, Bandwidth = 800 }.ApplyLatency(10240));
                // Without a bandwidth the result is zero, not the round trip alone.
                Assert.Equal(0, new LatencyProfile { Distance = 1000 }.ApplyLatency(10240));
                Assert.Equal(0, new LatencyProfile { Distance = 1000, Bandwidth = 800 }.ApplyLatency(0));
            }
            finally
            {
                settings.IndirectionFactor = indirection;
            }
        }
    }
}
