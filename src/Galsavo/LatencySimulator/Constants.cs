/*
 * Holds the GUID string that identifies the toolbar.
 */
namespace Galsavo.LatencySimulator {
    class Constants {
        public const string ToolbarGuid = "4D02E7E6-5930-4b51-B9B0-9F21B3789412";
    }
}
