/*
 * An event-style handler that receives the extractor object and FormFactory arguments.
 */
namespace merged
{
    public delegate void BookmarkInfo(object extractor, FormFactory args);
}
