using System;
using Microsoft.Win32;

using SHDocVw;
using BandObjectsLib;

namespace Galsavo.LatencySimulator {
    /// <summary>
    /// Receives the elapsed time of a finished page load.
    /// </summary>
    internal delegate void PageLoadCompleteHandler(TimeSpan loadTime);
}
