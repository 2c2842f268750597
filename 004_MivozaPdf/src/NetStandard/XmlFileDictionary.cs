/*
 * Turns SVG-style markup held in XmlNode trees into PDF drawing objects. It resolves url(#id)
 * references to gradient and clipPath elements, turns gradients into axial or radial shading
 * patterns, builds pens and brushes from stroke and fill properties, and parses lengths, colors,
 * inline style lists and transform attributes. RemoveAddin is the widest entry point: it reads
 * each property through ChangeToolbar, which checks the node's attributes, its inline style and
 * document CSS and then its ancestors, and sends plain colors to AddDockingPane and url values to
 * OpenPane. OpenPane finds the gradient through DeleteQueue and then calls ExtractDomain or
 * DeployContext, which read coordinates through ShowGroup and color stops through ShowControl.
 * Every method is static, so the only shared state is the XmlNode tree, which DeleteQueue may
 * change by copying attributes between linked gradients. NavigateAction stands apart: it converts
 * an arc given by its two endpoints into center form.
 */
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;
using System;
using System.Collections.Generic;
using System.Globalization;



#nullable disable
namespace Mivoza.Pdf.NetStandard
{
  /// <summary>
  /// Holds only static helpers and no fields, so an instance carries nothing. Calls share state
  /// only through the XmlNode trees passed in.
  /// </summary>
  internal class XmlFileDictionary
    {
        public XmlFileDictionary()
        {
        }

        

        /// <summary>
        /// Resolves a reference attribute such as fill="url(#g1)" on currentAddress to the element
        /// with that id among the children of a defs element. The search starts at the parent and
        /// moves up through the ancestors. Returns null when the attribute is absent or no id
        /// matches. Any element type can match here, unlike in LoadAction and DeleteQueue.
        /// </summary>
        internal static XmlNode SaveReference(XmlNode currentAddress, XmlName nextLine)
        {
            XmlNode xmlNode = (XmlNode)null;
            XmlName xmlName1 = new XmlName("id");
            string str1 = (string)null;
            // With no such attribute the method skips the search and returns null at once.
            if (currentAddress.Attributes.TryGetValue(nextLine, out str1))
            {
                // Strips the url( wrapper by keeping the characters from index 4 up to the last
                // one: "url(#g1)" has length 8, so Substring(4, 3) gives "#g1".
                if (str1.StartsWith("url("))
                    str1 = str1.Substring(4, str1.Length - 5);
                // A leading # marks a fragment id and is removed, so "#g1" becomes "g1", which can
                // then be compared to plain id attribute values.
                if (str1.StartsWith("#"))
                    str1 = str1.Substring(1);
                // Starts from the parent and not the node itself, so a defs element nested inside
                // currentAddress is never searched.
                for (XmlNode xmlNode1 = currentAddress.ParentNode; xmlNode1 != null; xmlNode1 = xmlNode1.ParentNode)
                {
                    for (int index = 0; index < xmlNode1.ChildNodes.Count; ++index)
                    {
                        // Only children named exactly defs are opened; elements with ids that sit
                        // directly under an ancestor are not candidates in this method.
                        if (xmlNode1.ChildNodes[index].Name.Value == "defs")
                        {
                            XmlNode xmlNode2 = xmlNode1.ChildNodes[index];
                            for (int index1 = 0; index1 < xmlNode2.ChildNodes.Count; ++index1)
                            {
                                string str2 = (string)null;
                                // A child with no id leaves str2 null. Null never equals the
                                // reference text, because that text comes from an attribute that
                                // exists.
                                int num = xmlNode2.ChildNodes[index1].Attributes.TryGetValue(xmlName1, out str2) ? 1 : 0;
                                if (str2 == str1)
                                {
                                    xmlNode = xmlNode2.ChildNodes[index1];
                                    // This break leaves only the loop over this defs element. The
                                    // outer loop keeps scanning the ancestor's other children, so
                                    // a later defs element holding the same id replaces this
                                    // match.
                                    break;
                                }
                            }
                        }
                    }
                    // Stops at the nearest ancestor that produced a match, so a closer definition
                    // takes precedence over one higher in the tree.
                    if (xmlNode != null)
                        break;
                }
            }
            return xmlNode;
        }

        /// <summary>
        /// Finds the clipPath element named by a reference attribute such as clip-path="url(#c)".
        /// The reference is stripped as in SaveReference and the search moves up from the parent.
        /// Both clipPath elements that are direct children of an ancestor and clipPath elements
        /// inside that ancestor's defs can match. Returns null when nothing matches.
        /// </summary>
        internal static XmlNode LoadAction(XmlNode currentAddress, XmlName nextLine)
        {
            XmlNode xmlNode = (XmlNode)null;
            XmlName xmlName1 = new XmlName("id");
            string str1 = (string)null;
            if (currentAddress.Attributes.TryGetValue(nextLine, out str1))
            {
                if (str1.StartsWith("url("))
                    str1 = str1.Substring(4, str1.Length - 5);
                if (str1.StartsWith("#"))
                    str1 = str1.Substring(1);
                for (XmlNode xmlNode1 = currentAddress.ParentNode; xmlNode1 != null; xmlNode1 = xmlNode1.ParentNode)
                {
                    for (int index = 0; index < xmlNode1.ChildNodes.Count; ++index)
                    {
                        // A clipPath placed directly under the ancestor counts when its id
                        // matches. The break ends the scan of this ancestor's children, so a defs
                        // element after it is not examined.
                        if (xmlNode1.ChildNodes[index].Name.Value == "clipPath")
                        {
                            string str2 = (string)null;
                            bool flag = xmlNode1.ChildNodes[index].Attributes.TryGetValue(xmlName1, out str2);
                            if (str2 == str1)
                            {
                                xmlNode = xmlNode1.ChildNodes[index];
                                break;
                            }
                        }
                        // Runs even for the child that was just tested as a clipPath. The name
                        // cannot be both, so a child is handled at most once.
                        if (xmlNode1.ChildNodes[index].Name.Value == "defs")
                        {
                            XmlNode xmlNode2 = xmlNode1.ChildNodes[index];
                            for (int index1 = 0; index1 < xmlNode2.ChildNodes.Count; ++index1)
                            {
                                string str3 = (string)null;
                                bool flag = xmlNode2.ChildNodes[index1].Attributes.TryGetValue(xmlName1, out str3);
                                // Inside defs, both the element name and the id must match, so an
                                // element of another type that shares the id is passed over.
                                if (xmlNode2.ChildNodes[index1].Name.Value == "clipPath" && str3 == str1)
                                {
                                    xmlNode = xmlNode2.ChildNodes[index1];
                                    break;
                                }
                            }
                        }
                    }
                    if (xmlNode != null)
                        break;
                }
            }
            return xmlNode;
        }

        /// <summary>
        /// Public entry for gradient lookup. It starts a fresh visited set so that every top-level
        /// call follows xlink:href chains on its own.
        /// </summary>
        internal static XmlNode DeleteQueue(XmlNode currentAddress, XmlName nextLine)
        {
            return XmlFileDictionary.DeleteQueue(currentAddress, nextLine, new HashSet<XmlNode>());
        }

        /// <summary>
        /// Finds the linearGradient or radialGradient named by a reference attribute and follows
        /// its xlink:href chain to the gradient that is finally used. Returns the last gradient in
        /// the chain. Returns null when the first lookup fails or when an href in the chain points
        /// to no gradient. visitedNodes records every gradient already reached, so a chain that
        /// loops back ends instead of recursing forever.
        /// </summary>
        private static XmlNode DeleteQueue(XmlNode currentAddress, XmlName nextLine, HashSet<XmlNode> visitedNodes)
        {
            XmlNode xmlNode1 = (XmlNode)null;
            XmlName xmlName1 = new XmlName("id");
            string str = (string)null;
            if (currentAddress.Attributes.TryGetValue(nextLine, out str))
            {
                if (str.StartsWith("url("))
                    str = str.Substring(4, str.Length - 5);
                if (str.StartsWith("#"))
                    str = str.Substring(1);
                for (XmlNode xmlNode2 = currentAddress.ParentNode; xmlNode2 != null; xmlNode2 = xmlNode2.ParentNode)
                {
                    for (int index = 0; index < xmlNode2.ChildNodes.Count; ++index)
                    {
                        // A gradient that sits directly under an ancestor qualifies as well as one
                        // inside defs. A direct match breaks out before defs children are
                        // examined.
                        if (xmlNode2.ChildNodes[index].Name.Value == "linearGradient" || xmlNode2.ChildNodes[index].Name.Value == "radialGradient")
                        {
                            string str1 = (string)null;
                            bool flag = xmlNode2.ChildNodes[index].Attributes.TryGetValue(xmlName1, out str1);
                            if (str1 == str)
                            {
                                xmlNode1 = xmlNode2.ChildNodes[index];
                                break;
                            }
                        }
                        if (xmlNode2.ChildNodes[index].Name.Value == "defs")
                        {
                            XmlNode xmlNode3 = xmlNode2.ChildNodes[index];
                            for (int index1 = 0; index1 < xmlNode3.ChildNodes.Count; ++index1)
                            {
                                string str2 = (string)null;
                                bool flag = xmlNode3.ChildNodes[index1].Attributes.TryGetValue(xmlName1, out str2);
                                // Inside defs only gradient elements count, so a filter or pattern
                                // with the same id is skipped.
                                if ((xmlNode3.ChildNodes[index1].Name.Value == "linearGradient" || xmlNode3.ChildNodes[index1].Name.Value == "radialGradient") && str2 == str)
                                {
                                    xmlNode1 = xmlNode3.ChildNodes[index1];
                                    break;
                                }
                            }
                        }
                    }
                    if (xmlNode1 != null)
                        break;
                }
            }
            // HashSet.Add returns false for a node already visited. A repeated gradient is then
            // returned as it stands and its href is not followed again, which ends a cycle such as
            // a to b to a.
            if (xmlNode1 != null && visitedNodes.Add(xmlNode1))
            {
                // Only a gradient with an xlink:href is followed. Without one, the gradient found
                // above is the result, and its own stops and geometry are used.
                XmlName xmlName2 = new XmlName("xlink:href");
                if (xmlNode1.Attributes.ContainsKey(xmlName2))
                {
                    // Resolves the href target recursively with the same visited set. The target
                    // may itself link further, so the final node is the deepest gradient reached.
                    XmlNode xmlNode4 = XmlFileDictionary.DeleteQueue(xmlNode1, xmlName2, visitedNodes);
                    // Copies the geometry attributes that the referring gradient sets onto the
                    // target node. The referring gradient's values then win over those of the
                    // gradient it inherits stops from. This writes into the shared tree, so later
                    // lookups of the target see the copied values.
                    if (xmlNode4 != null)
                        XmlFileDictionary.HideStream(xmlNode1, xmlNode4, new string[10]
                        {
                            "gradientUnits",
                            "x1",
                            "y1",
                            "x2",
                            "y2",
                            "cx",
                            "cy",
                            "r",
                            "fx",
                            "fy"
                        });
                    // The referenced gradient replaces the one found first. Its children therefore
                    // supply the color stops, and if the href did not resolve the whole lookup
                    // returns null.
                    xmlNode1 = xmlNode4;
                }
            }
            return xmlNode1;
        }

        /// <summary>
        /// Copies each named attribute that currentAddress has onto nextLine, overwriting any value
        /// nextLine already holds. Names the source lacks leave the target unchanged.
        /// </summary>
        private static void HideStream(XmlNode currentAddress, XmlNode nextLine, string[] userDataSet)
        {
            for (int index = 0; index < userDataSet.Length; ++index)
            {
                XmlName key = new XmlName(userDataSet[index]);
                if (currentAddress.Attributes.ContainsKey(key))
                    nextLine.Attributes[key] = currentAddress.Attributes[key];
            }
        }

        /// <summary>
        /// Turns a paint reference such as url(#g) into a pattern color built from the gradient it
        /// names, with userDataSet as the bounding box for objectBoundingBox units. If the
        /// reference resolves to nothing, messageHeader is returned unchanged. RemoveAddin passes
        /// null there, so an unresolved stroke or fill yields no pen or brush.
        /// </summary>
        internal static PdfColor OpenPane(XmlNode currentAddress, XmlName nextLine, PdfVisualRectangle userDataSet, PdfColor messageHeader)
        {
            PdfColor pdfColor = messageHeader;
            XmlNode xmlNode = XmlFileDictionary.DeleteQueue(currentAddress, nextLine);
            if (xmlNode != null)
            {
                // The element name chooses the shading kind. Since DeleteQueue returns only the
                // two gradient types, exactly one of these branches applies to a resolved node.
                if (xmlNode.Name.Value == "linearGradient")
                    pdfColor = XmlFileDictionary.ExtractDomain(xmlNode, userDataSet);
                if (xmlNode.Name.Value == "radialGradient")
                    pdfColor = XmlFileDictionary.DeployContext(xmlNode, userDataSet);
            }
            return pdfColor;
        }

        /// <summary>
        /// Builds an axial shading pattern from a linearGradient element. Coordinates are read with
        /// ShowGroup, mapped into the box nextLine when the units are objectBoundingBox, and paired
        /// with a color function from ShowControl. The result is a PdfPatternColor, which
        /// RemoveAddin turns into a pattern brush or pen.
        /// </summary>
        private static PdfColor ExtractDomain(XmlNode currentAddress, PdfVisualRectangle nextLine)
        {
            // Missing coordinates fall back to a line from (0, 0) to (1, 1) in box units, a
            // diagonal across the shape's bounding box.
            double Angle1 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("x1"), 0.0);
            double Angle2 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("y1"), 0.0);
            double Angle3 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("x2"), 1.0);
            double Angle4 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("y2"), 1.0);
            string Angle5;
            // When gradientUnits is absent the values are taken as fractions of the bounding box.
            // Any other value, such as userSpaceOnUse, leaves them as absolute coordinates.
            if (!currentAddress.Attributes.TryGetValue(new XmlName("gradientUnits"), out Angle5))
                Angle5 = "objectBoundingBox";
            if (Angle5 == "objectBoundingBox")
            {
                // Maps box fractions to page coordinates. With Left 10 and Width 200, x1 = 0 gives
                // 10 and x2 = 1 gives 210. y values use Top and Height the same way.
                Angle1 = nextLine.Left + nextLine.Width * Angle1;
                Angle2 = nextLine.Top + nextLine.Height * Angle2;
                Angle3 = nextLine.Left + nextLine.Width * Angle3;
                Angle4 = nextLine.Top + nextLine.Height * Angle4;
            }
            // Wraps the shading in a pattern and a pattern color space so that it can be used
            // where a solid color is expected. The colors are interpreted in RGB, matching the
            // PdfRgbColor values that AddDockingPane produces.
            return (PdfColor)new PdfPatternColor(new PdfPatternColorSpace(new PdfShadingPattern((PdfShading)new PdfAxialShading()
            {
                // Extending both ends keeps the first and last stop colors beyond the start and
                // end points, so the whole shape is painted and not only the strip between them.
                ExtendStart = true,
                ExtendEnd = true,
                ColorSpace = (PdfColorSpace)new PdfRgbColorSpace(),
                Function = XmlFileDictionary.ShowControl(currentAddress),
                StartPoint = new PdfPoint(Angle1, Angle2),
                EndPoint = new PdfPoint(Angle3, Angle4)
            })));
        }

        /// <summary>
        /// Builds a radial shading pattern from a radialGradient element. The shading runs from a
        /// zero-radius circle at the focal point (fx, fy) to the circle at (cx, cy) with radius r,
        /// using the color function from ShowControl. Colors extend past both circles.
        /// </summary>
        private static PdfColor DeployContext(
          XmlNode currentAddress,
          PdfVisualRectangle nextLine)
        {
            // The defaults used when attributes are missing are center (0, 0), radius 0.5 and
            // focal point (1, 1), all in the units chosen below.
            double Angle1 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("cx"), 0.0);
            double Angle2 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("cy"), 0.0);
            double Angle3 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("r"), 0.5);
            double Angle4 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("fx"), 1.0);
            double Angle5 = XmlFileDictionary.ShowGroup(currentAddress, new XmlName("fy"), 1.0);
            string Angle6;
            if (!currentAddress.Attributes.TryGetValue(new XmlName("gradientUnits"), out Angle6))
                Angle6 = "objectBoundingBox";
            // In objectBoundingBox mode cx, cy, r and fx are mapped through the box nextLine as in
            // ExtractDomain. fy is used as read.
            if (Angle6 == "objectBoundingBox")
            {
                Angle1 = nextLine.Left + nextLine.Width * Angle1;
                Angle2 = nextLine.Top + nextLine.Height * Angle2;
                Angle3 = nextLine.Left + nextLine.Width * Angle3;
                Angle4 = nextLine.Top + nextLine.Height * Angle4;
            }
            // The start circle has radius 0 at the focal point and the end circle is the outer
            // one. Colors therefore spread from the focus out to radius r.
            return (PdfColor)new PdfPatternColor(new PdfPatternColorSpace(new PdfShadingPattern((PdfShading)new PdfRadialShading()
            {
                ExtendStart = true,
                ExtendEnd = true,
                ColorSpace = (PdfColorSpace)new PdfRgbColorSpace(),
                Function = XmlFileDictionary.ShowControl(currentAddress),
                StartCircleCenter = new PdfPoint(Angle4, Angle5),
                StartCircleRadius = 0.0,
                EndCircleCenter = new PdfPoint(Angle1, Angle2),
                EndCircleRadius = Angle3
            })));
        }

        /// <summary>
        /// Builds a PDF function that maps t in [0, 1] to an RGB color from the gradient's stop
        /// children. Every child node is treated as a stop, with offset from its offset attribute
        /// and color from stop-color. The method expects at least one child, because doubleList[0]
        /// is read without a check. Offsets are taken in document order and are not sorted.
        /// </summary>
        private static PdfFunction ShowControl(XmlNode currentAddress)
        {
            PdfFunction pdfFunction = (PdfFunction)null;
            List<double> doubleList = new List<double>();
            List<PdfColor> pdfColorList = new List<PdfColor>();
            bool flag;
            for (int index = 0; index < currentAddress.ChildNodes.Count; ++index)
            {
                XmlNode n = currentAddress.ChildNodes[index];
                // A percentage offset comes back from DeleteSolution as a plain number with the
                // flag set. "50%" gives 50 and is scaled here to 0.5, while "0.5" is used as it
                // stands.
                double Angle = XmlFileDictionary.ShowGroup(n, new XmlName("offset"), 0.0, out flag);
                if (flag)
                Angle /= 100.0;
                doubleList.Add(Angle);
                // A stop without stop-color is black. The stop element's own style and inherited
                // CSS are not consulted, only the attribute.
                PdfColor pdfColor = XmlFileDictionary.ExtractPciture(n, new XmlName("stop-color"), PdfRgbColor.Black);
                pdfColorList.Add(pdfColor);
            }
            // Pads the start so the function covers 0. Offsets 0.3 and 1 become 0, 0.3, 1, with
            // the first color repeated at 0 so the color stays flat up to the first real stop.
            if (doubleList[0] > 0.0)
            {
                doubleList.Insert(0, 0.0);
                pdfColorList.Insert(0, pdfColorList[0]);
            }
            // Pads the end in the same way, so the stops always span the whole domain 0 to 1
            // before the function is built.
            if (doubleList[doubleList.Count - 1] < 1.0)
            {
                doubleList.Add(1.0);
                pdfColorList.Add(pdfColorList[pdfColorList.Count - 1]);
            }
            // Exactly two offsets remain only when the padded stops are 0 and 1, so a single
            // linear blend from C0 to C1 covers the domain. Exponent 1 makes the blend linear.
            if (doubleList.Count == 2)
            {
                pdfFunction = (PdfFunction)new PdfExponentialFunction()
                {
                    Exponent = 1.0,
                    Domain = new double[2] { 0.0, 1.0 },
                    C0 = pdfColorList[0].NavigateAction,
                    C1 = pdfColorList[1].NavigateAction
                };
            }
            else
            {
                // With more stops, one linear sub-function is made for each adjacent pair of
                // colors and joined into a stitching function. Offsets 0, 0.2, 0.5, 0.8, 1 give
                // four sub-functions.
                PdfStitchingFunction pdfStitchingFunction = new PdfStitchingFunction();
                pdfStitchingFunction.Domain = new double[2] { 0.0, 1.0 };
                List<double> Angle = new List<double>();
                // Loops over color pairs, so n colors yield n - 1 sub-functions. Each one
                // interpolates from the color at index i to the color at index i + 1.
                for (int Angle1 = 0; Angle1 < pdfColorList.Count - 1; ++Angle1)
                {
                    pdfStitchingFunction.Functions.Add((PdfFunction)new PdfExponentialFunction()
                    {
                        Exponent = 1.0,
                        Domain = new double[2] { 0.0, 1.0 },
                        C0 = pdfColorList[Angle1].NavigateAction,
                        C1 = pdfColorList[Angle1 + 1].NavigateAction
                    });
                    Angle.Add(0.0);
                    Angle.Add(1.0);
                }
                // Every sub-function gets the encode pair 0, 1, so each segment runs across its
                // whole blend. For four segments Encode is 0,1,0,1,0,1,0,1.
                pdfStitchingFunction.Encode = Angle.ToArray();
                // Bounds must hold one value fewer than the number of sub-functions, so the padded
                // 0 and 1 are dropped. Offsets 0, 0.2, 0.5, 0.8, 1 leave Bounds 0.2, 0.5, 0.8.
                doubleList.RemoveAt(doubleList.Count - 1);
                doubleList.RemoveAt(0);
                pdfStitchingFunction.Bounds = doubleList.ToArray();
                pdfFunction = (PdfFunction)pdfStitchingFunction;
            }
            return pdfFunction;
        }

        /// <summary>
        /// Builds the stroke pen and fill brush for currentAddress. nextLine names the stroke color
        /// property and userDataSet the fill color property, and messageHeader is the bounding box
        /// for gradients. Every property is looked up through ChangeToolbar, so inline style, CSS
        /// and ancestors all count. Either output is null when that paint is off: no stroke color,
        /// a zero stroke width, fill "none" or a fill-opacity of 0.
        /// </summary>
        internal static void RemoveAddin(
          XmlNode currentAddress,
          XmlName nextLine,
          XmlName userDataSet,
          PdfVisualRectangle messageHeader,
          out PdfPen valuesInstance,
          out PdfBrush syncObjectToken)
        {
            PdfColor pdfColor1 = (PdfColor)null;
            // ChangeToolbar returns "" rather than null when the property is unset, so the string
            // calls below need no null check.
            string str1 = XmlFileDictionary.ChangeToolbar(currentAddress, nextLine);
            // A value starting with url is a gradient reference. Any other value is parsed as a
            // color with a null fallback, so an unset or unknown stroke gives no pen.
            if (str1.StartsWith("url"))
                pdfColor1 = XmlFileDictionary.OpenPane(currentAddress, nextLine, messageHeader, (PdfColor)null);
            else
                pdfColor1 = XmlFileDictionary.AddDockingPane(str1, (PdfColor)null);
            // Stroke width defaults to 1 and is parsed with units by DeleteSolution, so "2mm"
            // becomes about 5.67.
            string str2 = XmlFileDictionary.ChangeToolbar(currentAddress, new XmlName("stroke-width"));
            double userSettings = 1.0;
            if (str2.Length > 0)
                userSettings = XmlFileDictionary.DeleteSolution(str2, userSettings);
            // Line cap defaults to Flat. AddMethod returns that default for butt or for unknown
            // keywords.
            string str3 = XmlFileDictionary.ChangeToolbar(currentAddress, new XmlName("stroke-linecap"));
            PdfLineCap messageHeader1 = PdfLineCap.Flat;
            if (str3.Length > 0)
                messageHeader1 = XmlFileDictionary.AddMethod(str3, messageHeader1);
            // Line join defaults to Miter and changes only for round or bevel.
            string str4 = XmlFileDictionary.ChangeToolbar(currentAddress, new XmlName("stroke-linejoin"));
            PdfLineJoin nextLine1 = PdfLineJoin.Miter;
            if (str4.Length > 0)
                nextLine1 = XmlFileDictionary.DeployFunction(str4, nextLine1);
            // If the dash offset does not parse, TryParse leaves 0, which is also the default.
            string str5 = XmlFileDictionary.ChangeToolbar(currentAddress, new XmlName("stroke-dashoffset"));
            double nextLine2 = 0.0;
            if (str5.Length > 0)
                double.TryParse(str5, NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out nextLine2);
            // The dash pattern stays null when the property is unset, and the pen then gets no
            // dash pattern.
            string currentAddress1 = XmlFileDictionary.ChangeToolbar(currentAddress, new XmlName("stroke-dasharray"));
            double[] doubleArray = (double[])null;
            if (currentAddress1.Length > 0)
            {
                List<double> doubleList = new List<double>(8);
                // The list is split on commas and each entry parsed alone. Entries that fail to
                // parse are left out, so "4,x,2" gives 4, 2.
                string[] strArray = currentAddress1.Split(',');
                double result = 0.0;
                for (int index = 0; index < strArray.Length; ++index)
                {
                    if (double.TryParse(strArray[index], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result))
                        doubleList.Add(result);
                }
                doubleArray = doubleList.ToArray();
            }
            // Fill differs from stroke: an unset fill gives black, because AddDockingPane returns
            // its black fallback for "". Only "none" or an unresolved url yields no fill.
            PdfColor pdfColor2 = (PdfColor)PdfRgbColor.Black;
            string currentAddress2 = XmlFileDictionary.ChangeToolbar(currentAddress, userDataSet);
            if (currentAddress2.StartsWith("url"))
                pdfColor2 = XmlFileDictionary.OpenPane(currentAddress, userDataSet, messageHeader, (PdfColor)null);
            else
                pdfColor2 = XmlFileDictionary.AddDockingPane(currentAddress2, (PdfColor)PdfRgbColor.Black);
            // Opacity is read only to test for zero. If it does not parse it counts as fully
            // opaque, and values between 0 and 1 do not change the brush.
            string currentAddress3 = XmlFileDictionary.ChangeToolbar(currentAddress, new XmlName("fill-opacity"));
            double nextLine3 = 1.0;
            if (currentAddress3.Length > 0)
            {
                if (!double.TryParse(currentAddress3, NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out nextLine3))
                    nextLine3 = 1.0;
            }
            // A fill-opacity of exactly 0 removes the fill, so no brush is produced.
            if (nextLine3 == 0.0)
                pdfColor2 = (PdfColor)null;
            // Pattern colors from gradients need a PdfPatternBrush. Every other color space gets a
            // plain PdfBrush.
            syncObjectToken = pdfColor2 == null ? (PdfBrush)null : (pdfColor2.ColorSpace.Type != PdfColorSpaceType.Pattern ? new PdfBrush(pdfColor2) : (PdfBrush)new PdfPatternBrush(pdfColor2 as PdfPatternColor));
            // The pen is built the same way as the brush and is also dropped when the stroke width
            // is 0, since a zero-width stroke draws nothing.
            valuesInstance = pdfColor1 == null || userSettings == 0.0 ? (PdfPen)null : (pdfColor1.ColorSpace.Type != PdfColorSpaceType.Pattern ? new PdfPen(pdfColor1, userSettings) : (PdfPen)new PdfPatternPen(pdfColor1 as PdfPatternColor, userSettings));
            // Cap, join and dash settings apply only to a pen that exists. Returning early keeps
            // null pens untouched.
            if (valuesInstance == null)
                return;
            valuesInstance.LineCap = messageHeader1;
            valuesInstance.LineJoin = nextLine1;
            valuesInstance.DashOffset = nextLine2;
            valuesInstance.DashPattern = doubleArray;
        }

        /// <summary>
        /// Maps an SVG stroke-linecap keyword to PdfLineCap. round and square set their values.
        /// butt and any unknown text return nextLine unchanged, so the caller's default decides.
        /// </summary>
        internal static PdfLineCap AddMethod(
          string currentAddress,
          PdfLineCap nextLine)
        {
            if (!(currentAddress == "butt"))
            {
                if (!(currentAddress == "round"))
                {
                    if (currentAddress == "square")
                        nextLine = PdfLineCap.Square;
                }
                else
                    nextLine = PdfLineCap.Round;
            }
            return nextLine;
        }

        /// <summary>
        /// Maps an SVG stroke-linejoin keyword to PdfLineJoin. round and bevel set their values.
        /// miter and unknown text return nextLine unchanged.
        /// </summary>
        internal static PdfLineJoin DeployFunction(
          string currentAddress,
          PdfLineJoin nextLine)
        {
            if (!(currentAddress == "miter"))
            {
                if (!(currentAddress == "round"))
                {
                    if (currentAddress == "bevel")
                        nextLine = PdfLineJoin.Bevel;
                }
                else
                    nextLine = PdfLineJoin.Round;
            }
            return nextLine;
        }

        /// <summary>
        /// Parses a length and discards the percent flag. The call passes 0.0 as the fallback.
        /// </summary>
        internal static double DeleteSolution(string currentAddress, double nextLine)
        {
            bool messageHeader;
            return XmlFileDictionary.DeleteSolution(currentAddress, 0.0, out messageHeader);
        }

        /// <summary>
        /// Parses a length such as "2.5cm" into points. It trims the text, strips a trailing % and
        /// sets userDataSet when there is one, strips one unit suffix, and multiplies by the unit
        /// factor. Text that does not parse yields 0, because TryParse writes 0 into result, and 0
        /// times any factor is still 0.
        /// </summary>
        internal static double DeleteSolution(
          string currentAddress,
          double nextLine,
          out bool userDataSet)
        {
            userDataSet = false;
            double result = nextLine;
            double num = 1.0;
            string s = currentAddress.Trim();
            // The percent sign is removed before the unit is checked. "50%" therefore parses as 50
            // with the flag set, and the caller decides what 50 percent means.
            if (s.EndsWith("%"))
            {
                userDataSet = true;
                s = s.Substring(0, s.Length - 1);
            }
            // A centimeter is 72 / 2.54 points, about 28.35, so "2.5cm" gives about 70.87.
            if (s.EndsWith("cm"))
            {
                num = 28.346456692913385;
                s = s.Substring(0, s.Length - 2);
            }
            else if (s.EndsWith("mm"))
            {
                // A millimeter is a tenth of the centimeter factor, about 2.835 points.
                num = 2.834645669291339; ;
                s = s.Substring(0, s.Length - 2);
            }
            else if (s.EndsWith("in"))
            {
                // Inches use 72 points each, so "0.5in" gives 36.
                num = 72.0;
                s = s.Substring(0, s.Length - 2);
            }
            else if (s.EndsWith("pt") || s.EndsWith("px") || s.EndsWith("em"))
                s = s.Substring(0, s.Length - 2);
            // pt, px and em are stripped with a factor of 1, so "12px" and "12em" both give 12. An
            // unrecognized suffix is left in place, and the parse then fails.
            bool flag = double.TryParse(s, NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result);
            return result * num;
        }

        /// <summary>
        /// Reads a numeric attribute, returning userDataSet when the attribute is absent. Any
        /// percent flag is discarded.
        /// </summary>
        internal static double ShowGroup(
          XmlNode currentAddress,
          XmlName nextLine,
          double userDataSet)
        {
            bool messageHeader;
            return XmlFileDictionary.ShowGroup(currentAddress, nextLine, userDataSet, out messageHeader);
        }

        /// <summary>
        /// Looks the attribute up on this node only, with no CSS or inheritance. The flag stays
        /// false when the attribute is missing.
        /// </summary>
        internal static double ShowGroup(
          XmlNode currentAddress,
          XmlName nextLine,
          double userDataSet,
          out bool messageHeader)
        {
            messageHeader = false;
            double nextLine1 = userDataSet;
            string currentAddress1;
            // When present, the value goes through DeleteSolution. A present value that does not
            // parse gives 0, not userDataSet.
            if (currentAddress.Attributes.TryGetValue(nextLine, out currentAddress1))
                nextLine1 = XmlFileDictionary.DeleteSolution(currentAddress1, userDataSet, out messageHeader);
            return nextLine1;
        }

        /// <summary>
        /// Reads a color attribute straight from the node, returning userDataSet when it is absent,
        /// empty or an unknown color name. "none" gives null.
        /// </summary>
        internal static PdfColor ExtractPciture(
          XmlNode currentAddress,
          XmlName nextLine,
          PdfColor userDataSet)
        {
            PdfColor nextLine1 = userDataSet;
            string currentAddress1;
            if (currentAddress.Attributes.TryGetValue(nextLine, out currentAddress1))
                nextLine1 = XmlFileDictionary.AddDockingPane(currentAddress1, nextLine1);
            return nextLine1;
        }

        /// <summary>
        /// Parses an SVG color value into a PdfRgbColor. It accepts #rgb and #rrggbb hex forms,
        /// rgb(r,g,b) with integer parts, and the standard CSS color keywords. "" returns nextLine,
        /// "none" returns null, and anything not recognized also returns nextLine. Keyword matching
        /// is case-sensitive, so "Red" is not recognized.
        /// </summary>
        internal static PdfColor AddDockingPane(string currentAddress, PdfColor nextLine)
        {
            PdfColor pdfColor = nextLine;
            string s = currentAddress.Trim();
            switch (s)
            {
                // An empty or all-space value keeps the caller's fallback. This is how an unset
                // property reaches its default.
                case "":
                    break;
                // none explicitly turns the paint off, overriding any fallback, and callers read
                // the null as no pen or no brush.
                case "none":
                    pdfColor = (PdfColor)null;
                    break;
                default:
                    // Hex colors take two digits per channel when the string has 7 characters and
                    // one digit otherwise. Unparsable digits leave a channel at 0.
                    if (s.StartsWith("#"))
                    {
                        int result1 = 0;
                        int result2 = 0;
                        int result3 = 0;
                        int num = s.Length == 7 ? 2 : 1;
                        int.TryParse(s.Substring(1, num), NumberStyles.HexNumber, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result1);
                        int.TryParse(s.Substring(1 + num, num), NumberStyles.HexNumber, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result2);
                        bool flag = int.TryParse(s.Substring(1 + 2 * num, num), NumberStyles.HexNumber, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result3);
                        // Short hex repeats each digit, multiplying by 17: "#f80" gives f = 15, 15
                        // * 16 + 15 = 255, 8 gives 136 and 0 gives 0, so the result is (255, 136,
                        // 0).
                        if (num == 1)
                        {
                            result1 = result1 * 16 + result1;
                            result2 = result2 * 16 + result2;
                            result3 = result3 * 16 + result3;
                        }
                        pdfColor = (PdfColor)new PdfRgbColor((byte)result1, (byte)result2, (byte)result3);
                        break;
                    }
                    // For rgb the prefix and parentheses are removed and the rest is split on
                    // commas, so "rgb(10, 20, 30)" gives three parts. Leading spaces are accepted
                    // by the integer parse.
                    if (s.StartsWith("rgb"))
                    {
                        string str = s.Substring(3);
                        string[] strArray = str.Replace("(", "").Replace(")", "").Split(new char[1]
                        {
                ','
                        }, StringSplitOptions.RemoveEmptyEntries);
                        // Only exactly three parts produce a color. Any other count leaves the
                        // fallback. A part that does not parse as an integer, such as "50%", gives
                        // 0 for that channel.
                        if (strArray.Length == 3)
                        {
                            int result1 = 0;
                            int result2 = 0;
                            int result3 = 0;
                            bool flag1 = int.TryParse(strArray[0], NumberStyles.Integer, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result1);
                            bool flag2 = int.TryParse(strArray[1], NumberStyles.Integer, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result2);
                            bool flag3 = int.TryParse(strArray[2], NumberStyles.Integer, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result3);
                            // Each channel is cast to byte, which keeps only the low eight bits in
                            // an unchecked context, so values above 255 do not clamp.
                            pdfColor = (PdfColor)new PdfRgbColor((byte)result1, (byte)result2, (byte)result3);
                        }
                        break;
                    }
                    // The standard CSS and SVG color keywords, matched by exact lowercase name. A
                    // name not listed leaves pdfColor at the fallback.
                    switch (s)
                    {
                        case "aliceblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)240, (byte)248, (byte)byte.MaxValue);
                            break;
                        case "antiquewhite":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)250, (byte)235, (byte)215);
                            break;
                        case "aqua":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)byte.MaxValue, (byte)byte.MaxValue);
                            break;
                        case "aquamarine":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)127, (byte)byte.MaxValue, (byte)212);
                            break;
                        case "azure":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)240, (byte)byte.MaxValue, (byte)byte.MaxValue);
                            break;
                        case "beige":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)245, (byte)245, (byte)220);
                            break;
                        case "bisque":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)228, (byte)196);
                            break;
                        case "black":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)0, (byte)0);
                            break;
                        case "blanchedalmond":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)235, (byte)205);
                            break;
                        case "blue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)0, (byte)byte.MaxValue);
                            break;
                        case "blueviolet":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)138, (byte)43, (byte)226);
                            break;
                        case "brown":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)165, (byte)42, (byte)42);
                            break;
                        case "burlywood":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)222, (byte)184, (byte)135);
                            break;
                        case "cadetblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)95, (byte)158, (byte)160);
                            break;
                        case "chartreuse":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)127, (byte)byte.MaxValue, (byte)0);
                            break;
                        case "chocolate":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)210, (byte)105, (byte)30);
                            break;
                        case "coral":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)127, (byte)80);
                            break;
                        case "cornflowerblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)100, (byte)149, (byte)237);
                            break;
                        case "cornsilk":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)248, (byte)220);
                            break;
                        case "crimson":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)220, (byte)20, (byte)60);
                            break;
                        case "cyan":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)byte.MaxValue, (byte)byte.MaxValue);
                            break;
                        case "darkblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)0, (byte)139);
                            break;
                        case "darkcyan":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)139, (byte)139);
                            break;
                        case "darkgoldenrod":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)184, (byte)134, (byte)11);
                            break;
                        // Both spellings, gray and grey, map to the same value here and for the
                        // other gray names below.
                        case "darkgray":
                        case "darkgrey":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)169, (byte)169, (byte)169);
                            break;
                        case "darkgreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)100, (byte)0);
                            break;
                        case "darkkhaki":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)189, (byte)183, (byte)107);
                            break;
                        case "darkmagenta":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)139, (byte)0, (byte)139);
                            break;
                        case "darkolivegreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)85, (byte)107, (byte)47);
                            break;
                        case "darkorange":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)140, (byte)0);
                            break;
                        case "darkorchid":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)153, (byte)50, (byte)204);
                            break;
                        case "darkred":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)139, (byte)0, (byte)0);
                            break;
                        case "darksalmon":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)233, (byte)150, (byte)122);
                            break;
                        case "darkseagreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)143, (byte)188, (byte)143);
                            break;
                        case "darkslateblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)72, (byte)61, (byte)139);
                            break;
                        case "darkslategray":
                        case "darkslategrey":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)47, (byte)79, (byte)79);
                            break;
                        case "darkturquoise":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)206, (byte)209);
                            break;
                        case "darkviolet":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)148, (byte)0, (byte)211);
                            break;
                        case "deeppink":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)20, (byte)147);
                            break;
                        case "deepskyblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)191, (byte)byte.MaxValue);
                            break;
                        case "dimgray":
                        case "dimgrey":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)105, (byte)105, (byte)105);
                            break;
                        case "dodgerblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)30, (byte)144, (byte)byte.MaxValue);
                            break;
                        case "firebrick":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)178, (byte)34, (byte)34);
                            break;
                        case "floralwhite":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)250, (byte)240);
                            break;
                        case "forestgreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)34, (byte)139, (byte)34);
                            break;
                        case "fuchsia":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)0, (byte)byte.MaxValue);
                            break;
                        case "gainsboro":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)220, (byte)220, (byte)220);
                            break;
                        case "ghostwhite":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)248, (byte)248, (byte)byte.MaxValue);
                            break;
                        case "gold":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)215, (byte)0);
                            break;
                        case "goldenrod":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)218, (byte)165, (byte)32);
                            break;
                        case "gray":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)128, (byte)128, (byte)128);
                            break;
                        case "green":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)128, (byte)0);
                            break;
                        case "greenyellow":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)173, (byte)byte.MaxValue, (byte)47);
                            break;
                        case "grey":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)128, (byte)128, (byte)128);
                            break;
                        case "honeydew":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)240, (byte)byte.MaxValue, (byte)240);
                            break;
                        case "hotpink":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)105, (byte)180);
                            break;
                        case "indianred":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)205, (byte)92, (byte)92);
                            break;
                        case "indigo":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)75, (byte)0, (byte)130);
                            break;
                        case "ivory":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)byte.MaxValue, (byte)240);
                            break;
                        case "khaki":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)240, (byte)230, (byte)140);
                            break;
                        case "lavender":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)230, (byte)230, (byte)250);
                            break;
                        case "lavenderblush":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)240, (byte)245);
                            break;
                        case "lawngreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)124, (byte)252, (byte)0);
                            break;
                        case "lemonchiffon":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)250, (byte)205);
                            break;
                        case "lightblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)173, (byte)216, (byte)230);
                            break;
                        case "lightcoral":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)240, (byte)128, (byte)128);
                            break;
                        case "lightcyan":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)224, (byte)byte.MaxValue, (byte)byte.MaxValue);
                            break;
                        case "lightgoldenrodyellow":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)250, (byte)250, (byte)210);
                            break;
                        case "lightgray":
                        case "lightgrey":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)211, (byte)211, (byte)211);
                            break;
                        case "lightgreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)144, (byte)238, (byte)144);
                            break;
                        case "lightpink":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)182, (byte)193);
                            break;
                        case "lightsalmon":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)160, (byte)122);
                            break;
                        case "lightseagreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)32, (byte)178, (byte)170);
                            break;
                        case "lightskyblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)135, (byte)206, (byte)250);
                            break;
                        case "lightslategray":
                        case "lightslategrey":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)119, (byte)136, (byte)153);
                            break;
                        case "lightsteelblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)176, (byte)196, (byte)222);
                            break;
                        case "lightyellow":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)byte.MaxValue, (byte)224);
                            break;
                        case "lime":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)byte.MaxValue, (byte)0);
                            break;
                        case "limegreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)50, (byte)205, (byte)50);
                            break;
                        case "linen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)250, (byte)240, (byte)230);
                            break;
                        case "magenta":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)0, (byte)byte.MaxValue);
                            break;
                        case "maroon":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)128, (byte)0, (byte)0);
                            break;
                        case "mediumaquamarine":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)102, (byte)205, (byte)170);
                            break;
                        case "mediumblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)0, (byte)205);
                            break;
                        case "mediumorchid":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)186, (byte)85, (byte)211);
                            break;
                        case "mediumpurple":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)147, (byte)112, (byte)219);
                            break;
                        case "mediumseagreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)60, (byte)179, (byte)113);
                            break;
                        case "mediumslateblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)123, (byte)104, (byte)238);
                            break;
                        case "mediumspringgreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)250, (byte)154);
                            break;
                        case "mediumturquoise":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)72, (byte)209, (byte)204);
                            break;
                        case "mediumvioletred":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)199, (byte)21, (byte)133);
                            break;
                        case "midnightblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)25, (byte)25, (byte)112);
                            break;
                        case "mintcream":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)245, (byte)byte.MaxValue, (byte)250);
                            break;
                        case "mistyrose":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)228, (byte)225);
                            break;
                        case "moccasin":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)228, (byte)181);
                            break;
                        case "navajowhite":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)222, (byte)173);
                            break;
                        case "navy":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)0, (byte)128);
                            break;
                        case "oldlace":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)253, (byte)245, (byte)230);
                            break;
                        case "olive":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)128, (byte)128, (byte)0);
                            break;
                        case "olivedrab":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)107, (byte)142, (byte)35);
                            break;
                        case "orange":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)165, (byte)0);
                            break;
                        case "orangered":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)69, (byte)0);
                            break;
                        case "orchid":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)218, (byte)112, (byte)214);
                            break;
                        case "palegoldenrod":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)238, (byte)232, (byte)170);
                            break;
                        case "palegreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)152, (byte)251, (byte)152);
                            break;
                        case "paleturquoise":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)175, (byte)238, (byte)238);
                            break;
                        case "palevioletred":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)219, (byte)112, (byte)147);
                            break;
                        case "papayawhip":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)239, (byte)213);
                            break;
                        case "peachpuff":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)218, (byte)185);
                            break;
                        case "peru":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)205, (byte)133, (byte)63);
                            break;
                        case "pink":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)192, (byte)203);
                            break;
                        case "plum":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)221, (byte)160, (byte)221);
                            break;
                        case "powderblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)176, (byte)224, (byte)230);
                            break;
                        case "purple":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)128, (byte)0, (byte)128);
                            break;
                        case "red":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)0, (byte)0);
                            break;
                        case "rosybrown":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)188, (byte)143, (byte)143);
                            break;
                        case "royalblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)65, (byte)105, (byte)225);
                            break;
                        case "saddlebrown":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)139, (byte)69, (byte)19);
                            break;
                        case "salmon":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)250, (byte)128, (byte)114);
                            break;
                        case "sandybrown":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)244, (byte)164, (byte)96);
                            break;
                        case "seagreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)46, (byte)139, (byte)87);
                            break;
                        case "seashell":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)245, (byte)238);
                            break;
                        case "sienna":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)160, (byte)82, (byte)45);
                            break;
                        case "silver":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)192, (byte)192, (byte)192);
                            break;
                        case "skyblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)135, (byte)206, (byte)235);
                            break;
                        case "slateblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)106, (byte)90, (byte)205);
                            break;
                        case "slategray":
                        case "slategrey":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)112, (byte)128, (byte)144);
                            break;
                        case "snow":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)250, (byte)250);
                            break;
                        case "springgreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)byte.MaxValue, (byte)127);
                            break;
                        case "steelblue":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)70, (byte)130, (byte)180);
                            break;
                        case "tan":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)210, (byte)180, (byte)140);
                            break;
                        case "teal":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)0, (byte)128, (byte)128);
                            break;
                        case "thistle":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)216, (byte)191, (byte)216);
                            break;
                        case "tomato":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)99, (byte)71);
                            break;
                        case "turquoise":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)64, (byte)224, (byte)208);
                            break;
                        case "violet":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)238, (byte)130, (byte)238);
                            break;
                        case "wheat":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)245, (byte)222, (byte)179);
                            break;
                        case "white":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)byte.MaxValue, (byte)byte.MaxValue);
                            break;
                        case "whitesmoke":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)245, (byte)245, (byte)245);
                            break;
                        case "yellow":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)byte.MaxValue, (byte)byte.MaxValue, (byte)0);
                            break;
                        case "yellowgreen":
                            pdfColor = (PdfColor)new PdfRgbColor((byte)154, (byte)205, (byte)50);
                            break;
                    }
                    break;
            }
            return pdfColor;
        }

        /// <summary>
        /// Parses an inline style string such as "fill: red; stroke: blue" into a property-to-value
        /// dictionary with both sides trimmed. A later duplicate key overwrites an earlier one.
        /// Empty segments, such as the one after a trailing semicolon, are skipped. Every non-empty
        /// segment is expected to contain a colon.
        /// </summary>
        internal static Dictionary<string, string> ReplaceConfig(string currentAddress)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            string[] separator = currentAddress.Split(';');
            string key = "";
            for (int index = 0; index < separator.Length; ++index)
            {
                // Splitting on every colon keeps only the text between the first and second colon
                // as the value, so anything after a second colon is dropped.
                string[] strArray1 = separator[index].Split(':');
                key = strArray1[0].Trim();
                // An empty key means a blank segment, for example between ";;" or after the final
                // ";", and nothing is stored for it.
                if(key != "")
                dictionary[key] = strArray1[1].Trim();
            }
            return dictionary;
        }

        /// <summary>
        /// Parses an SVG transform list from the attribute nextLine into one PdfMatrix. Returns
        /// null when the attribute is absent and a fresh matrix otherwise. translate, rotate, scale
        /// and matrix are applied to the running matrix in the order written. Unknown operations
        /// such as skewX are skipped.
        /// </summary>
        internal static PdfMatrix IncreaseFile(XmlNode currentAddress, XmlName nextLine)
        {
            PdfMatrix pdfMatrix = (PdfMatrix)null;
            string currentAddress1;
            if (currentAddress.Attributes.TryGetValue(nextLine, out currentAddress1))
            {
                pdfMatrix = new PdfMatrix();
                // Splitting on both parentheses alternates names and argument lists.
                // "translate(10,20) scale(2)" gives "translate", "10,20", " scale", "2", so names
                // sit at even indices and are trimmed before comparison.
                string[] strArray = currentAddress1.Split(new char[2] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                string s1;
                string currentAddress2;
                // Steps two at a time over name and argument pairs. A trailing name without
                // arguments is left out by the Length - 1 bound.
                for (int userDataSet = 0; userDataSet < strArray.Length - 1; userDataSet += 2)
                {
                    s1 = strArray[userDataSet].Trim();
                    if (!(s1 == "translate"))
                    {
                        if (!(s1 == "rotate"))
                        {
                            if (!(s1 == "scale"))
                            {
                                // matrix expects six numbers a b c d e f, separated by spaces or
                                // commas, and multiplies them into the running matrix. A number
                                // that does not parse becomes 0.
                                if (s1 == "matrix")
                                {
                                    string[] source = strArray[userDataSet + 1].Trim().Split(new char[2]
                                    {
                    ' ',
                    ','
                                    }, StringSplitOptions.RemoveEmptyEntries);
                                    double nextLine1 = 0.0;
                                    double.TryParse(source[0], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out nextLine1);
                                    double result1 = 0.0;
                                    bool flag1 = double.TryParse(source[1], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result1);
                                    double result2 = 0.0;
                                    bool flag2 = double.TryParse(source[2], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result2);
                                    double mapping = 0.0;
                                    double.TryParse(source[3], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out mapping);
                                    double result3 = 0.0;
                                    bool flag3 = double.TryParse(source[4], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result3);
                                    double result4 = 0.0;
                                    double.TryParse(source[5], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result4);
                                    pdfMatrix.Multiply(new PdfMatrix(nextLine1, result1, result2, mapping, result3, result4));
                                }
                            }
                            else
                            {
                                // scale accepts one or two numbers. With one, the same factor is
                                // used for y.
                                string[] strArray1 = strArray[userDataSet + 1].Trim().Split(new char[2]
                                {
                  ' ',
                  ','
                                }, StringSplitOptions.RemoveEmptyEntries);
                                double result1 = 0.0;
                                double result2 = 0.0;
                                bool flag1 = double.TryParse(strArray1[0], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result1);
                                // Copies sx as the default sy, so "scale(2)" gives 2 on both axes,
                                // while "scale(2 3)" overwrites it with 3.
                                double result3 = result1;
                                if (strArray1.Length > 1)
                                    double.TryParse(strArray1[1], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result3);
                                pdfMatrix.Scale(result1, result3);
                            }
                        }
                        else
                        {
                            // rotate takes the whole argument text as a single angle, so it parses
                            // only when one number is given.
                            currentAddress2 = strArray[userDataSet + 1].Trim();
                            double nextLine1 = 0.0;
                            bool flag1 = double.TryParse(currentAddress2, NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out nextLine1);
                            pdfMatrix.Rotate(nextLine1);
                        }
                    }
                    else
                    {
                        // translate accepts one or two numbers split on spaces or commas. A
                        // missing ty stays 0, so "translate(5)" moves 5 along x only.
                        string[] strArray1 = strArray[userDataSet + 1].Trim().Split(new char[2]
                        {
              ' ',
              ','
                        }, StringSplitOptions.RemoveEmptyEntries);
                        double nextLine1 = 0.0;
                        bool flag1 = double.TryParse(strArray1[0], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out nextLine1);
                        double result = 0.0;
                        if (strArray1.Length > 1)
                            double.TryParse(strArray1[1], NumberStyles.Float, (IFormatProvider)NumberFormatInfo.InvariantInfo, out result);
                        pdfMatrix.Translate(nextLine1, result);
                    }
                }
            }
            return pdfMatrix;
        }

        /// <summary>
        /// Returns the value of a style property for a node, or "" when no source sets it. At each
        /// node it checks the attribute, then the inline Style dictionary, then the document CSS
        /// rule for ".class", then the rule for the element name. If none of these sets the
        /// property it moves to the parent. The first node that sets it ends the walk, so a closer
        /// element always beats an ancestor.
        /// </summary>
        internal static string ChangeToolbar(XmlNode currentAddress, XmlName nextLine)
        {
            string currentAddress1 = "";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            XmlName key = new XmlName("class");
            // Walks from the node itself up to the root. dictionary gathers every property seen,
            // but only the one asked for decides when to stop and what is returned.
            for (XmlNode xmlNode = currentAddress; xmlNode != null; xmlNode = xmlNode.ParentNode)
            {
                // The direct attribute is written without checking the dictionary. The walk has
                // not stopped yet, so the key is still absent and nothing set nearer is lost.
                if (xmlNode.Attributes.TryGetValue(nextLine, out currentAddress1))
                    dictionary[nextLine.Value] = currentAddress1;
                // Inline style entries fill only keys not yet present. At the same node a
                // presentation attribute therefore wins over the style value.
                Dictionary<string, string> dictionary1 = xmlNode.Style;
                if (dictionary1 != null)
                {
                    foreach (KeyValuePair<string, string> c in dictionary1)
                    {
                        if (!dictionary.ContainsKey(c.Key))
                            dictionary[c.Key] = c.Value;
                    }
                }
                // CSS lookups run only when the document has a stylesheet. Class rules come before
                // element-name rules, so a class rule wins when both set the property.
                if (xmlNode.Document.Css != null)
                {
                    string str2 = (string)null;
                    // The whole class attribute value is prefixed with a dot and used as one key,
                    // so class="a b" looks up ".a b" rather than ".a" and ".b".
                    if (xmlNode.Attributes.TryGetValue(key, out str2) && xmlNode.Document.Css.ContainsKey("." + str2))
                    {
                        foreach (KeyValuePair<string, string> c in xmlNode.Document.Css["." + str2])
                        {
                            if (!dictionary.ContainsKey(c.Key))
                                dictionary[c.Key] = c.Value;
                        }
                    }
                    if (xmlNode.Document.Css.ContainsKey(xmlNode.Name.Value))
                    {
                        foreach (KeyValuePair<string, string> c in xmlNode.Document.Css[xmlNode.Name.Value])
                        {
                            if (!dictionary.ContainsKey(c.Key))
                                dictionary[c.Key] = c.Value;
                        }
                    }
                }
                // Stops as soon as the property is known. Properties from farther ancestors are
                // not collected, and currentAddress1 is left holding the found value.
                if (dictionary.TryGetValue(nextLine.Value, out currentAddress1))
                    break;
            }
            // If no node set the property, the last lookups left null. Mapping it to "" lets
            // callers use Length and StartsWith directly.
            if (currentAddress1 == null)
                currentAddress1 = "";
            return currentAddress1;
        }

        /// <summary>
        /// Converts an elliptical arc from endpoint form to center form. The inputs are start
        /// point, end point, radii userDataSet and messageHeader, x-axis rotation valuesInstance in
        /// degrees, and two flags. The result holds rx, ry, center x, center y, start angle and
        /// sweep angle, with both angles in degrees. Example: (0,0) to (2,0) with radii 1, rotation
        /// 0, flags false and true gives [1, 1, 1, 0, 180, 180].
        /// </summary>
        internal static double[] NavigateAction(
          PdfPoint currentAddress,
          PdfPoint nextLine,
          double userDataSet,
          double messageHeader,
          double valuesInstance,
          bool syncObjectToken,
          bool activeLock)
        {
            double[] numArray = new double[6];
            double x1 = currentAddress.X;
            double y1 = currentAddress.Y;
            double x2 = nextLine.X;
            double y2 = nextLine.Y;
            // Half the difference between the endpoints. Combined with the midpoint below, this
            // places the problem in coordinates centered between the two points.
            double num1 = (x1 - x2) / 2.0;
            double num2 = (y1 - y2) / 2.0;
            // The rotation angle is converted to radians for Math.Cos and Math.Sin.
            double num3 = valuesInstance * Math.PI / 180.0;
            double num4 = Math.Cos(num3);
            double num5 = Math.Sin(num3);
            // Rotates the half-difference by the negative axis angle, so the ellipse's axes line
            // up with x and y in this frame.
            double num6 = num4 * num1 + num5 * num2;
            double num7 = -num5 * num1 + num4 * num2;
            // Negative radii are taken as positive, so only their size matters.
            double num8 = Math.Abs(userDataSet);
            double num9 = Math.Abs(messageHeader);
            double num10 = num8 * num8;
            double num11 = num9 * num9;
            double num12 = num6 * num6;
            double num13 = num7 * num7;
            // This sum tells whether the radii are large enough to reach both points. A value
            // above 1 means the ellipse is too small to pass through them.
            double num14 = num12 / num10 + num13 / num11;
            // Radii that are too small are scaled up by the square root of the excess. With radii
            // 0.5 and points 2 apart along x, the sum is 1 / 0.25 = 4, so both radii become 1.
            if (num14 > 1.0)
            {
                num8 = Math.Sqrt(num14) * num8;
                num9 = Math.Sqrt(num14) * num9;
                num10 = num8 * num8;
                num11 = num9 * num9;
            }
            // The sign picks which of the two possible centers is used. It is negative when the
            // two flags are equal and positive when they differ.
            double num15 = syncObjectToken == activeLock ? -1.0 : 1.0;
            double num16 = (num10 * num11 - num10 * num13 - num11 * num12) / (num10 * num13 + num11 * num12);
            // Rounding can push the numerator slightly below zero after radii are scaled up.
            // Clamping to 0 keeps Math.Sqrt from returning NaN and places the center at the
            // midpoint.
            double num17 = num16 < 0.0 ? 0.0 : num16;
            double num18 = num15 * Math.Sqrt(num17);
            // The center in the rotated frame is the scaled and swapped half-difference. In the
            // example, num16 is 0, so this center is (0, 0).
            double num19 = num18 * (num8 * num7 / num9);
            double num20 = num18 * -(num9 * num6 / num8);
            double num21 = (x1 + x2) / 2.0;
            double num22 = (y1 + y2) / 2.0;
            // Rotates the center back by the axis angle and adds the midpoint. In the example the
            // midpoint (1, 0) is the center.
            double num23 = num21 + (num4 * num19 - num5 * num20);
            double num24 = num22 + (num5 * num19 + num4 * num20);
            // The vector from the rotated-frame center to the start point. Its angle gives the
            // start angle.
            double num25 = num6 - num19;
            double num26 = num7 - num20;
            // The vector from that center to the end point, which in this frame sits at the
            // negated half-difference.
            double num27 = -num6 - num19;
            double num28 = -num7 - num20;
            double num29 = Math.Sqrt(num25 * num25 + num26 * num26);
            double d1 = num25 / num29;
            // Acos gives only 0 to 180, so the sign of the y component extends the angle to the
            // full circle. In the example the vector (-1, 0) gives 180.
            double num30 = ((double)(num26 < 0.0 ? -1 : 1) * Math.Acos(d1) * 180.0 / Math.PI);
            double num31 = Math.Sqrt((num25 * num25 + num26 * num26) * (num27 * num27 + num28 * num28));
            // The normalized dot product of the two vectors gives the unsigned angle between them.
            double d2 = (num25 * num27 + num26 * num28) / num31;
            // The sign of the cross product sets the turning direction. A zero cross product, as
            // for opposite vectors in the example, counts as positive, giving 180.
            double num32 = ((double)(num25 * num28 - num26 * num27 < 0.0 ? -1 : 1) * Math.Acos(d2) * 180.0 / Math.PI);
            // Forces the sweep to agree with activeLock: negative when it is false and positive
            // when it is true. A positive 90 with activeLock false becomes -270.
            if (!activeLock && num32 > 0.0)
                num32 -= 360.0;
            else if (activeLock && num32 < 0.0)
                num32 += 360.0;
            // Both angles are reduced with %, which keeps the sign of the value, so -270 stays
            // -270 and 360 becomes 0.
            double num33 = num32 % 360.0;
            double num34 = num30 % 360.0;
            // The slot order is fixed, and callers read the radii, center, start and sweep by
            // position from these six entries.
            numArray[0] = num8;
            numArray[1] = num9;
            numArray[2] = num23;
            numArray[3] = num24;
            numArray[4] = num34;
            numArray[5] = num33;
            return numArray;
        }
    }
}
