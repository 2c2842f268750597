// Base of the page content transforms; missing from the tree, written from its subclasses (the
// grey and CMYK transforms, the operator collector EmulatorDictionary) and the parser that feeds it
// (ControlHelper, which hands each operator it reads to LoadDatabase). The content streams of the
// container are parsed operator by operator; each operator is passed through TransformOperator and
// what comes out is written to a new content stream, which replaces the old ones.
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms
{
	/// <summary>
	/// Base class of the transforms applied to the content of a page.
	/// </summary>
	public abstract class PdfPageTransform
	{
		/// <summary>The streams being written, the innermost on top.</summary>
		internal Stack<PdfBlockStream> transformedStreams = new Stack<PdfBlockStream> ();

		/// <summary>What the transform makes of the current operator.</summary>
		internal List<PdfContentStreamOperator> outputOperators;

		/// <summary>The page or form whose content is transformed.</summary>
		internal PdfContentStreamContainer context;

		/// <summary>Scratch buffer for image samples, one pixel of up to 32 components.</summary>
		internal byte[] workBuffer = new byte[32];

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPageTransform"/> class.
		/// </summary>
		protected PdfPageTransform ()
		{
		}

		/// <summary>
		/// Gets the page or form whose content is transformed.
		/// </summary>
		protected PdfContentStreamContainer Context
		{
			get { return this.context; }
		}

		/// <summary>
		/// Transforms the content streams of the context and puts the result in their place.
		/// </summary>
		internal virtual void RemoveAddin ()
		{
			transformedStreams.Push (new PdfBlockStream ());
			outputOperators = new List<PdfContentStreamOperator> ();
			Setup ();
			PdfCosObject contents = context.ContentStreamContainer[PdfNames.Contents];
			PdfCosArray streams = contents as PdfCosArray;
			if (streams == null && contents is PdfCosStream) {
				streams = new PdfCosArray ();
				streams.Add (contents);
			}
			if (streams != null) {
				ControlHelper parser = new ControlHelper (this);
				parser.Context = context;
				for (int i = 0; i < streams.Length; i++) {
					PdfCosStream stream = streams[i] as PdfCosStream;
					if (stream != null) {
						parser.ParseContent (stream.DecodedStream, false, false);
					}
				}
				parser.HandleEndParsing ();
			}
			CleanUp ();
			PdfBlockStream output = transformedStreams.Pop ();
			output.Position = 0;
			PdfCosStream transformed = new PdfCosStream ();
			transformed.InternalStream = FileTree.ShowControl (output);
			transformed[PdfNames.Filter] = PdfNames.FlateDecode;
			PdfCosArray newContents = new PdfCosArray ();
			newContents.Add (transformed);
			context.ContentStreamContainer[PdfNames.Contents] = newContents;
		}

		/// <summary>
		/// Takes one operator read from the content: transforms it and writes what comes out.
		/// </summary>
		internal void LoadDatabase (PdfContentStreamOperator input)
		{
			outputOperators.Clear ();
			TransformOperator (input, outputOperators);
			PdfBlockStream output = transformedStreams.Peek ();
			for (int i = 0; i < outputOperators.Count; i++) {
				outputOperators[i].FindAction (output);
				output.WriteByte (10);
			}
		}

		/// <summary>
		/// Prepares the transform before the content is read.
		/// </summary>
		protected virtual void Setup ()
		{
		}

		/// <summary>
		/// Finishes the transform after the content was read.
		/// </summary>
		protected virtual void CleanUp ()
		{
		}

		/// <summary>
		/// Transforms an operator; the base keeps it as it is.
		/// </summary>
		/// <param name="input">Input operator to transform.</param>
		/// <param name="output">Output operator(s).</param>
		protected virtual void TransformOperator (PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			output.Add (input);
		}

		/// <summary>
		/// Transforms a shading the content paints; the base keeps it as it is.
		/// </summary>
		protected virtual void TransformShading (PdfShading shading)
		{
		}
	}
}
