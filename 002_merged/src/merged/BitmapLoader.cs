/*
 * Two-member enumeration, with tagset as 0 and parentDefinition as 1.
 */
namespace merged
{
	public enum BitmapLoader
	{
		tagset,
		parentDefinition
	}
}
