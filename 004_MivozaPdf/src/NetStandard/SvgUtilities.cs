/*
 * Turns parsed SVG markup into PDF drawing objects. It resolves id references by climbing
 * ancestors, reads presentation properties through an attribute, inline style and CSS cascade, and
 * converts colors, lengths, transforms, gradients, images and arcs into the PDF graphics types.
 * CreatePenAndBrush is the main consumer: it calls GetStyleValue and ParseColor for plain colors,
 * and ParseGradientColor for url references, which runs FindGradient, then the linear or radial
 * builder, then CreateGradientFunction. LoadImage decodes data URIs or local files, and for masks
 * it uses FindReferencedElement and a recursive LoadImage call. The class keeps no state, but
 * FindUseTarget and FindGradient write attributes into the referenced XML nodes, so what later
 * calls see depends on which earlier calls ran.
 */
namespace Mivoza.Pdf.NetStandard

{
    /// <summary>
    /// Every method here is static, so callers share nothing through instances; the only shared
    /// data they touch is the XML tree, which some lookups modify in place.
    /// </summary>
    internal class SvgUtilities
    {
        /// <summary>
        /// There are no fields to set up; the methods are reached through the type, not through an
        /// instance.
        /// </summary>
        public SvgUtilities() { }

        /// <summary>
        /// Resolves the node's reference attribute to an element with a matching id that sits
        /// directly inside a defs element of the nearest ancestor holding one. It then copies the
        /// referencing node's mask and transform attributes onto that element, so whoever renders
        /// the target sees them. Returns null when the attribute is missing or nothing matches.
        /// </summary>
        internal static Mivoza.Pdf.Core.Xml.XmlNode FindUseTarget(Mivoza.Pdf.Core.Xml.XmlNode node, Mivoza.Pdf.Core.Xml.XmlName referenceAttribute)
        {
            Mivoza.Pdf.Core.Xml.XmlNode target = null;
            Mivoza.Pdf.Core.Xml.XmlName idName = new Mivoza.Pdf.Core.Xml.XmlName("id");
            string reference = null;
            Mivoza.Pdf.Core.Xml.XmlNode ancestor;
            int childIndex;
            Mivoza.Pdf.Core.Xml.XmlNode defs;
            int defIndex;
            string id;
            // The reference is read straight from the node's attributes, so unlike
            // FindReferencedElement a value given only in inline style or CSS is not seen here.
            if (node.Attributes.TryGetValue(referenceAttribute, out reference))
            {
                // Strips a CSS url() wrapper: for url(#clip1), which is 11 characters long,
                // Substring(4, 6) keeps #clip1, dropping the leading url( and the final character.
                if (reference.StartsWith("url("))
                {
                    reference = reference.Substring(4, reference.Length - 5);
                }

                // A leading # marks a fragment reference; removing it leaves the bare id that is
                // compared against id attributes below.
                if (reference.StartsWith("#"))
                {
                    reference = reference.Substring(1);
                }

                // The search starts at the parent rather than the node itself and climbs toward
                // the root; the first ancestor level that yields a match ends the climb, so the
                // nearest scope wins over outer ones.
                ancestor = node.ParentNode;
                while (ancestor != null)
                {
                    // Only children named defs are searched in this method; a referenced element
                    // placed directly under an ancestor, outside any defs, is not found here.
                    for (childIndex = 0; childIndex < ancestor.ChildNodes.Count; childIndex++)
                    {
                        if (ancestor.ChildNodes[childIndex].Name.Value == "defs")
                        {
                            defs = ancestor.ChildNodes[childIndex];
                            for (defIndex = 0; defIndex < defs.ChildNodes.Count; defIndex++)
                            {
                                id = null;
                                // A child without an id leaves id null, which never equals the
                                // reference, because reaching this point means StartsWith already
                                // ran on a non-null reference.
                                defs.ChildNodes[defIndex].Attributes.TryGetValue(idName, out id);
                                if (id == reference)
                                {
                                    target = defs.ChildNodes[defIndex];
                                    // This break leaves only the loop over defs children; the scan
                                    // of the ancestor's remaining children goes on, so a later
                                    // defs in the same ancestor holding the same id replaces this
                                    // match.
                                    break;
                                }
                            }
                        }
                    }

                    // This is checked only after every child of the current ancestor has been
                    // scanned, so climbing stops at the first ancestor level that produced a
                    // match.
                    if (target != null)
                    {
                        break;
                    }

                    ancestor = ancestor.ParentNode;
                }
            }

            // The copy writes into the target node itself, so every later lookup of the same
            // target also carries the mask left by the most recent referencing node.
            Mivoza.Pdf.Core.Xml.XmlName maskName = new Mivoza.Pdf.Core.Xml.XmlName("mask");
            if (target != null && node.Attributes.ContainsKey(maskName))
            {
                target.Attributes[maskName] = node.Attributes[maskName];
            }

            // As with mask, the referencing node's transform overwrites any transform on the
            // target; a referencing node without one leaves the target's previous value in place,
            // including a value copied there by an earlier call.
            Mivoza.Pdf.Core.Xml.XmlName transformName = new Mivoza.Pdf.Core.Xml.XmlName("transform");
            if (target != null && node.Attributes.ContainsKey(transformName))
            {
                target.Attributes[transformName] = node.Attributes[transformName];
            }

            return target;
        }

        /// <summary>
        /// Works like FindUseTarget, except that the reference is resolved through GetStyleValue,
        /// so it can come from the attribute, inline style, CSS rules or an ancestor, and a match
        /// must also carry the requested element name. Candidates are the direct children of each
        /// ancestor and the children of any defs among them. Nothing is copied onto the result.
        /// </summary>
        internal static Mivoza.Pdf.Core.Xml.XmlNode FindReferencedElement(Mivoza.Pdf.Core.Xml.XmlNode node, Mivoza.Pdf.Core.Xml.XmlName referenceAttribute, string elementName)
        {
            Mivoza.Pdf.Core.Xml.XmlNode target = null;
            Mivoza.Pdf.Core.Xml.XmlName idName = new Mivoza.Pdf.Core.Xml.XmlName("id");
            // GetStyleValue returns an empty string rather than null when nothing is found, and
            // the IsNullOrEmpty test then skips the whole search, leaving the result null.
            string reference = GetStyleValue(node, referenceAttribute);
            if (!string.IsNullOrEmpty(reference))
            {
                if (reference.StartsWith("url("))
                {
                    reference = reference.Substring(4, reference.Length - 5);
                }

                if (reference.StartsWith("#"))
                {
                    reference = reference.Substring(1);
                }

                // This is the same nearest-ancestor-first climb as in FindUseTarget, beginning at
                // the parent and stopping at the first level with a match.
                for (Mivoza.Pdf.Core.Xml.XmlNode ancestor = node.ParentNode; ancestor != null; ancestor = ancestor.ParentNode)
                {
                    for (int childIndex = 0; childIndex < ancestor.ChildNodes.Count; childIndex++)
                    {
                        // A direct child matches only when both its name and its id agree; the
                        // break then exits the loop over this ancestor's children, and the check
                        // after that loop stops the climb.
                        if (ancestor.ChildNodes[childIndex].Name.Value == elementName)
                        {
                            string childId = null;
                            ancestor.ChildNodes[childIndex].Attributes.TryGetValue(idName, out childId);
                            if (childId == reference)
                            {
                                target = ancestor.ChildNodes[childIndex];
                                break;
                            }
                        }

                        // A defs child is also searched, and its own children must again match
                        // both the element name and the id to be taken.
                        if (ancestor.ChildNodes[childIndex].Name.Value == "defs")
                        {
                            Mivoza.Pdf.Core.Xml.XmlNode defs = ancestor.ChildNodes[childIndex];
                            for (int defIndex = 0; defIndex < defs.ChildNodes.Count; defIndex++)
                            {
                                string defId = null;
                                defs.ChildNodes[defIndex].Attributes.TryGetValue(idName, out defId);
                                if (defs.ChildNodes[defIndex].Name.Value == elementName)
                                {
                                    if (defId == reference)
                                    {
                                        target = defs.ChildNodes[defIndex];
                                        // This leaves only the defs loop; the loop over the
                                        // ancestor's children continues, so a later matching child
                                        // in the same ancestor can still replace this result.
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (target != null)
                    {
                        break;
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// Locates a clipPath element whose id matches the reference attribute, searching the
        /// direct children and the defs children of each ancestor from the parent upward. Returns
        /// null when the attribute is absent or no clipPath matches. The found node is returned as
        /// it is, with nothing copied onto it.
        /// </summary>
        internal static Mivoza.Pdf.Core.Xml.XmlNode FindClipPath(Mivoza.Pdf.Core.Xml.XmlNode node,
            Mivoza.Pdf.Core.Xml.XmlName referenceAttribute)
        {
            Mivoza.Pdf.Core.Xml.XmlNode target = null;
            Mivoza.Pdf.Core.Xml.XmlName idName = new Mivoza.Pdf.Core.Xml.XmlName("id");
            string reference = null;
            // Unlike FindReferencedElement, the reference comes only from the node's own
            // attribute; style and CSS values are not consulted.
            if (node.Attributes.TryGetValue(referenceAttribute, out reference))
            {
                if (reference.StartsWith("url("))
                {
                    reference = reference.Substring(4, reference.Length - 5);
                }

                if (reference.StartsWith("#"))
                {
                    reference = reference.Substring(1);
                }

                Mivoza.Pdf.Core.Xml.XmlNode ancestor = node.ParentNode;
                while (ancestor != null)
                {
                    for (int childIndex = 0; childIndex < ancestor.ChildNodes.Count; childIndex++)
                    {
                        if (ancestor.ChildNodes[childIndex].Name.Value == "clipPath")
                        {
                            string childId = null;
                            ancestor.ChildNodes[childIndex].Attributes.TryGetValue(idName, out childId);
                            if (childId == reference)
                            {
                                target = ancestor.ChildNodes[childIndex];
                                // This break ends the scan of this ancestor's children, so any
                                // defs after the matching clipPath is not looked at.
                                break;
                            }
                        }

                        if (ancestor.ChildNodes[childIndex].Name.Value == "defs")
                        {
                            Mivoza.Pdf.Core.Xml.XmlNode defs = ancestor.ChildNodes[childIndex];
                            for (int defIndex = 0; defIndex < defs.ChildNodes.Count; defIndex++)
                            {
                                string defId = null;
                                defs.ChildNodes[defIndex].Attributes.TryGetValue(idName, out defId);
                                if (defs.ChildNodes[defIndex].Name.Value == "clipPath")
                                {
                                    if (defId == reference)
                                    {
                                        target = defs.ChildNodes[defIndex];
                                        // This ends only the defs loop, so a later matching
                                        // clipPath among this ancestor's children can still
                                        // replace the result.
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (target != null)
                    {
                        break;
                    }

                    ancestor = ancestor.ParentNode;
                }
            }

            return target;
        }

        /// <summary>
        /// Builds a PNG or JPEG image from the node's source attribute, which is either an inline
        /// base64 data URI or a local file path. It then attaches a soft mask when the node
        /// references a mask whose first child is a loadable grayscale image. Returns null when the
        /// source is absent, starts with http, has an unsupported type, or names a file that
        /// doesn't exist.
        /// </summary>
        internal static Mivoza.Pdf.Graphics.PdfImage LoadImage(
            Mivoza.Pdf.Core.Xml.XmlNode node, Mivoza.Pdf.Core.Xml.XmlName sourceAttribute, string basePath)
        {
            Mivoza.Pdf.Graphics.PdfImage image = null;

            string source = null;
            if (node.Attributes.TryGetValue(sourceAttribute, out source))
            {
                // A data URI is split at its first comma into a header such as
                // data:image/png;base64 and the payload that follows it.
                if (source.StartsWith("data"))
                {
                    int commaIndex = source.IndexOf(',');
                    if (commaIndex != -1)
                    {
                        string header = source.Substring(0, commaIndex);
                        string data = source.Substring(commaIndex + 1);
                        // Only base64 payloads are decoded; a data URI without base64 in its
                        // header yields no image.
                        if (header.IndexOf("base64") != -1)
                        {
                            System.IO.MemoryStream dataStream = new System.IO.MemoryStream(System.Convert.FromBase64String(data));
                            // The type is detected by substring search in the header: image/png,
                            // image/jpg or image/jpeg each select a decoder, and any other media
                            // type leaves image null.
                            if (header.IndexOf("image/png") != -1)
                            {
                                image = new Mivoza.Pdf.Graphics.PdfPngImage(dataStream);
                            }

                            if (header.IndexOf("image/jpg") != -1 || header.IndexOf("image/jpeg") != -1)
                            {
                                image = new Mivoza.Pdf.Graphics.PdfJpegImage(dataStream);
                            }
                        }
                    }
                }
                else if (!source.StartsWith("http"))
                {
                    // basePath is joined by plain concatenation, so it must already end with a
                    // directory separator; a base of assets/ and a source of pic.png reads
                    // assets/pic.png.
                    if (basePath != null)
                    {
                        source = basePath + source;
                    }

                    // A missing file raises no error here; the method simply returns null.
                    if (System.IO.File.Exists(source))
                    {
                        // The whole file is read into memory before decoding, and the decoder is
                        // picked from the extension with a case-sensitive EndsWith, so a name
                        // ending in .PNG creates no image.
                        System.IO.MemoryStream fileStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(source));
                        if (source.EndsWith(".png"))
                        {
                            image = new Mivoza.Pdf.Graphics.PdfPngImage(fileStream);
                        }

                        if (source.EndsWith(".jpg") || source.EndsWith(".jpeg"))
                        {
                            image = new Mivoza.Pdf.Graphics.PdfJpegImage(fileStream);
                        }
                    }
                }
            }

            // Mask handling runs only when a base image was actually created.
            if (image != null)
            {
                // The mask reference is resolved through the style cascade, and the element it
                // names must be a mask element.
                Mivoza.Pdf.Core.Xml.XmlNode mask = FindReferencedElement(node,
                    new Mivoza.Pdf.Core.Xml.XmlName("mask"), "mask");
                if (mask != null && mask.ChildNodes.Count > 0)
                {
                    // Only the mask's first child is considered, and only when it is an image
                    // element; any other content of the mask is ignored.
                    if (mask.ChildNodes[0].Name.Value == "image")
                    {
                        // The recursion uses the same source attribute and base path, so a mask
                        // image may itself be a data URI or a relative file, and it may carry its
                        // own mask.
                        Mivoza.Pdf.Graphics.PdfImage maskImage = LoadImage(mask.ChildNodes[0], sourceAttribute, basePath);
                        if (maskImage != null)
                        {
                            // A soft mask is attached only for an image with 8 bits per component
                            // and one color component; any other mask image is loaded and then
                            // dropped.
                            if (maskImage.BitsPerComponent == 8)
                            {
                                if (maskImage.ColorSpace.ColorComponentCount == 1)
                                {
                                    image.Mask = new Mivoza.Pdf.Graphics.PdfSoftMask(maskImage);
                                }
                            }
                        }
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// Finds a linearGradient or radialGradient whose id matches the reference attribute, as a
        /// direct child or a defs child of the nearest ancestor that has one, and then follows its
        /// xlink:href chain. The returned node is the end of that chain, which supplies the stops
        /// and the element name. Before it is returned, the geometry attributes present on the
        /// gradients that link to it are copied onto it.
        /// </summary>
        internal static Mivoza.Pdf.Core.Xml.XmlNode FindGradient(Mivoza.Pdf.Core.Xml.XmlNode node,
            Mivoza.Pdf.Core.Xml.XmlName referenceAttribute)
        {
            Mivoza.Pdf.Core.Xml.XmlNode gradient = null;
            Mivoza.Pdf.Core.Xml.XmlName idName = new Mivoza.Pdf.Core.Xml.XmlName("id");
            string reference = null;
            // The reference must sit in the node's own attribute; a url that comes only from
            // inline style or CSS finds nothing here, so the caller's default is used.
            if (node.Attributes.TryGetValue(referenceAttribute, out reference))
            {
                if (reference.StartsWith("url("))
                {
                    reference = reference.Substring(4, reference.Length - 5);
                }

                if (reference.StartsWith("#"))
                {
                    reference = reference.Substring(1);
                }

                Mivoza.Pdf.Core.Xml.XmlNode ancestor = node.ParentNode;
                while (ancestor != null)
                {
                    for (int childIndex = 0; childIndex < ancestor.ChildNodes.Count; childIndex++)
                    {
                        // A direct child matches when it is either kind of gradient and has the
                        // wanted id; the break then ends this ancestor's scan.
                        if (ancestor.ChildNodes[childIndex].Name.Value == "linearGradient" || ancestor.ChildNodes[childIndex].Name.Value == "radialGradient")
                        {
                            string childId = null;
                            ancestor.ChildNodes[childIndex].Attributes.TryGetValue(idName, out childId);
                            if (childId == reference)
                            {
                                gradient = ancestor.ChildNodes[childIndex];
                                break;
                            }
                        }

                        if (ancestor.ChildNodes[childIndex].Name.Value == "defs")
                        {
                            Mivoza.Pdf.Core.Xml.XmlNode defs = ancestor.ChildNodes[childIndex];
                            for (int defIndex = 0; defIndex < defs.ChildNodes.Count; defIndex++)
                            {
                                string defId = null;
                                defs.ChildNodes[defIndex].Attributes.TryGetValue(idName, out defId);
                                // Inside defs the same two element names are accepted, and the id
                                // must match as well.
                                if (defs.ChildNodes[defIndex].Name.Value == "linearGradient" || defs.ChildNodes[defIndex].Name.Value == "radialGradient")
                                {
                                    if (defId == reference)
                                    {
                                        gradient = defs.ChildNodes[defIndex];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (gradient != null)
                    {
                        break;
                    }

                    ancestor = ancestor.ParentNode;
                }
            }

            // An href is followed recursively. For A linking to B and B linking to C, the result
            // is C: B's geometry attributes are copied onto C first, then A's, so the outermost
            // gradient's values win, and B itself is left unchanged.
            if (gradient != null)
            {
                Mivoza.Pdf.Core.Xml.XmlName hrefName = new Mivoza.Pdf.Core.Xml.XmlName("xlink:href");
                if (gradient.Attributes.ContainsKey(hrefName))
                {
                    // The lookup runs from the gradient's own parent, so the linked gradient is
                    // searched for in the gradient's scope, not the referencing shape's.
                    Mivoza.Pdf.Core.Xml.XmlNode linkedGradient = FindGradient(gradient, hrefName);
                    if (linkedGradient != null)
                    {
                        // Only the listed geometry attributes and gradientUnits are copied, and
                        // only those the referencing gradient actually has. The copy modifies the
                        // linked node in place, so the values persist for later lookups of that
                        // node.
                        CopyAttributes(gradient, linkedGradient, new string[]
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
                    }

                    // When the link can't be resolved, linkedGradient is null and the method
                    // returns null, even though the first gradient was found.
                    gradient = linkedGradient;
                }
            }

            return gradient;
        }

        /// <summary>
        /// Overwrites each named attribute on target with the source's value when the source has
        /// it; attributes the source lacks keep the target's existing value.
        /// </summary>
        private static void CopyAttributes(Mivoza.Pdf.Core.Xml.XmlNode source, Mivoza.Pdf.Core.Xml.XmlNode target, string[] attributeNames)
        {
            for (int index = 0; index < attributeNames.Length; index++)
            {
                Mivoza.Pdf.Core.Xml.XmlName attributeName = new Mivoza.Pdf.Core.Xml.XmlName(attributeNames[index]);
                if (source.Attributes.ContainsKey(attributeName))
                {
                    target.Attributes[attributeName] = source.Attributes[attributeName];
                }
            }
        }

        /// <summary>
        /// Turns a gradient reference into a PDF pattern color sized to bounds, choosing the axial
        /// or radial builder from the resolved element's name. When no gradient resolves,
        /// defaultColor is returned unchanged; CreatePenAndBrush passes null here, which means no
        /// pen or brush.
        /// </summary>
        internal static Mivoza.Pdf.Graphics.PdfColor ParseGradientColor(Mivoza.Pdf.Core.Xml.XmlNode node,
            Mivoza.Pdf.Core.Xml.XmlName referenceAttribute, Mivoza.Pdf.Graphics.PdfVisualRectangle bounds,
            Mivoza.Pdf.Graphics.PdfColor defaultColor)
        {
            Mivoza.Pdf.Graphics.PdfColor color = defaultColor;
            Mivoza.Pdf.Core.Xml.XmlNode gradient = FindGradient(node, referenceAttribute);
            if (gradient != null)
            {
                if (gradient.Name.Value == "linearGradient")
                {
                    color = CreateLinearGradient(gradient, bounds);
                }

                if (gradient.Name.Value == "radialGradient")
                {
                    color = CreateRadialGradient(gradient, bounds);
                }
            }

            return color;
        }

        /// <summary>
        /// Builds an axial shading pattern from the point x1,y1 to the point x2,y2 in RGB, with
        /// both ends extended so the end colors continue past the axis, and with colors from
        /// CreateGradientFunction.
        /// </summary>
        private static Mivoza.Pdf.Graphics.PdfColor CreateLinearGradient(Mivoza.Pdf.Core.Xml.XmlNode gradient, Mivoza.Pdf.Graphics.PdfVisualRectangle bounds)
        {
            // Unset coordinates default to 0,0 and 1,1, so in bounding-box units an undeclared
            // axis runs diagonally from one corner of the bounds to the opposite one.
            double x1 = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("x1"), 0);
            double y1 = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("y1"), 0);
            double x2 = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("x2"), 1);
            double y2 = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("y2"), 1);
            string units = "objectBoundingBox";
            // TryGetValue sets units to null when the attribute is missing, which is why the
            // default is assigned again.
            if (!gradient.Attributes.TryGetValue(new Mivoza.Pdf.Core.Xml.XmlName("gradientUnits"), out units))
            {
                units = "objectBoundingBox";
            }

            // Only objectBoundingBox fractions are mapped onto bounds; with Left 10, Top 20, Width
            // 100 and Height 50, an x1 of 0.5 becomes 60 and a y2 of 1 becomes 70. Any other units
            // value leaves the coordinates as given.
            if (units == "objectBoundingBox")
            {
                x1 = bounds.Left + bounds.Width * x1;
                y1 = bounds.Top + bounds.Height * y1;
                x2 = bounds.Left + bounds.Width * x2;
                y2 = bounds.Top + bounds.Height * y2;
            }

            Mivoza.Pdf.PdfFunctions.PdfFunction function = CreateGradientFunction(gradient);
            // The shading is wrapped in a pattern, then a pattern color space, then a pattern
            // color; CreatePenAndBrush detects this through the Pattern color space type and
            // builds pattern pens and brushes from it.
            Mivoza.Pdf.Graphics.PdfColor color = new Mivoza.Pdf.Graphics.PdfPatternColor(
                new Mivoza.Pdf.Graphics.PdfPatternColorSpace(
                    new Mivoza.Pdf.Graphics.PdfShadingPattern(new Mivoza.Pdf.Graphics.PdfAxialShading()
                    {
                        ExtendStart = true,
                        ExtendEnd = true,
                        ColorSpace = new Mivoza.Pdf.Graphics.PdfRgbColorSpace(),
                        Function = function,
                        StartPoint = new Mivoza.Pdf.Graphics.PdfPoint(x1, y1),
                        EndPoint = new Mivoza.Pdf.Graphics.PdfPoint(x2, y2)
                    })));
            return color;
        }

        /// <summary>
        /// Builds a radial shading in RGB that runs from a zero-radius circle at the focal point
        /// fx,fy to a circle at cx,cy with the parsed radius, extended at both ends.
        /// </summary>
        private static Mivoza.Pdf.Graphics.PdfColor CreateRadialGradient(Mivoza.Pdf.Core.Xml.XmlNode gradient, Mivoza.Pdf.Graphics.PdfVisualRectangle bounds)
        {
            // Missing attributes fall back to cx 0, cy 0, r 0.5, fx 1 and fy 1.
            double cx = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("cx"), 0);
            double cy = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("cy"), 0);
            double radius = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("r"), 0.5);
            double fx = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("fx"), 1);
            double fy = ParseLengthAttribute(gradient, new Mivoza.Pdf.Core.Xml.XmlName("fy"), 1);
            string units = "objectBoundingBox";
            // units gets the same reset after a failed lookup as in the linear builder.
            if (!gradient.Attributes.TryGetValue(new Mivoza.Pdf.Core.Xml.XmlName("gradientUnits"), out units))
            {
                units = "objectBoundingBox";
            }

            if (units == "objectBoundingBox")
            {
                cx = bounds.Left + bounds.Width * cx;
                cy = bounds.Top + bounds.Height * cy;
                radius = bounds.Left + bounds.Width * radius;
                fx = bounds.Top + bounds.Height * fx;
            }

            // The stops are converted exactly as for linear gradients, so both shadings share one
            // function shape.
            Mivoza.Pdf.PdfFunctions.PdfFunction function = CreateGradientFunction(gradient);
            Mivoza.Pdf.Graphics.PdfColor color = new Mivoza.Pdf.Graphics.PdfPatternColor(
                new Mivoza.Pdf.Graphics.PdfPatternColorSpace(
                    new Mivoza.Pdf.Graphics.PdfShadingPattern(new Mivoza.Pdf.Graphics.PdfRadialShading()
                    {
                        ExtendStart = true,
                        ExtendEnd = true,
                        ColorSpace = new Mivoza.Pdf.Graphics.PdfRgbColorSpace(),
                        Function = function,
                        StartCircleCenter = new Mivoza.Pdf.Graphics.PdfPoint(fx, fy),
                        StartCircleRadius = 0,
                        EndCircleCenter = new Mivoza.Pdf.Graphics.PdfPoint(cx, cy),
                        EndCircleRadius = radius
                    })));
            return color;
        }

        /// <summary>
        /// Converts the gradient's children into a PDF function over the range 0 to 1. After
        /// padding, two offsets become a single linear exponential function; more offsets become a
        /// stitching function made of linear segments.
        /// </summary>
        private static Mivoza.Pdf.PdfFunctions.PdfFunction CreateGradientFunction(Mivoza.Pdf.Core.Xml.XmlNode gradient)
        {
            Mivoza.Pdf.PdfFunctions.PdfFunction function = null;
            System.Collections.Generic.List<double> offsets = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<Mivoza.Pdf.Graphics.PdfColor> colors = new System.Collections.Generic.List<Mivoza.Pdf.Graphics.PdfColor>();
            bool isPercent = false;
            // Every child is read as a stop without checking its name. Offsets are kept in
            // document order and not sorted, so the stitching bounds only increase when the stops
            // already do.
            for (int stopIndex = 0; stopIndex < gradient.ChildNodes.Count; stopIndex++)
            {
                Mivoza.Pdf.Core.Xml.XmlNode stop = gradient.ChildNodes[stopIndex];
                // A percentage offset is scaled to a fraction: 25% is parsed as 25 with the flag
                // set and then becomes 0.25, while a bare 0.25 is used as it is.
                double offset = ParseLengthAttribute(stop, new Mivoza.Pdf.Core.Xml.XmlName("offset"), 0, out isPercent);
                if (isPercent)
                {
                    offset = offset / 100;
                }

                offsets.Add(offset);
                // The color comes from the stop-color attribute only, defaulting to black; a stop
                // color set through style is not read here.
                Mivoza.Pdf.Graphics.PdfColor stopColor = ParseColorAttribute(stop, new Mivoza.Pdf.Core.Xml.XmlName("stop-color"),
                    Mivoza.Pdf.Graphics.PdfRgbColor.Black);
                colors.Add(stopColor);
            }

            // Padding makes the function cover the whole domain: a first stop after 0 gets a copy
            // inserted at 0 with the same color, so the region before it is a flat color.
            if (offsets[0] > 0)
            {
                offsets.Insert(0, 0);
                colors.Insert(0, colors[0]);
            }

            // Likewise, a last stop before 1 is repeated at 1. For stops 0.2 red and 0.8 blue, the
            // lists become offsets 0, 0.2, 0.8, 1 with colors red, red, blue, blue.
            if (offsets[offsets.Count - 1] < 1)
            {
                offsets.Add(1);
                colors.Add(colors[colors.Count - 1]);
            }

            // Exactly two offsets after padding means a single segment, so one function with
            // exponent 1, which interpolates linearly from C0 to C1, is enough.
            if (offsets.Count == 2)
            {
                Mivoza.Pdf.PdfFunctions.PdfExponentialFunction exponential = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction();
                exponential.Exponent = 1;
                exponential.Domain = new double[] {0, 1};
                // The endpoint values are taken from each color's BatchBuildEmulator member.
                exponential.C0 = colors[0].BatchBuildEmulator;
                exponential.C1 = colors[1].BatchBuildEmulator;
                function = exponential;
            }
            else
            {
                // The stitching function holds one linear sub-function per adjacent pair of stops,
                // and the Encode pairs map each sub-function onto its own 0 to 1 input.
                Mivoza.Pdf.PdfFunctions.PdfStitchingFunction stitching = new Mivoza.Pdf.PdfFunctions.PdfStitchingFunction();
                stitching.Domain = new double[] {0, 1};
                System.Collections.Generic.List<double> encode = new System.Collections.Generic.List<double>();
                // For n stops this adds n - 1 segments and 2(n - 1) encode values; the padded
                // example above gives 3 segments and encode values 0 1 0 1 0 1.
                for (int segment = 0; segment < colors.Count - 1; segment++)
                {
                    Mivoza.Pdf.PdfFunctions.PdfExponentialFunction segmentFunction = new Mivoza.Pdf.PdfFunctions.PdfExponentialFunction();
                    segmentFunction.Exponent = 1;
                    segmentFunction.Domain = new double[] {0, 1};
                    segmentFunction.C0 = colors[segment].BatchBuildEmulator;
                    segmentFunction.C1 = colors[segment + 1].BatchBuildEmulator;
                    stitching.Functions.Add(segmentFunction);
                    encode.Add(0);
                    encode.Add(1);
                }

                stitching.Encode = encode.ToArray();
                // Bounds are the interior split points, one fewer than the number of segments, so
                // the end offsets 0 and 1 are removed first; the example gives bounds 0.2 and 0.8.
                offsets.RemoveAt(offsets.Count - 1);
                offsets.RemoveAt(0);
                stitching.Bounds = offsets.ToArray();
                function = stitching;
            }

            return function;
        }

        /// <summary>
        /// Resolves stroke and fill through the style cascade into an optional pen and brush for a
        /// shape with the given bounds. Either output is null when the shape should not be stroked
        /// or filled, as with no stroke, a stroke-width of 0, fill none, or a fill-opacity of 0.
        /// </summary>
        internal static void CreatePenAndBrush(Mivoza.Pdf.Core.Xml.XmlNode node,
            Mivoza.Pdf.Core.Xml.XmlName strokeAttribute, Mivoza.Pdf.Core.Xml.XmlName fillAttribute,
            Mivoza.Pdf.Graphics.PdfVisualRectangle bounds, out Mivoza.Pdf.Graphics.PdfPen pen,
            out Mivoza.Pdf.Graphics.PdfBrush brush)
        {
            Mivoza.Pdf.Graphics.PdfColor strokeColor = null;

            // GetStyleValue never returns null, so StartsWith can be called directly; a value
            // starting with url is sent to the gradient lookup, which reads the node's own
            // attribute.
            string strokeText = GetStyleValue(node, strokeAttribute);
            if (strokeText.StartsWith("url"))
            {
                strokeColor = ParseGradientColor(node, strokeAttribute, bounds, null);
            }
            else
            {
                // Because the default is null, an empty, unknown or none stroke yields no stroke
                // color and therefore no pen, so stroking stays off unless it is declared.
                strokeColor = ParseColor(strokeText, null);
            }

            string strokeWidthText = GetStyleValue(node, new Mivoza.Pdf.Core.Xml.XmlName("stroke-width"));
            // A width of 1 applies when no stroke-width is found anywhere in the cascade.
            double strokeWidth = 1;
            if (strokeWidthText.Length > 0)
            {
                strokeWidth = ParseLength(strokeWidthText, strokeWidth);
            }

            string lineCapText = GetStyleValue(node, new Mivoza.Pdf.Core.Xml.XmlName("stroke-linecap"));
            // Flat is kept for butt and for any unrecognised value, because ParseLineCap returns
            // the default it is given.
            Mivoza.Pdf.Graphics.PdfLineCap lineCap = Mivoza.Pdf.Graphics.PdfLineCap.Flat;
            if (lineCapText.Length > 0)
            {
                lineCap = ParseLineCap(lineCapText, lineCap);
            }

            string lineJoinText = GetStyleValue(node, new Mivoza.Pdf.Core.Xml.XmlName("stroke-linejoin"));
            // Miter likewise remains for miter and for any value ParseLineJoin doesn't recognise.
            Mivoza.Pdf.Graphics.PdfLineJoin lineJoin = Mivoza.Pdf.Graphics.PdfLineJoin.Miter;
            if (lineJoinText.Length > 0)
            {
                lineJoin = ParseLineJoin(lineJoinText, lineJoin);
            }

            string dashOffsetText = GetStyleValue(node, new Mivoza.Pdf.Core.Xml.XmlName("stroke-dashoffset"));
            double dashOffset = 0;
            if (dashOffsetText.Length > 0)
            {
                // An offset that doesn't parse leaves dashOffset at 0, because TryParse writes 0
                // on failure.
                double.TryParse(dashOffsetText, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out dashOffset);
            }

            string dashArrayText = GetStyleValue(node, new Mivoza.Pdf.Core.Xml.XmlName("stroke-dasharray"));
            double[] dashPattern = null;
            if (dashArrayText.Length > 0)
            {
                System.Collections.Generic.List<double> dashValues = new System.Collections.Generic.List<double>(8);
                // Entries are split on commas only and each is parsed with the invariant culture;
                // entries that fail to parse are dropped, so 5,x,3 gives 5 and 3. A non-empty
                // value with no parsable entry yields an empty array rather than null.
                string[] dashParts = dashArrayText.Split(new char[] {','});
                double dashValue = 0;
                for (int index = 0; index < dashParts.Length; index++)
                {
                    if (double.TryParse(dashParts[index], System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out dashValue))
                    {
                        dashValues.Add(dashValue);
                    }
                }

                dashPattern = dashValues.ToArray();
            }

            // Fill defaults to black, and an empty cascade result also gives black through
            // ParseColor's default, so shapes without a fill declaration are filled.
            Mivoza.Pdf.Graphics.PdfColor fillColor = Mivoza.Pdf.Graphics.PdfRgbColor.Black;
            string fillText = GetStyleValue(node, fillAttribute);
            if (fillText.StartsWith("url"))
            {
                // A gradient fill that can't be resolved yields null, so the shape gets no brush
                // rather than a black one.
                fillColor = ParseGradientColor(node, fillAttribute, bounds, null);
            }
            else
            {
                fillColor = ParseColor(fillText, Mivoza.Pdf.Graphics.PdfRgbColor.Black);
            }

            // fill-opacity acts only as an on/off switch in this method: a value of exactly 0
            // removes the brush, and any other parsed value, such as 0.5, has no further effect
            // here.
            string fillOpacityText = GetStyleValue(node, new Mivoza.Pdf.Core.Xml.XmlName("fill-opacity"));
            double fillOpacity = 1;
            if (fillOpacityText.Length > 0)
            {
                // Text that doesn't parse counts as 1, which keeps the fill.
                if (!double.TryParse(fillOpacityText, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out fillOpacity))
                {
                    fillOpacity = 1;
                }
            }

            if (fillOpacity == 0)
            {
                fillColor = null;
            }

            // Pattern colors from gradients need pattern brushes, so the brush type is chosen by
            // the color space type; every other color gets a plain brush.
            brush =
                fillColor != null
                    ? fillColor.ColorSpace.Type != Mivoza.Pdf.Graphics.PdfColorSpaceType.Pattern
                        ? new Mivoza.Pdf.Graphics.PdfBrush(fillColor)
                        : new Mivoza.Pdf.Graphics.PdfPatternBrush(fillColor as Mivoza.Pdf.Graphics.PdfPatternColor)
                    : null;
            // A pen needs both a stroke color and a non-zero width; a stroke-width of 0 turns
            // stroking off even when a color is set.
            pen = strokeColor != null && strokeWidth != 0
                ? strokeColor.ColorSpace.Type != Mivoza.Pdf.Graphics.PdfColorSpaceType.Pattern
                    ? new Mivoza.Pdf.Graphics.PdfPen(strokeColor, strokeWidth)
                    : new Mivoza.Pdf.Graphics.PdfPatternPen(strokeColor as Mivoza.Pdf.Graphics.PdfPatternColor, strokeWidth)
                : null;
            // Cap, join and dash settings reach the pen only when one exists; without a pen they
            // are parsed and then discarded.
            if (pen != null)
            {
                pen.LineCap = lineCap;
                pen.LineJoin = lineJoin;
                pen.DashOffset = dashOffset;
                pen.DashPattern = dashPattern;
            }
        }

        /// <summary>
        /// Maps round and square to the matching caps; butt and any other text, including mixed
        /// case, return defaultLineCap unchanged.
        /// </summary>
        internal static Mivoza.Pdf.Graphics.PdfLineCap ParseLineCap(string value, Mivoza.Pdf.Graphics.PdfLineCap defaultLineCap)
        {
            switch (value)
            {
                case "butt":
                    break;
                case "round":
                    {
                        defaultLineCap = Mivoza.Pdf.Graphics.PdfLineCap.Round;
                        break;
                    }
                case "square":
                    {
                        defaultLineCap = Mivoza.Pdf.Graphics.PdfLineCap.Square;
                        break;
                    }
            }

            return defaultLineCap;
        }

        /// <summary>
        /// Maps round and bevel to the matching joins; miter and any unrecognised text return
        /// defaultLineJoin unchanged.
        /// </summary>
        internal static Mivoza.Pdf.Graphics.PdfLineJoin ParseLineJoin(string value, Mivoza.Pdf.Graphics.PdfLineJoin defaultLineJoin)
        {
            switch (value)
            {
                case "miter":
                    break;
                case "round":
                    {
                        defaultLineJoin = Mivoza.Pdf.Graphics.PdfLineJoin.Round;
                        break;
                    }
                case "bevel":
                    {
                        defaultLineJoin = Mivoza.Pdf.Graphics.PdfLineJoin.Bevel;
                        break;
                    }
            }

            return defaultLineJoin;
        }

        /// <summary>
        /// This overload is for callers that don't need to know whether the value was a percentage.
        /// </summary>
        internal static double ParseLength(string value, double defaultValue)
        {
            bool isPercent = false;
            return ParseLength(value, 0, out isPercent);
        }

        /// <summary>
        /// Parses an SVG length into points. A trailing % is stripped and reported through
        /// isPercent without any scaling, then one unit suffix is removed and its factor applied.
        /// cm, mm and in are scaled at 72 per inch, while pt, px and em are only stripped, so 12px
        /// and 12em both give 12.
        /// </summary>
        internal static double ParseLength(string value, double defaultValue, out bool isPercent)
        {
            isPercent = false;
            double length = defaultValue;
            double scale = 1;
            value = value.Trim();
            // The % is removed before the unit checks, so 50% yields 50 with isPercent true;
            // callers divide by 100 themselves where they need a fraction.
            if (value.EndsWith("%"))
            {
                isPercent = true;
                value = value.Substring(0, value.Length - 1);
            }

            if (value.EndsWith("cm"))
            {
                // 72 / 2.54 is about 28.35 points per centimetre, so 2.54cm gives 72.
                scale = 72 / 2.54;
                value = value.Substring(0, value.Length - 2);
            }
            else if (value.EndsWith("mm"))
            {
                // 72 / 25.4 is about 2.835 points per millimetre, so 10mm gives about 28.35.
                scale = 72 / 25.4;
                value = value.Substring(0, value.Length - 2);
            }
            else if (value.EndsWith("in"))
            {
                scale = 72;
                value = value.Substring(0, value.Length - 2);
            }
            else if (value.EndsWith("pt") || value.EndsWith("px") || value.EndsWith("em"))
            {
                value = value.Substring(0, value.Length - 2);
            }

            // When the remaining text is not a number, TryParse sets length to 0, so the result is
            // 0 and defaultValue is not returned. A value with no suffix is parsed as it stands.
            double.TryParse(value, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out length);
            return length * scale;
        }

        /// <summary>
        /// This overload is for callers that only need the number and not the percent flag.
        /// </summary>
        internal static double ParseLengthAttribute(Mivoza.Pdf.Core.Xml.XmlNode node,
            Mivoza.Pdf.Core.Xml.XmlName attributeName, double defaultValue)
        {
            bool isPercent = false;
            return ParseLengthAttribute(node, attributeName, defaultValue, out isPercent);
        }

        /// <summary>
        /// Returns defaultValue with isPercent false when the attribute is missing; otherwise the
        /// text goes to ParseLength, where text that doesn't parse gives 0 rather than the default.
        /// </summary>
        internal static double ParseLengthAttribute(Mivoza.Pdf.Core.Xml.XmlNode node,
            Mivoza.Pdf.Core.Xml.XmlName attributeName, double defaultValue, out bool isPercent)
        {
            isPercent = false;
            double length = defaultValue;
            string text = null;
            if (node.Attributes.TryGetValue(attributeName, out text))
            {
                length = ParseLength(text, defaultValue, out isPercent);
            }

            return length;
        }

        /// <summary>
        /// Reads the color from the node's own attribute only and returns defaultColor when it is
        /// absent; a present value follows ParseColor's rules, so none gives null.
        /// </summary>
        internal static Mivoza.Pdf.Graphics.PdfColor ParseColorAttribute(Mivoza.Pdf.Core.Xml.XmlNode node,
            Mivoza.Pdf.Core.Xml.XmlName attributeName, Mivoza.Pdf.Graphics.PdfColor defaultColor)
        {
            Mivoza.Pdf.Graphics.PdfColor color = defaultColor;
            string text = null;
            if (node.Attributes.TryGetValue(attributeName, out text))
            {
                color = ParseColor(text, color);
            }

            return color;
        }

        /// <summary>
        /// Parses none, hex, rgb() and lowercase named colors into an RGB color. none gives null,
        /// while empty or unrecognised text returns defaultColor, which lets each caller decide
        /// whether an unknown value means black or nothing.
        /// </summary>
        internal static Mivoza.Pdf.Graphics.PdfColor ParseColor(string value, Mivoza.Pdf.Graphics.PdfColor defaultColor)
        {
            Mivoza.Pdf.Graphics.PdfColor color = defaultColor;
            value = value.Trim();
            if (value == "none")
            {
                color = null;
            }
            else if (value != "")
            {
                // Hex colors: seven characters mean two digits per channel, and any other length
                // is read as one digit per channel.
                if (value.StartsWith("#"))
                {
                    int red = 0;
                    int green = 0;
                    int blue = 0;
                    int digits = value.Length == 7 ? 2 : 1;
                    int.TryParse(value.Substring(1, digits), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out red);
                    int.TryParse(value.Substring(1 + digits, digits), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out green);
                    int.TryParse(value.Substring(1 + 2 * digits, digits), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out blue);
                    // Single hex digits are widened by repeating them, n * 16 + n, so #f80 becomes
                    // 255, 136, 0.
                    if (digits == 1)
                    {
                        red = red * 16 + red;
                        green = green * 16 + green;
                        blue = blue * 16 + blue;
                    }

                    color = new Mivoza.Pdf.Graphics.PdfRgbColor((byte)red, (byte)green, (byte)blue);
                }
                else if (value.StartsWith("rgb"))
                {
                    // For rgb(255, 128, 0), the prefix and parentheses are removed and the rest is
                    // split on commas; exactly three components are required, otherwise
                    // defaultColor is kept. Leading spaces such as the one in ' 128' are allowed
                    // by the integer number style.
                    value = value.Substring(3);
                    value = value.Replace("(", "");
                    value = value.Replace(")", "");
                    string[] components = value.Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
                    if (components.Length == 3)
                    {
                        int red = 0;
                        int green = 0;
                        int blue = 0;
                        // A component that fails to parse as an integer, such as a percentage,
                        // becomes 0, because TryParse writes 0 on failure.
                        int.TryParse(components[0], System.Globalization.NumberStyles.Integer,
                            System.Globalization.CultureInfo.InvariantCulture, out red);
                        int.TryParse(components[1], System.Globalization.NumberStyles.Integer,
                            System.Globalization.CultureInfo.InvariantCulture, out green);
                        int.TryParse(components[2], System.Globalization.NumberStyles.Integer,
                            System.Globalization.CultureInfo.InvariantCulture, out blue);
                        color = new Mivoza.Pdf.Graphics.PdfRgbColor((byte)red, (byte)green, (byte)blue);
                    }
                }
                else if (value == "aliceblue")
                {
                    // Named colors are matched exactly and case-sensitively, and each name maps to
                    // a fixed RGB triple; the gray and grey spellings share the same values.
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(240, 248, 255);
                }
                else if (value == "antiquewhite")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(250, 235, 215);
                }
                else if (value == "aqua")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 255, 255);
                }
                else if (value == "aquamarine")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(127, 255, 212);
                }
                else if (value == "azure")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(240, 255, 255);
                }
                else if (value == "beige")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(245, 245, 220);
                }
                else if (value == "bisque")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 228, 196);
                }
                else if (value == "black")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 0, 0);
                }
                else if (value == "blanchedalmond")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 235, 205);
                }
                else if (value == "blue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 0, 255);
                }
                else if (value == "blueviolet")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(138, 43, 226);
                }
                else if (value == "brown")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(165, 42, 42);
                }
                else if (value == "burlywood")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(222, 184, 135);
                }
                else if (value == "cadetblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(95, 158, 160);
                }
                else if (value == "chartreuse")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(127, 255, 0);
                }
                else if (value == "chocolate")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(210, 105, 30);
                }
                else if (value == "coral")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 127, 80);
                }
                else if (value == "cornflowerblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(100, 149, 237);
                }
                else if (value == "cornsilk")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 248, 220);
                }
                else if (value == "crimson")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(220, 20, 60);
                }
                else if (value == "cyan")
                {
                    // cyan repeats the value of aqua, just as magenta repeats fuchsia.
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 255, 255);
                }
                else if (value == "darkblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 0, 139);
                }
                else if (value == "darkcyan")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 139, 139);
                }
                else if (value == "darkgoldenrod")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(184, 134, 11);
                }
                else if (value == "darkgray")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(169, 169, 169);
                }
                else if (value == "darkgreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 100, 0);
                }
                else if (value == "darkgrey")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(169, 169, 169);
                }
                else if (value == "darkkhaki")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(189, 183, 107);
                }
                else if (value == "darkmagenta")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(139, 0, 139);
                }
                else if (value == "darkolivegreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(85, 107, 47);
                }
                else if (value == "darkorange")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 140, 0);
                }
                else if (value == "darkorchid")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(153, 50, 204);
                }
                else if (value == "darkred")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(139, 0, 0);
                }
                else if (value == "darksalmon")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(233, 150, 122);
                }
                else if (value == "darkseagreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(143, 188, 143);
                }
                else if (value == "darkslateblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(72, 61, 139);
                }
                else if (value == "darkslategray")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(47, 79, 79);
                }
                else if (value == "darkslategrey")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(47, 79, 79);
                }
                else if (value == "darkturquoise")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 206, 209);
                }
                else if (value == "darkviolet")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(148, 0, 211);
                }
                else if (value == "deeppink")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 20, 147);
                }
                else if (value == "deepskyblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 191, 255);
                }
                else if (value == "dimgray")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(105, 105, 105);
                }
                else if (value == "dimgrey")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(105, 105, 105);
                }
                else if (value == "dodgerblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(30, 144, 255);
                }
                else if (value == "firebrick")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(178, 34, 34);
                }
                else if (value == "floralwhite")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 250, 240);
                }
                else if (value == "forestgreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(34, 139, 34);
                }
                else if (value == "fuchsia")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 0, 255);
                }
                else if (value == "gainsboro")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(220, 220, 220);
                }
                else if (value == "ghostwhite")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(248, 248, 255);
                }
                else if (value == "gold")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 215, 0);
                }
                else if (value == "goldenrod")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(218, 165, 32);
                }
                else if (value == "gray")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(128, 128, 128);
                }
                else if (value == "green")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 128, 0);
                }
                else if (value == "greenyellow")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(173, 255, 47);
                }
                else if (value == "grey")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(128, 128, 128);
                }
                else if (value == "honeydew")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(240, 255, 240);
                }
                else if (value == "hotpink")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 105, 180);
                }
                else if (value == "indianred")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(205, 92, 92);
                }
                else if (value == "indigo")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(75, 0, 130);
                }
                else if (value == "ivory")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 255, 240);
                }
                else if (value == "khaki")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(240, 230, 140);
                }
                else if (value == "lavender")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(230, 230, 250);
                }
                else if (value == "lavenderblush")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 240, 245);
                }
                else if (value == "lawngreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(124, 252, 0);
                }
                else if (value == "lemonchiffon")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 250, 205);
                }
                else if (value == "lightblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(173, 216, 230);
                }
                else if (value == "lightcoral")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(240, 128, 128);
                }
                else if (value == "lightcyan")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(224, 255, 255);
                }
                else if (value == "lightgoldenrodyellow")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(250, 250, 210);
                }
                else if (value == "lightgray")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(211, 211, 211);
                }
                else if (value == "lightgreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(144, 238, 144);
                }
                else if (value == "lightgrey")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(211, 211, 211);
                }
                else if (value == "lightpink")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 182, 193);
                }
                else if (value == "lightsalmon")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 160, 122);
                }
                else if (value == "lightseagreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(32, 178, 170);
                }
                else if (value == "lightskyblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(135, 206, 250);
                }
                else if (value == "lightslategray")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(119, 136, 153);
                }
                else if (value == "lightslategrey")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(119, 136, 153);
                }
                else if (value == "lightsteelblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(176, 196, 222);
                }
                else if (value == "lightyellow")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 255, 224);
                }
                else if (value == "lime")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 255, 0);
                }
                else if (value == "limegreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(50, 205, 50);
                }
                else if (value == "linen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(250, 240, 230);
                }
                else if (value == "magenta")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 0, 255);
                }
                else if (value == "maroon")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(128, 0, 0);
                }
                else if (value == "mediumaquamarine")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(102, 205, 170);
                }
                else if (value == "mediumblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 0, 205);
                }
                else if (value == "mediumorchid")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(186, 85, 211);
                }
                else if (value == "mediumpurple")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(147, 112, 219);
                }
                else if (value == "mediumseagreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(60, 179, 113);
                }
                else if (value == "mediumslateblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(123, 104, 238);
                }
                else if (value == "mediumspringgreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 250, 154);
                }
                else if (value == "mediumturquoise")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(72, 209, 204);
                }
                else if (value == "mediumvioletred")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(199, 21, 133);
                }
                else if (value == "midnightblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(25, 25, 112);
                }
                else if (value == "mintcream")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(245, 255, 250);
                }
                else if (value == "mistyrose")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 228, 225);
                }
                else if (value == "moccasin")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 228, 181);
                }
                else if (value == "navajowhite")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 222, 173);
                }
                else if (value == "navy")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 0, 128);
                }
                else if (value == "oldlace")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(253, 245, 230);
                }
                else if (value == "olive")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(128, 128, 0);
                }
                else if (value == "olivedrab")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(107, 142, 35);
                }
                else if (value == "orange")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 165, 0);
                }
                else if (value == "orangered")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 69, 0);
                }
                else if (value == "orchid")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(218, 112, 214);
                }
                else if (value == "palegoldenrod")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(238, 232, 170);
                }
                else if (value == "palegreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(152, 251, 152);
                }
                else if (value == "paleturquoise")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(175, 238, 238);
                }
                else if (value == "palevioletred")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(219, 112, 147);
                }
                else if (value == "papayawhip")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 239, 213);
                }
                else if (value == "peachpuff")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 218, 185);
                }
                else if (value == "peru")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(205, 133, 63);
                }
                else if (value == "pink")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 192, 203);
                }
                else if (value == "plum")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(221, 160, 221);
                }
                else if (value == "powderblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(176, 224, 230);
                }
                else if (value == "purple")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(128, 0, 128);
                }
                else if (value == "red")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 0, 0);
                }
                else if (value == "rosybrown")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(188, 143, 143);
                }
                else if (value == "royalblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(65, 105, 225);
                }
                else if (value == "saddlebrown")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(139, 69, 19);
                }
                else if (value == "salmon")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(250, 128, 114);
                }
                else if (value == "sandybrown")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(244, 164, 96);
                }
                else if (value == "seagreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(46, 139, 87);
                }
                else if (value == "seashell")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 245, 238);
                }
                else if (value == "sienna")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(160, 82, 45);
                }
                else if (value == "silver")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(192, 192, 192);
                }
                else if (value == "skyblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(135, 206, 235);
                }
                else if (value == "slateblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(106, 90, 205);
                }
                else if (value == "slategray")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(112, 128, 144);
                }
                else if (value == "slategrey")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(112, 128, 144);
                }
                else if (value == "snow")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 250, 250);
                }
                else if (value == "springgreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 255, 127);
                }
                else if (value == "steelblue")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(70, 130, 180);
                }
                else if (value == "tan")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(210, 180, 140);
                }
                else if (value == "teal")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(0, 128, 128);
                }
                else if (value == "thistle")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(216, 191, 216);
                }
                else if (value == "tomato")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 99, 71);
                }
                else if (value == "turquoise")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(64, 224, 208);
                }
                else if (value == "violet")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(238, 130, 238);
                }
                else if (value == "wheat")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(245, 222, 179);
                }
                else if (value == "white")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 255, 255);
                }
                else if (value == "whitesmoke")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(245, 245, 245);
                }
                else if (value == "yellow")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(255, 255, 0);
                }
                else if (value == "yellowgreen")
                {
                    color = new Mivoza.Pdf.Graphics.PdfRgbColor(154, 205, 50);
                }
            }

            return color;
        }

        /// <summary>
        /// Splits an inline style string into property names and values: semicolons separate
        /// declarations, a colon separates name and value, and both are trimmed. A repeated
        /// property keeps its last value, and empty declarations, such as the one after a trailing
        /// semicolon, are skipped; for example, fill: red; stroke:blue; gives fill=red and
        /// stroke=blue.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, string> ParseStyle(string style)
        {
            System.Collections.Generic.Dictionary<string, string> properties =
                new System.Collections.Generic.Dictionary<string, string>();
            string[] declarations = style.Split(new char[] {';'});
            string propertyName = "";
            for (int index = 0; index < declarations.Length; index++)
            {
                string[] parts = declarations[index].Split(new char[] {':'});
                propertyName = parts[0].Trim();
                if (propertyName != "")
                {
                    properties[propertyName] = parts[1].Trim();
                }
            }

            return properties;
        }

        /// <summary>
        /// Builds a matrix from an SVG transform list by applying the translate, rotate, scale and
        /// matrix operations in the order they are written. Returns null when the attribute is
        /// absent, so callers can tell a missing transform from an identity one.
        /// </summary>
        internal static Mivoza.Pdf.Graphics.PdfMatrix ParseTransform(Mivoza.Pdf.Core.Xml.XmlNode node,
            Mivoza.Pdf.Core.Xml.XmlName transformAttribute)
        {
            Mivoza.Pdf.Graphics.PdfMatrix matrix = null;

            string transformText = null;

            if (node.Attributes.TryGetValue(transformAttribute, out transformText))
            {
                matrix = new Mivoza.Pdf.Graphics.PdfMatrix();

                // Splitting on both parentheses makes operation names and argument lists
                // alternate: translate(10,20) scale(2) gives translate, 10,20, scale and 2, which
                // are read in pairs. An unknown name such as skewX is skipped along with its
                // arguments.
                string[] parts = transformText.Split(new char[] {'(', ')'}, System.StringSplitOptions.RemoveEmptyEntries);
                // The bound of parts.Length - 1 makes sure an argument list follows each operation
                // name that is read.
                for (int index = 0; index < parts.Length - 1; index += 2)
                {
                    string operation = parts[index].Trim();
                    if (operation == "translate")
                    {
                        // Arguments may be separated by spaces, by commas or by both.
                        string[] translateArgs = parts[index + 1].Trim().Split(new char[] {' ', ','},
                            System.StringSplitOptions.RemoveEmptyEntries);
                        double tx = 0;
                        double.TryParse(translateArgs[0], System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out tx);
                        // A missing ty means 0, so translate(5) moves only horizontally.
                        double ty = 0;
                        if (translateArgs.Length > 1)
                        {
                            double.TryParse(translateArgs[1], System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.InvariantCulture, out ty);
                        }

                        matrix.Translate(tx, ty);
                    }
                    else if (operation == "rotate")
                    {
                        string[] rotateArgs = parts[index + 1].Trim().Split(new char[] {' ', ','},
                            System.StringSplitOptions.RemoveEmptyEntries);
                        // Only the first argument, the angle, is read; any further arguments are
                        // ignored.
                        double angle = 0;
                        double.TryParse(rotateArgs[0].Trim(), System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out angle);
                        matrix.Rotate(angle);
                    }
                    else if (operation == "scale")
                    {
                        string[] scaleArgs = parts[index + 1].Trim().Split(new char[] {' ', ','},
                            System.StringSplitOptions.RemoveEmptyEntries);
                        double sx = 0;
                        double.TryParse(scaleArgs[0], System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out sx);
                        // With a single argument, both axes are scaled equally, so scale(2) gives
                        // 2 and 2.
                        double sy = sx;
                        if (scaleArgs.Length > 1)
                        {
                            double.TryParse(scaleArgs[1], System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.InvariantCulture, out sy);
                        }

                        matrix.Scale(sx, sy);
                    }
                    else if (operation == "matrix")
                    {
                        string[] matrixArgs = parts[index + 1].Trim().Split(new char[] {' ', ','},
                            System.StringSplitOptions.RemoveEmptyEntries);
                        // The six values, in the order written, become m11, m12, m21, m22, offsetX
                        // and offsetY of a matrix that is combined into the accumulated one with
                        // Multiply.
                        double m11 = 0;
                        double.TryParse(matrixArgs[0], System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out m11);
                        double m12 = 0;
                        double.TryParse(matrixArgs[1], System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out m12);
                        double m21 = 0;
                        double.TryParse(matrixArgs[2], System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out m21);
                        double m22 = 0;
                        double.TryParse(matrixArgs[3], System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out m22);
                        double offsetX = 0;
                        double.TryParse(matrixArgs[4], System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out offsetX);
                        double offsetY = 0;
                        double.TryParse(matrixArgs[5], System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out offsetY);
                        matrix.Multiply(new Mivoza.Pdf.Graphics.PdfMatrix(m11, m12, m21, m22, offsetX, offsetY));
                    }
                }
            }

            return matrix;
        }

        /// <summary>
        /// Resolves a presentation property by climbing from the node to the root. At each level
        /// the node's own attribute is seen first, then its inline Style entries, then the CSS
        /// rules for its class, then those for its element name; the first level that supplies the
        /// property ends the climb. Returns an empty string, never null, when nothing is found.
        /// </summary>
        internal static string GetStyleValue(Mivoza.Pdf.Core.Xml.XmlNode node, Mivoza.Pdf.Core.Xml.XmlName propertyName)
        {
            string value = "";
            System.Collections.Generic.Dictionary<string, string> properties =
                new System.Collections.Generic.Dictionary<string, string>();
            Mivoza.Pdf.Core.Xml.XmlName className = new Mivoza.Pdf.Core.Xml.XmlName("class");
            Mivoza.Pdf.Core.Xml.XmlNode current = node;
            while (current != null)
            {
                // A matching attribute is stored without a presence check; it can't overwrite an
                // earlier value, because any earlier level that had the property would already
                // have ended the loop.
                if (current.Attributes.TryGetValue(propertyName, out value))
                {
                    properties[propertyName.Value] = value;
                }

                // Style and CSS entries are added only when the key is not yet present, which
                // gives attributes priority over inline style and inline style priority over class
                // rules; unrelated keys are collected too, but only propertyName is looked up.
                System.Collections.Generic.Dictionary<string, string> style = current.Style;
                if (style != null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, string> property in style)
                    {
                        if (!properties.ContainsKey(property.Key))
                        {
                            properties[property.Key] = property.Value;
                        }
                    }
                }

                // Document.Css is keyed by selector text: a class attribute of chart is looked up
                // as .chart, and element rules are looked up by the bare element name.
                if (current.Document.Css != null)
                {
                    string cssClass = null;
                    if (current.Attributes.TryGetValue(className, out cssClass))
                    {
                        if (current.Document.Css.ContainsKey("." + cssClass))
                        {
                            foreach (System.Collections.Generic.KeyValuePair<string, string> property in current.Document.Css["." + cssClass])
                            {
                                if (!properties.ContainsKey(property.Key))
                                {
                                    properties[property.Key] = property.Value;
                                }
                            }
                        }
                    }

                    if (current.Document.Css.ContainsKey(current.Name.Value))
                    {
                        foreach (System.Collections.Generic.KeyValuePair<string, string> property in current.Document.Css[current.Name.Value])
                        {
                            if (!properties.ContainsKey(property.Key))
                            {
                                properties[property.Key] = property.Value;
                            }
                        }
                    }
                }

                // TryGetValue writes null on a miss, and the check after the loop turns that null
                // into an empty string.
                if (properties.TryGetValue(propertyName.Value, out value))
                {
                    break;
                }

                // Moving to the parent gives inheritance: a fill set on a g element applies to its
                // children unless they set their own.
                current = current.ParentNode;
            }

            if (value == null)
            {
                value = "";
            }

            return value;
        }

        /// <summary>
        /// Converts an SVG endpoint arc into center form, returning radiusX, radiusY, centerX,
        /// centerY, the start angle and the sweep angle, with angles in degrees. The radii are made
        /// positive and scaled up when they are too small to reach the end point, and the sweep
        /// flag fixes the sign of the sweep angle.
        /// </summary>
        internal static double[] ComputeArc(Mivoza.Pdf.Graphics.PdfPoint startPoint, Mivoza.Pdf.Graphics.PdfPoint endPoint,
            double radiusX, double radiusY, double rotation, bool largeArc, bool sweep)
        {
            double[] result = new double[6];
            double x1 = startPoint.X;
            double y1 = startPoint.Y;
            double x2 = endPoint.X;
            double y2 = endPoint.Y;
            // Half the chord, rotated by the negative ellipse rotation into the ellipse's own
            // axes, gives x1p and y1p; the rotation arrives in degrees and is converted to radians
            // first.
            double halfDx = (x1 - x2) / 2;
            double halfDy = (y1 - y2) / 2;
            double angle = rotation * System.Math.PI / 180;
            double cos = System.Math.Cos(angle);
            double sin = System.Math.Sin(angle);
            double x1p = cos * halfDx + sin * halfDy;
            double y1p = -sin * halfDx + cos * halfDy;
            radiusX = System.Math.Abs(radiusX);
            radiusY = System.Math.Abs(radiusY);
            double rx2 = radiusX * radiusX;
            double ry2 = radiusY * radiusY;
            double x1p2 = x1p * x1p;
            double y1p2 = y1p * y1p;
            // A lambda above 1 means the ellipse can't span both points, so both radii grow by
            // sqrt(lambda). From (0,0) to (10,0) with radii of 2, x1p is -5, lambda is 25/4 =
            // 6.25, and the radii become 5.
            double lambda = x1p2 / rx2 + y1p2 / ry2;
            if (lambda > 1)
            {
                radiusX = System.Math.Sqrt(lambda) * radiusX;
                radiusY = System.Math.Sqrt(lambda) * radiusY;
                rx2 = radiusX * radiusX;
                ry2 = radiusY * radiusY;
            }

            // The center can lie on either side of the chord; equal largeArc and sweep flags
            // choose the negative root.
            double sign = largeArc == sweep ? -1 : 1;
            double square = (rx2 * ry2 - rx2 * y1p2 - ry2 * x1p2) / (rx2 * y1p2 + ry2 * x1p2);
            // A negative radicand, which can arise after the radii were scaled, is clamped to 0,
            // which puts the center on the chord's midpoint; in the example the radicand is
            // exactly 0, so the center is (5, 0).
            square = square < 0 ? 0 : square;
            double coefficient = sign * System.Math.Sqrt(square);
            double cxp = coefficient * (radiusX * y1p / radiusY);
            double cyp = coefficient * -(radiusY * x1p / radiusX);
            double midX = (x1 + x2) / 2;
            double midY = (y1 + y2) / 2;
            // Rotating the primed center back and adding the chord midpoint gives the center in
            // the original coordinates.
            double centerX = midX + (cos * cxp - sin * cyp);
            double centerY = midY + (sin * cxp + cos * cyp);
            // u runs from the center to the start point and v from the center to the end point,
            // both in the rotated frame.
            double ux = x1p - cxp;
            double uy = y1p - cyp;
            double vx = -x1p - cxp;
            double vy = -y1p - cyp;
            double norm = System.Math.Sqrt(ux * ux + uy * uy);
            double dot = ux;
            // The start angle is measured from the positive x axis, with the sign of uy choosing
            // the half-plane; in the example u is (-5, 0), giving 180.
            double startAngle = (uy < 0 ? -1 : 1) * System.Math.Acos(dot / norm);
            startAngle = startAngle * 180 / System.Math.PI;
            norm = System.Math.Sqrt((ux * ux + uy * uy) * (vx * vx + vy * vy));
            dot = ux * vx + uy * vy;
            // The sweep angle is the angle between u and v, signed by their cross product; in the
            // example it is 180.
            double sweepAngle = (ux * vy - uy * vx < 0 ? -1 : 1) * System.Math.Acos(dot / norm);
            sweepAngle = sweepAngle * 180 / System.Math.PI;
            // The sign is then forced to agree with the sweep flag: with sweep false the example's
            // 180 becomes -180, and with sweep true a negative angle gains 360.
            if (!sweep && sweepAngle > 0)
            {
                sweepAngle -= 360;
            }
            else if (sweep && sweepAngle < 0)
            {
                sweepAngle += 360;
            }

            // The remainder operator keeps the sign, so both angles stay within -360 to 360 and a
            // negative start angle stays negative.
            sweepAngle = sweepAngle % 360;
            startAngle = startAngle % 360;
            // Callers index into the result array in this order: radiusX, radiusY, centerX,
            // centerY, startAngle, sweepAngle; the example returns 5, 5, 5, 0, 180, -180.
            result[0] = radiusX;
            result[1] = radiusY;
            result[2] = centerX;
            result[3] = centerY;
            result[4] = startAngle;
            result[5] = sweepAngle;
            return result;
        }
    }
}
