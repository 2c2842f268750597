/*
 * Helpers for PDF text layout: they build and resize Unicode TrueType font lists, split a string
 * into runs by which fonts can encode each character, measure the widest line of those runs, cut
 * text into separator-ended chunks, split formatted content at a height limit, and split a string
 * on a separator into segments filtered by a dot-suffix test. JoinCommand yields the runs that
 * DisposeOutline measures, QuoteBookmark gets each chunk end from DeleteBitmap, and UpdateMethod
 * filters the segments of UncheckEditor. The IEnumerable methods are lazy iterators, so their work
 * runs only as they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace merged
{
    static partial class DirectoryToken
    {
        internal static PdfUnicodeTrueTypeFont[] IncreaseFile(double size, TextFileEventArgs[] files, bool primary, bool secondary)
        {
            // The flags pick which stream of each file is loaded; primary wins over secondary, and
            // with neither set the DeleteBitmap stream is used.
            Func<TextFileEventArgs, System.IO.Stream> selectStream = file => primary ? file.AddDomain : (secondary ? file.UncheckEditor : file.DeleteBitmap);
            var fonts=new List<PdfUnicodeTrueTypeFont>();
            foreach(var file in files)
            {
                // A file whose font fails to load is skipped silently, so the result can be
                // shorter than files and its indices need not match.
                try
                {var font=new PdfUnicodeTrueTypeFont(selectStream(file),size,true);font.EnableTextCopy=true;fonts.Add(font);}catch{}
            }
            return fonts.ToArray();
        }

        internal static PdfUnicodeTrueTypeFont[] PublishResource(double size, PdfUnicodeTrueTypeFont[] sourceFonts)
        {
            var fonts=new List<PdfUnicodeTrueTypeFont>();
            foreach(var source in sourceFonts)
            {
                // Each font is rebuilt at the new size and keeps its EnableTextCopy setting; a
                // failure drops that font without error.
                try
                {
                    var font=new PdfUnicodeTrueTypeFont(source,size);
                    font.EnableTextCopy=source.EnableTextCopy;
                    fonts.Add(font);
                }
                catch{}
            }
            return fonts.ToArray();
        }


        /// <summary>
        /// One run of text: its start index, its length, and the fonts that can encode its
        /// characters.
        /// </summary>
        internal sealed class PluginResolver
        {
            public int urlInitialized;
            public int userDataHandle;
            public PdfFont[] childOutput;
        }

        internal static IEnumerable<PluginResolver> JoinCommand(PdfFont[] fonts, string text)
        {
            PluginResolver current=null;
            List<int> previousFonts=null;
            int index = 0;
            while(index<text.Length)
            {
                var matchingFonts=new List<int>();

                for(var fontIndex=0;fontIndex<fonts.Length;fontIndex++)
                {
                    // A font counts as a match when encoding the single character gives at least
                    // one nonzero value.
                    if(fonts[fontIndex].EncodeString(new string(text[index],1)).Any(value=>value!=0))matchingFonts.Add(fontIndex);
                }

                // A new run starts at the first character, or when the matching font set changes
                // on a character that is not whitespace; whitespace always stays in the current
                // run.
                if(previousFonts==null||!(previousFonts.SequenceEqual(matchingFonts)|| char.IsWhiteSpace(text[index])))
                {
                    if(previousFonts==null)previousFonts=new List<int>();
                    // The stored set changes only when a run starts, so characters after
                    // whitespace are compared with the set of the current run.
                    previousFonts.Clear();previousFonts.AddRange(matchingFonts);
                    if(current!=null)
                    {
                        current.userDataHandle=index-current.urlInitialized;
                        yield return current;
                    }

                    // ToArray copies the font set into the run, so later reuse of previousFonts
                    // does not alter runs already made.
                    current=new PluginResolver{urlInitialized=index,childOutput=previousFonts.Select(position=>fonts[position]).ToArray()};
                }

                index++;
            }

            // Empty text never creates a run, so nothing is yielded.
            if(current!=null) 
            {
                current.userDataHandle=text.Length-current.urlInitialized;
                yield return current;
            }
        }

        internal static double DisposeOutline(string text, IEnumerable<PluginResolver> runs, PdfFont defaultFont)
        {
            var widths=new List<double>();
            double width = 0;

            foreach(var run in runs)
            {
                // A run that no font can encode is measured with defaultFont.
                var font=run.childOutput.Length>0?run.childOutput[0]:defaultFont;
                var part=text.Substring(run.urlInitialized,run.userDataHandle);

                if(part.Contains(MemoryDesigner.PublishResource(17203)) || part.Contains(MemoryDesigner.PublishResource(28082)))
                {
                    var lines=new List<string>();
                    if(part.StartsWith(MemoryDesigner.PublishResource(17203)) || part.StartsWith(MemoryDesigner.PublishResource(28082))) 
                        lines.Add("");
                    // Split drops empty entries, so a part that starts or ends with a marker gets
                    // an explicit empty line added at that end.
                    lines.AddRange(part.Split(new []{MemoryDesigner.PublishResource(1551),MemoryDesigner.PublishResource(17203)},StringSplitOptions.RemoveEmptyEntries));
                    if(part.EndsWith(MemoryDesigner.PublishResource(17203)) || part.EndsWith(MemoryDesigner.PublishResource(28082))) 
                        lines.Add("");

                    foreach(var line in lines) 
                    {
                        // The first line adds to the width carried over from earlier runs; width
                        // is then reset after every line, so each recorded value is one line's
                        // width.
                        width+=PdfTextEngine.MeasureString(line,font).Width;
                        widths.Add(width);
                        width=0;
                    }
                }
                else
                width+=PdfTextEngine.MeasureString(part,font).Width;
            }
            // The width still open is recorded as a line, so widths is never empty and Max cannot
            // throw; with no runs the result is 0.
            widths.Add(width);

            return widths.Max();
        }

        internal static int DeleteBitmap(string text, int start, char[] separators)
        {
            // Returns the index of the last separator in the first group of adjacent separators at
            // or after start, or the last index of text if there is none; for "ab  cd" with a
            // space separator and start 0 it returns 3.
            int last=text.IndexOfAny(separators,start);

            if(last==-1) return text.Length-1;

            int next=last;
            while(true)
            {
                last=next;
                next=text.IndexOfAny(separators,next+1);
                // The loop stops when the next separator is absent or not directly after the
                // previous one.
                if(next==-1||next!=last+1)return last;
            }
        }

        internal static IEnumerable<string> QuoteBookmark(string text, params char[] separators)
        {
            var start=0;
            while (true)
            {
                var end=DeleteBitmap(text,start,separators);
                // Each chunk keeps its trailing separators, so "ab  cd" yields "ab  " and then
                // "cd"; empty text yields one empty string, because DeleteBitmap returns -1.
                yield return text.Substring(start,end -start+1);
                start=end+1;
                if(end==text.Length-1)yield break;
            }
        }

        internal static PdfFormattedContent AddDomain(PdfFormattedContent content, double maxHeight, double width)
        {
            int index = 0;
            double height = 0.0;

           
            // Counts the paragraphs whose running height stays strictly below maxHeight.
            while(index <content.Paragraphs.Count && height+content.ParagraphHeights[index] < maxHeight)
            {
                height+=content.ParagraphHeights[index];
                index++;
            }

            // Null means everything fits and content is unchanged.
            if(index>=content.Paragraphs.Count) return null;

            var movedBlocks = new List<PdfFormattedBlock>();

            var paragraph = content.Paragraphs[index];
            var blocks =paragraph.Blocks;

            // Blocks are taken off the end of the overflowing paragraph one at a time; the
            // paragraph is detached and content is wrapped again each time, so ParagraphHeights
            // shows the shorter paragraph.
            while(blocks.Count>0 && height+content.ParagraphHeights[index] > maxHeight)
            {
                var lastIndex = blocks.Count - 1;
                var block = blocks[lastIndex];
                blocks.RemoveAt(lastIndex);
                movedBlocks.Add(block);

                content.Paragraphs.RemoveAt(index);
                content.Wrap(1.0);
                content.Paragraphs.Add(paragraph);
                content.Wrap(width);
            }
            // Blocks were collected last-first, so reversing restores their order.
            movedBlocks.Reverse();
 
            // If the first paragraph cannot keep even one block, its blocks are put back, content
            // is wrapped to width again, and null is returned.
            if(index==0)
            {
                if(blocks.Count==0)
                {
                    content.Paragraphs.RemoveAt(index);
                    content.Wrap(1.0);
                    foreach(var block in movedBlocks)
                        blocks.Add(block);
                    content.Paragraphs.Add(paragraph);
                    content.Wrap(width);
                    return null;
                }
            }

            var rest = new PdfFormattedContent();
            // The paragraphs after the split point move to the returned content.
            foreach(var following in content.Paragraphs.Skip(index+1).ToArray())
            {
                var removed = content.Paragraphs.Remove(following);
                rest.Paragraphs.Add(following);
            }

            
            content.Paragraphs.RemoveAt(index);

            if(blocks.Count>0)
            {
                content.Paragraphs.Add(paragraph);
            }

            if(movedBlocks.Count>0) 
            {
                // The blocks cut off become the first paragraph of the returned content, which is
                // wrapped to width before it is returned.
                rest.Paragraphs.Insert(0,new PdfFormattedParagraph(movedBlocks.ToArray()));
            }
              
            rest.Wrap(width);

            return rest;
        }

        /// <summary>
        /// One segment from UncheckEditor: its start, an end value, and its text.
        /// </summary>
        internal sealed class FileLayout
        {
            public int urlInitialized;
            public int userDataHandle;
            public string childOutput;
        }

        internal static IEnumerable<FileLayout> UncheckEditor(string text)
        {
            int start=0;           
     
            int index = 0;
            while(index<text.Length)
            {
                // Separators at start are skipped, so empty segments are never yielded; with s as
                // the separator, "ab"+s+s+"cd" yields {0,1,"ab"} and then {4,6,"cd"}.
                if(text[start].ToString()==MemoryDesigner.PublishResource(2564)) {start=start+1;}
                else if(index==text.Length-1 && start!=index)
                {
                    // Here userDataHandle is index+1, which equals text.Length, while the branch
                    // below stores the index just before the separator.
                    yield return new FileLayout{urlInitialized=start,userDataHandle=index+1,childOutput=text.Substring(start)};
                }
                else if(text[index].ToString()==MemoryDesigner.PublishResource(2564))
                {
                    yield return new FileLayout{urlInitialized=start,userDataHandle=index-1,childOutput=text.Substring(start,index-start)};
                    start=index+1;
                }

                index++;
            }           
        }

        private static bool UncheckQueue(string text)
        {
            // The text needs more dots than the threshold, which is 1 when it starts with resource
            // 71288 and 0 otherwise; then the part after the last dot must be longer than one
            // character, so "a.txt" passes while "a.b" and "a." fail.
            if(text.Count(character=>character=='.')>(text.StartsWith(MemoryDesigner.PublishResource(71288),StringComparison.Ordinal)?1 : 0))
            {
                var extension=text.Split('.').Last();
                return (extension==null? false : extension.Length>1);
            }
            return false;
        }
        
        
        /// <summary>
        /// Lazily yields only the UncheckEditor segments that pass UncheckQueue.
        /// </summary>
        internal static IEnumerable<FileLayout> UpdateMethod(string text)
        {
            foreach(var item in UncheckEditor(text))
            {
                var segment=item;
                if (!UncheckQueue(segment.childOutput)) continue;
                yield return segment;
            }
        }
    }
}
