/*
 * Holds fixed COM interface and service identifiers as static read-only Guid values, parsed once
 * when the class is first used, so other code can refer to them by name.
 */
using System;

namespace BandObjectsLib
{

	abstract class ExplorerGUIDs
	{
		protected ExplorerGUIDs() { }

		// Class IIDs.
		public static readonly Guid IID_IWebBrowserApp = new Guid("{0002DF05-0000-0000-C000-000000000046}");
		public static readonly Guid SID_SShellBrowser = new Guid("{000214E2-0000-0000-C000-000000000046}");
		public static readonly Guid IID_IUnknown = new Guid("{00000000-0000-0000-C000-000000000046}");
		public static readonly Guid IID_IOleWindow = new Guid("{00000114-0000-0000-C000-000000000046}");

	}
}
