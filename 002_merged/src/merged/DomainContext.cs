/*
 * Supplies a fixed, ordered list of fifty-one TextFileStream entries to the XmlFileStream base
 * type through the overridden CopyAddin method. Each entry pairs a string fetched from
 * SelectionScope.CopyAddin by a numeric key with one of three BuilderToken values and a flag. The
 * class holds no state of its own, and the constructor only runs the base constructor, so the list
 * is its whole behaviour. StoreDesigner follows the same pattern with a different list.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace merged
{
    /// <summary>
    /// Sealed, so no subclass can replace the entry list below; any change to the set of entries
    /// has to be made in CopyAddin itself.
    /// </summary>
    public sealed class DomainContext : XmlFileStream
    {
        /// <summary>
        /// Takes no arguments and adds no setup, so an instance is ready as soon as the base
        /// XmlFileStream constructor returns.
        /// </summary>
        public DomainContext()
            : base()
        {
        }


        /// <summary>
        /// Builds and returns a new list on every call, so a caller that adds, removes or reorders
        /// entries changes only its own copy, and later calls still see all fifty-one. The trailing
        /// numbers on each line are list positions counted from zero. They stay correct only while
        /// entries keep their order, because inserting one in the middle shifts every position
        /// after it.
        /// </summary>
        public override List<TextFileStream> CopyAddin()
        {
            // Every entry resolves its first argument through SelectionScope.CopyAddin at the
            // moment the list is built. The keys mostly rise with position, from 47063 at entry 0
            // to 48515 at entry 50, while entries 3, 13, 17 and 18 use lower keys (20577, 28637,
            // 36214, 30997). Only entry 27 uses BuilderToken.lockList, and the rest use
            // activeQuery or lineAvailable. The last argument is false at entries 3, 6, 10, 17,
            // 26, 27, 28, 44, 45, 46 and 47 and true everywhere else. Entry 0 is identical to
            // StoreDesigner's entry 0.
            return new List<TextFileStream>()
            {
                new TextFileStream(merged.SelectionScope.CopyAddin(47063), merged.BuilderToken.activeQuery, true),//0
                new TextFileStream(merged.SelectionScope.CopyAddin(47089), merged.BuilderToken.lineAvailable, true),//1
                new TextFileStream(merged.SelectionScope.CopyAddin(47113), merged.BuilderToken.activeQuery, true),//2
                new TextFileStream(merged.SelectionScope.CopyAddin(20577), merged.BuilderToken.lineAvailable, false),//3
                new TextFileStream(merged.SelectionScope.CopyAddin(47173), merged.BuilderToken.activeQuery, true),//4
                new TextFileStream(merged.SelectionScope.CopyAddin(47203), merged.BuilderToken.lineAvailable, true),//5
                new TextFileStream(merged.SelectionScope.CopyAddin(47220), merged.BuilderToken.activeQuery, false),//6
                new TextFileStream(merged.SelectionScope.CopyAddin(47250), merged.BuilderToken.activeQuery, true),//7
                new TextFileStream(merged.SelectionScope.CopyAddin(47265), merged.BuilderToken.activeQuery, true),//8
                new TextFileStream(merged.SelectionScope.CopyAddin(47288), merged.BuilderToken.activeQuery, true),//9
                new TextFileStream(merged.SelectionScope.CopyAddin(47313), merged.BuilderToken.activeQuery, false),//10
                new TextFileStream(merged.SelectionScope.CopyAddin(47332), merged.BuilderToken.activeQuery, true),//11
                new TextFileStream(merged.SelectionScope.CopyAddin(47357), merged.BuilderToken.activeQuery, true),//12
                new TextFileStream(merged.SelectionScope.CopyAddin(28637), merged.BuilderToken.activeQuery, true),//13
                new TextFileStream(merged.SelectionScope.CopyAddin(47390), merged.BuilderToken.activeQuery, true),//14
                new TextFileStream(merged.SelectionScope.CopyAddin(47425), merged.BuilderToken.activeQuery, true),//15
                new TextFileStream(merged.SelectionScope.CopyAddin(47450), merged.BuilderToken.activeQuery, true),//16
                new TextFileStream(merged.SelectionScope.CopyAddin(36214), merged.BuilderToken.lineAvailable, false),//17
                new TextFileStream(merged.SelectionScope.CopyAddin(30997), merged.BuilderToken.activeQuery, true),//18
                new TextFileStream(merged.SelectionScope.CopyAddin(47477), merged.BuilderToken.activeQuery, true),//19
                new TextFileStream(merged.SelectionScope.CopyAddin(47502), merged.BuilderToken.activeQuery, true),//20
                new TextFileStream(merged.SelectionScope.CopyAddin(47525), merged.BuilderToken.activeQuery, true),//21
                new TextFileStream(merged.SelectionScope.CopyAddin(47564), merged.BuilderToken.activeQuery, true),//22
                new TextFileStream(merged.SelectionScope.CopyAddin(47613), merged.BuilderToken.lineAvailable, true),//23
                new TextFileStream(merged.SelectionScope.CopyAddin(47636), merged.BuilderToken.lineAvailable, true),//24
                new TextFileStream(merged.SelectionScope.CopyAddin(47669), merged.BuilderToken.lineAvailable, true),//25
                new TextFileStream(merged.SelectionScope.CopyAddin(47704), merged.BuilderToken.lineAvailable, false),//26
                new TextFileStream(merged.SelectionScope.CopyAddin(47745), merged.BuilderToken.lockList, false),//27
                new TextFileStream(merged.SelectionScope.CopyAddin(47779), merged.BuilderToken.lineAvailable, false),//28
                new TextFileStream(merged.SelectionScope.CopyAddin(47869), merged.BuilderToken.activeQuery, true),//29
                new TextFileStream(merged.SelectionScope.CopyAddin(47882), merged.BuilderToken.activeQuery, true),//30
                new TextFileStream(merged.SelectionScope.CopyAddin(47913), merged.BuilderToken.activeQuery, true),//31
                new TextFileStream(merged.SelectionScope.CopyAddin(47940), merged.BuilderToken.lineAvailable, true),//32
                new TextFileStream(merged.SelectionScope.CopyAddin(47949), merged.BuilderToken.activeQuery, true),//33
                new TextFileStream(merged.SelectionScope.CopyAddin(47972), merged.BuilderToken.activeQuery, true),//34
                new TextFileStream(merged.SelectionScope.CopyAddin(47989), merged.BuilderToken.activeQuery, true),//35
                new TextFileStream(merged.SelectionScope.CopyAddin(48006), merged.BuilderToken.lineAvailable, true),//36
                new TextFileStream(merged.SelectionScope.CopyAddin(48019), merged.BuilderToken.activeQuery, true),//37
                new TextFileStream(merged.SelectionScope.CopyAddin(48042), merged.BuilderToken.activeQuery, true),//38
                new TextFileStream(merged.SelectionScope.CopyAddin(48073), merged.BuilderToken.activeQuery, true),//39
                new TextFileStream(merged.SelectionScope.CopyAddin(48100), merged.BuilderToken.lineAvailable, true),//40
                new TextFileStream(merged.SelectionScope.CopyAddin(48138), merged.BuilderToken.activeQuery, true),//41
                new TextFileStream(merged.SelectionScope.CopyAddin(48165), merged.BuilderToken.activeQuery, true),//42
                new TextFileStream(merged.SelectionScope.CopyAddin(48192), merged.BuilderToken.activeQuery, true),//43
                new TextFileStream(merged.SelectionScope.CopyAddin(48221), merged.BuilderToken.activeQuery, false),//44
                new TextFileStream(merged.SelectionScope.CopyAddin(48270), merged.BuilderToken.lineAvailable, false),//45
                new TextFileStream(merged.SelectionScope.CopyAddin(48315), merged.BuilderToken.activeQuery, false),//46
                new TextFileStream(merged.SelectionScope.CopyAddin(48366), merged.BuilderToken.lineAvailable, false),//47
                new TextFileStream(merged.SelectionScope.CopyAddin(48413), merged.BuilderToken.activeQuery, true),//48
                new TextFileStream(merged.SelectionScope.CopyAddin(48472), merged.BuilderToken.activeQuery, true),//49
                new TextFileStream(merged.SelectionScope.CopyAddin(48515), merged.BuilderToken.activeQuery, true)//50
            };
        }
    }
}
