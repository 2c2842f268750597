/*
 * A NodeLayout tagged PartitionStack.lineLength, which TemplateTree.DeleteQueue creates for that
 * tag and fills through DeleteSolution.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class PathLayout : NodeLayout
    {
        internal PathLayout()
        {
            nextLine = PartitionStack.lineLength;
        }

        internal override void ExtractDomain(System.IO.Stream stream)
        {
            base.ExtractDomain(stream);
        }
    }
}
