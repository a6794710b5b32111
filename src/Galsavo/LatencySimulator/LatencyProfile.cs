using System;
using System.Xml.Serialization;
using System.Threading;

namespace Galsavo.LatencySimulator {
    /// <summary>
    /// A latency profile that is applied to simulated page loads.
    /// </summary>
    public class LatencyProfile {

        /// <summary>
        /// The name of the latency profile
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The description of the latency profile
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The distance of the latency profile
        /// </summary>
        public double Distance { get; set; }

        /// <summary>
        /// The bandwidth of the latency profile
        /// </summary>
        public double Bandwidth { get; set; }

        /// <summary>
        /// The latency profile's initial latency
        /// </summary>
        public int InitialLatency { get; set; }

        /// <summary>
        /// Profiles 1 to 4 map to indices 0 to 3, so at least four profiles must exist.
        /// </summary>
        public static LatencyProfile Profile1 { 
            get { return SimulatorSettings.Instance.Profiles[0]; } 
        }

        public static LatencyProfile Profile2 {
            get { return SimulatorSettings.Instance.Profiles[1]; } 
        }

        public static LatencyProfile Profile3 { 
            get {
                return SimulatorSettings.Instance.Profiles[2]; 
            }
        }

        public static LatencyProfile Profile4 { 
            get { return SimulatorSettings.Instance.Profiles[3]; }
        }


        /// <summary>
        /// Apply the latency profile to the given resource.
        /// </summary>
        /// <param name="size">The length of the resource</param>
        /// <returns>Time Latency load was applied</returns>
        public int ApplyLatency(int size) {
            int total = CalculateResourceLoadTime(size);
            // The sleep is capped at 15 seconds, but the uncapped total is still returned.
            if (total > 0)
                Thread.Sleep(Math.Min(total, 15000)); // We put a max time so we don't sleep too long

            return total;
        }

        /// <summary>
        /// Apply the latency profile for the initial page load.
        /// </summary>
        /// <returns>Time initial latency was applied</returns>
        public int ApplyInitialLatency() {
            if (InitialLatency > 0) {
                Thread.Sleep(InitialLatency);
            }
            return InitialLatency;
        }

        private int CalculateResourceLoadTime(int size) {

            // Zero bandwidth or zero size gives no delay, even when a distance is set.
            if (Bandwidth == 0 || size == 0)
                return 0;

            // Indirection factor is the multiplication factor that accounts for indirect routes.
            double indirection = SimulatorSettings.Instance.IndirectionFactor;

            // Distance is in miles: times 1.609 for kilometres, doubled for the round trip, scaled
            // by indirection, then metres divided by the speed of light. With 1000 miles and
            // factor 1, that is 3,218,000 m, or about 0.0107 s.
            double distanceSeconds = ((Distance * 1.609 * 2) * indirection * 1000) / 299792458;
            // Size in bytes becomes kilobits, so Bandwidth is in kilobits per second. With 102400
            // bytes at 800, that is 800 kb, or 1 s.
            double seconds = distanceSeconds + ((((double)size / 1024) * 8) / Bandwidth);

            // Truncated to whole milliseconds.
            return (int)(seconds * 1000);
        }
    }
}
