/*
 * Pairs a bool getter and a bool setter keyed by an A value under get_ and set_ names, with
 * DefaultMember naming Item for callers that look it up by reflection.
 */
using System.Reflection;

namespace merged
{
    [DefaultMemberAttribute("Item")]
    public interface DriveConverter<A>
    {
        [System.Runtime.CompilerServices.SpecialName]
        bool get_ToggleRegistry(A p0);
        [System.Runtime.CompilerServices.SpecialName]
        void set_ToggleRegistry(A p0, bool p1);
    }
}
