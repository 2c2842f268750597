/*
 * Scans a content stream and records whether DeviceRGB, DeviceCMYK or DeviceGray colour is used,
 * either by naming that colour space or by the RGB, CMYK or gray setter operators. HandleOperator
 * is the override through which operators reach this class, and each match raises one of three
 * flags that are never lowered. Form XObjects drawn with DisplayXObject are parsed by a child
 * instance that shares the set of forms being parsed, and the child's flags are OR-ed into the
 * parent's. Inline image data is read past byte by byte so that it is not parsed as operators.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    internal class MenuItemList : PdfContentParser
    {
        /// <summary>
        /// Becomes true once an RGB colour space or an RGB setter is seen, and is read through
        /// DeploySymbol.
        /// </summary>
        private bool userDataSet;
        private bool messageHeader;
        private bool valuesInstance;
        /// <summary>
        /// Holds the forms being parsed on the current nesting chain and is shared by reference
        /// with child collectors, so a form that draws itself, directly or through other forms, is
        /// not entered again.
        /// </summary>
        private HashSet<PdfCosStream> openForms;

        internal MenuItemList()
        {
            openForms = new HashSet<PdfCosStream>();
        }

        internal bool DeploySymbol
        {
            get
            {
                return userDataSet;
            }
        }

        internal bool OpenNetwork
        {
            get
            {
                return messageHeader;
            }
        }

        internal bool HideDockingPane
        {
            get
            {
                return valuesInstance;
            }
        }

        /// <summary>
        /// The flags only change from false to true, so the order of operators in the stream does
        /// not change the result.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosName name = objectOperands[0] as PdfCosName;
                PdfCosStream cosForm = FindXObjectInResources(context as PdfCosDictionary, name);
                if (cosForm != null && !openForms.Contains(cosForm))
                {
                    if (cosForm.ExtractRegistry("/Subtype", "") == "/Form")
                    {
                        MenuItemList formCollector = new MenuItemList();
                        // Sharing the set rather than copying it lets the child see every ancestor
                        // form.
                        formCollector.openForms = openForms;
                        openForms.Add(cosForm);
                        try
                        {
                            // The enclosing context is stored as the form's Parent while the child
                            // parses, then cleared.
                            cosForm[PdfNames.Parent] = context as PdfCosDictionary;
                            formCollector.Context = cosForm;
                            formCollector.ParseContent(cosForm.DecodedStream, false, true);
                            cosForm[PdfNames.Parent] = null;
                        }
                        finally
                        {
                            // Removing the form in finally keeps the set limited to the current
                            // chain, so a form drawn twice side by side is parsed both times.
                            openForms.Remove(cosForm);
                        }
                        userDataSet = userDataSet || formCollector.DeploySymbol;
                        messageHeader = messageHeader || formCollector.OpenNetwork;
                        valuesInstance = valuesInstance || formCollector.HideDockingPane;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                PdfCosDictionary imageDictionary = categoryMap.DisposePane(workBuffer, 0L, 0);
                // One line end after the image dictionary, a CR or a CR followed by LF, is read
                // here, so the loop starts at the image data.
                int bride = categoryMap.BatchBuildConnection.ReadByte();
                if (bride == '\r')
                {
                    if (categoryMap.BatchBuildConnection.Peek() == '\n')
                    {
                        bride = categoryMap.BatchBuildConnection.ReadByte();
                    }
                }

                int previousByte = 0;
                while (bride != -1)
                {
                    if (bride == 'E')
                    {
                        bride = categoryMap.BatchBuildConnection.ReadByte();
                        if (bride == 'I')
                        {
                            if (OutlineResolver.ReduceTreeNode(categoryMap.BatchBuildConnection.Peek()))
                            {
                                if (OutlineResolver.ReduceTreeNode(previousByte) || previousByte == '>' || previousByte == '~')
                                {
                                    break;
                                }
                            }
                        }
                    }
                    previousByte = bride;
                    bride = categoryMap.BatchBuildConnection.ReadByte();
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                // Only the three device names raise a flag; any other colour space name leaves the
                // flags unchanged.
                PdfCosName csName = objectOperands[0] as PdfCosName;
                userDataSet = userDataSet || csName.Value == "/DeviceRGB";
                messageHeader = messageHeader || csName.Value == "/DeviceCMYK";
                valuesInstance = valuesInstance || csName.Value == "/DeviceGray";
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                PdfCosName csName = objectOperands[0] as PdfCosName;
                userDataSet = userDataSet || csName.Value == "/DeviceRGB";
                messageHeader = messageHeader || csName.Value == "/DeviceCMYK";
                valuesInstance = valuesInstance || csName.Value == "/DeviceGray";
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke || op == PdfContentStreamOperatorType.SetRgbFill)
            {
                // This is set with no operand check, because the operator itself implies RGB.
                userDataSet = true;
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke || op == PdfContentStreamOperatorType.SetCmykFill)
            {
                messageHeader = true;
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke || op == PdfContentStreamOperatorType.SetGrayFill)
            {
                valuesInstance = true;
            }
        }
    }
}
