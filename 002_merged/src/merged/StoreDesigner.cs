/*
 * Supplies a fixed, ordered list of thirty-eight TextFileStream entries to the XmlFileStream base
 * type through an override of CopyAddin. It has the same shape as DomainContext but its own keys
 * and settings. Each entry pairs a string looked up by number in SelectionScope.CopyAddin with a
 * BuilderToken value and a flag. The class keeps no state, so the returned list is everything it
 * contributes.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace merged
{
    /// <summary>
    /// Sealed like DomainContext, so its entry list can only change by editing CopyAddin.
    /// </summary>
    public sealed class StoreDesigner : XmlFileStream
    {
        /// <summary>
        /// Adds nothing beyond running the base XmlFileStream constructor with no arguments.
        /// </summary>
        public StoreDesigner()
            : base()
        {
        }


        /// <summary>
        /// Creates a fresh list each time it is called, so callers may change what they get back
        /// without affecting one another. The //0 to //37 markers are positions counted from zero
        /// and must be renumbered if entries are inserted or moved.
        /// </summary>
        public override List<TextFileStream> CopyAddin()
        {
            // Entry 0 repeats DomainContext's entry 0 exactly and has the only key below 72559.
            // Here lineAvailable is the most common token and most entries pass false, the
            // opposite balance to DomainContext, and entry 26 is the only lockList entry. Keys
            // rise from 72559 to 73373 through entry 35, then jump to 81760 and 81795 for the last
            // two entries. Entry 34 uses key 73364, the same key PackageScope.CopyAddin(string)
            // uses for the last name in its names list.
            return new List<TextFileStream>()
            {
                new TextFileStream(merged.SelectionScope.CopyAddin(47063), merged.BuilderToken.activeQuery, true),//0
                new TextFileStream(merged.SelectionScope.CopyAddin(72559), merged.BuilderToken.lineAvailable, true),//1
                new TextFileStream(merged.SelectionScope.CopyAddin(72570), merged.BuilderToken.lineAvailable, false),//2
                new TextFileStream(merged.SelectionScope.CopyAddin(72579), merged.BuilderToken.lineAvailable, false),//3
                new TextFileStream(merged.SelectionScope.CopyAddin(72592), merged.BuilderToken.lineAvailable, false),//4
                new TextFileStream(merged.SelectionScope.CopyAddin(72619), merged.BuilderToken.lineAvailable, false),//5
                new TextFileStream(merged.SelectionScope.CopyAddin(72648), merged.BuilderToken.lineAvailable, false),//6
                new TextFileStream(merged.SelectionScope.CopyAddin(72673), merged.BuilderToken.lineAvailable, false),//7
                new TextFileStream(merged.SelectionScope.CopyAddin(72698), merged.BuilderToken.lineAvailable, false),//8
                new TextFileStream(merged.SelectionScope.CopyAddin(72719), merged.BuilderToken.lineAvailable, false),//9
                new TextFileStream(merged.SelectionScope.CopyAddin(72728), merged.BuilderToken.activeQuery, true),//10
                new TextFileStream(merged.SelectionScope.CopyAddin(72737), merged.BuilderToken.lineAvailable, false),//11
                new TextFileStream(merged.SelectionScope.CopyAddin(72754), merged.BuilderToken.lineAvailable, false),//12
                new TextFileStream(merged.SelectionScope.CopyAddin(72771), merged.BuilderToken.lineAvailable, false),//13
                new TextFileStream(merged.SelectionScope.CopyAddin(72788), merged.BuilderToken.lineAvailable, false),//14
                new TextFileStream(merged.SelectionScope.CopyAddin(72801), merged.BuilderToken.lineAvailable, false),//15
                new TextFileStream(merged.SelectionScope.CopyAddin(72814), merged.BuilderToken.lineAvailable, true),//16
                new TextFileStream(merged.SelectionScope.CopyAddin(72833), merged.BuilderToken.lineAvailable, true),//17
                new TextFileStream(merged.SelectionScope.CopyAddin(72850), merged.BuilderToken.activeQuery, true),//18
                new TextFileStream(merged.SelectionScope.CopyAddin(72875), merged.BuilderToken.activeQuery, true),//19
                new TextFileStream(merged.SelectionScope.CopyAddin(72908), merged.BuilderToken.lineAvailable, false),//20
                new TextFileStream(merged.SelectionScope.CopyAddin(72951), merged.BuilderToken.lineAvailable, false),//21
                new TextFileStream(merged.SelectionScope.CopyAddin(72988), merged.BuilderToken.lineAvailable, false),//22
                new TextFileStream(merged.SelectionScope.CopyAddin(73035), merged.BuilderToken.lineAvailable, true),//23
                new TextFileStream(merged.SelectionScope.CopyAddin(73060), merged.BuilderToken.activeQuery, true),//24
                new TextFileStream(merged.SelectionScope.CopyAddin(73075), merged.BuilderToken.lineAvailable, false),//25
                new TextFileStream(merged.SelectionScope.CopyAddin(73098), merged.BuilderToken.lockList, false),//26
                new TextFileStream(merged.SelectionScope.CopyAddin(73143), merged.BuilderToken.lineAvailable, true),//27
                new TextFileStream(merged.SelectionScope.CopyAddin(73176), merged.BuilderToken.lineAvailable, true),//28
                new TextFileStream(merged.SelectionScope.CopyAddin(73207), merged.BuilderToken.activeQuery, true),//29
                new TextFileStream(merged.SelectionScope.CopyAddin(73252), merged.BuilderToken.activeQuery, true),//30
                new TextFileStream(merged.SelectionScope.CopyAddin(73295), merged.BuilderToken.activeQuery, true),//31
                new TextFileStream(merged.SelectionScope.CopyAddin(73316), merged.BuilderToken.lineAvailable, false),//32
                new TextFileStream(merged.SelectionScope.CopyAddin(73333), merged.BuilderToken.activeQuery, true),//33
                new TextFileStream(merged.SelectionScope.CopyAddin(73364), merged.BuilderToken.lineAvailable, true),//34
                new TextFileStream(merged.SelectionScope.CopyAddin(73373), merged.BuilderToken.lineAvailable, false),//35
                new TextFileStream(merged.SelectionScope.CopyAddin(81760), merged.BuilderToken.lineAvailable, false),//36
                new TextFileStream(merged.SelectionScope.CopyAddin(81795), merged.BuilderToken.lineAvailable, false)//37
            };
        }
    }
}
