using AppKit; using BreakpadClientSharp; using CoreGraphics; using Foundation; using norbera.presenter; using norbera.services; using Newtonsoft.Json; using System; using System.Collections.Generic; using System.Collections.Specialized; using System.ComponentModel; using System.Data; using System.Diagnostics; using System.Dynamic; using System.IO; using System.IO.Compression; using System.Linq; using System.Net.Http; using System.Net.Http.Headers; using System.Reflection; using System.Runtime.InteropServices; using System.Security.Authentication; using System.Security.Cryptography.X509Certificates; using System.Text; using System.Threading; using System.Threading.Tasks; using System.Web; using IconService = merged.IconService; namespace norbera.services {
using merged;
	/// <summary>
	/// Every handler has to assign shouldSelect before returning, as C# requires for out
	/// parameters.
	/// </summary>
	public delegate void RegistryFactory(merged.BitmapConverter willSelect, out bool shouldSelect);
}
