/*
 * Reads an AFM text stream in three passes over one reader. The first pass reads header keys up to
 * StartCharMetrics, the second reads character-metrics lines up to EndCharMetrics, and the third
 * scans for EndFontMetrics. Header values go into a new DeploymentProvider through its properties.
 * Each metrics line adds a width keyed by its code, while running totals track the space width,
 * the lowest and highest codes and the largest width. A missing opening tag, metrics section or
 * closing tag throws.
 */
using System;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	///     Provides method to read AFM stream.
	/// </summary>
	internal class NodeInfo
	{
		internal static DeploymentProvider SaveReference(Stream stream)
		{
			var reader = new StreamReader(stream, Encoding.UTF8);

			var line = reader.ReadLine();
			if (line == null)
				throw new Exception("The AFM stream is empty.");
			if (!line.StartsWith("StartFontMetrics"))
				throw new Exception("The AFM Stream is not valid because it does not starts with StartFontMetrics tag.");

			var afm = new DeploymentProvider();

			var charMetricsStarted = false;

			while ((line = reader.ReadLine()) != null)
			{
				// A line with fewer than two parts is skipped, so a bare "StartCharMetrics" with
				// no count does not start the metrics pass.
				var parts = line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length > 1)
				{
					var key = parts[0];
					switch (key)
					{
						case "FontName":
							afm.BatchBuildComponent = parts[1];
							break;
						case "FullName":
							afm.OrderResource = parts[1];
							break;
						case "FamilyName":
							afm.SearchSymbol = parts[1];
							break;
						case "Weight":
							afm.ListForm = parts[1];
							break;
						case "FontBBox":
							// This expects four numbers after the key, and a line with fewer parts
							// throws IndexOutOfRangeException.
							afm.DeleteFunction = new[]
							{
								double.Parse(parts[1]),
								double.Parse(parts[2]),
								double.Parse(parts[3]),
								double.Parse(parts[4])
							};
							break;
						case "EncodingScheme":
							afm.DetachConnection = parts[1];
							break;
						case "CharacterSet":
							afm.UpdateProject = parts[1];
							break;
						case "CapHeight":
							afm.FreeDisk = double.Parse(parts[1]);
							break;
						case "XHeight":
							afm.ReplaceActivity = double.Parse(parts[1]);
							break;
						case "Ascender":
							afm.AddPath = double.Parse(parts[1]);
							break;
						case "Descender":
							afm.HideNode = double.Parse(parts[1]);
							break;
						case "StdHW":
							afm.RemoveServer = double.Parse(parts[1]);
							break;
						case "StdVW":
							afm.CheckControl = double.Parse(parts[1]);
							break;
						case "UnderlinePosition":
							afm.UncheckDevice = double.Parse(parts[1]);
							break;
						case "UnderlineThickness":
							afm.CloneToolbar = double.Parse(parts[1]);
							break;
						case "ItalicAngle":
							afm.RebuildProcess = double.Parse(parts[1]);
							break;
						case "IsFixedPitch":
							// Only the exact lowercase "true" sets fixed pitch, and any other text
							// leaves it false.
							afm.CopyAssembly = parts[1] == "true";
							break;
						case "StartCharMetrics":
							charMetricsStarted = true;
							break;
					}

					// The loop stops right after StartCharMetrics so that the next loop begins at
					// the first metrics line.
					if (charMetricsStarted)
						break;
				}
			}

			if (!charMetricsStarted)
				throw new Exception("The StartCharMetrics section is missing in AFM stream.");

			Boolean charMetricsEnded = false;

			double empWidth = 0;

			double awdht = 0;

			// These start at 999 and 0 so that the first code seen replaces both.
			var minCharCode = 999;
			var maxCharCode = 0;

			while ((line = reader.ReadLine()) != null)
			{
				if (line.StartsWith("EndCharMetrics"))
				{
					charMetricsEnded = true;
					break;
				}

				// Splitting on spaces and semicolons turns "C 65 ; WX 667 ; N A ;" into C, 65, WX,
				// 667, N, A.
				var lparts = line.Split(new[] {' ', ';'}, StringSplitOptions.RemoveEmptyEntries);
				var charCode = 0;

				for (var i = 0; i < lparts.Length; i++)
				{
					var stop = false;
					switch (lparts[i])
					{
						case "C":
							charCode = int.Parse(lparts[i + 1]);
							break;
						case "WX":
							// The width is stored under the last code read on the line, which
							// stays 0 if WX comes before any C.
							afm.Deploy[charCode] = double.Parse(lparts[i + 1]);
							// Scanning stops at the width, so any keys after WX are ignored.
							stop = true;
							break;
					}

					if (stop)
						break;
				}

				// A line giving "C -1" still has its width stored under key -1, but it is left out
				// of the space width, code range and maximum.
				if (charCode != -1)
				{
					// For example, "C 32 ; WX 278" sets the space width to 278.
					if (charCode == 32)
						empWidth = afm.Deploy[charCode];
					if (charCode < minCharCode)
						minCharCode = charCode;
					if (charCode > maxCharCode)
						maxCharCode = charCode;
					if (afm.Deploy[charCode] > awdht)
						awdht = afm.Deploy[charCode];
				}

				charCode = -1;
			}

			// These are saved before the end check, but a missing EndCharMetrics still throws and
			// discards the result.
			afm.BatchBuildSolution = empWidth;
			afm.DetachImage = minCharCode;
			afm.AllocateFunction = maxCharCode;
			afm.RemoveComponent = awdht;

			if (!charMetricsEnded)
				throw new Exception("The EndCharMetrics section is missing in AFM stream.");

			var fontMetricsEnded = false;

			// Everything between EndCharMetrics and EndFontMetrics, such as kerning data, is
			// skipped unread.
			while ((line = reader.ReadLine()) != null)
				if (line.StartsWith("EndFontMetrics"))
				{
					fontMetricsEnded = true;
					break;
				}

			if (!fontMetricsEnded)
				throw new Exception("The EndFontMetrics section is missing in AFM stream.");

			return afm;
		}
	}
}
