using HappyFridayClient;
namespace norbera.services {
	public interface StoreStack {
        string AddDomain(string p0, bool p1 = false, string p2 = null);
        bool UncheckEditor(string p0, string p1, bool p2 = false, string p3 = null);
        bool LoadActivity(string p0, string p1 = null);
        byte[] CloneToolbox(string p0, bool p1 = false, string p2 = null);
        bool UpdateFunction(string p0, byte[] p1, bool p2 = false, string p3 = null);
        bool UncheckQueue(string p0, float p1, bool p2 = false, string p3 = null);
        /// <summary>
        /// Nullable returns here and in AttachClient let a caller tell a missing value apart from a
        /// stored zero or false.
        /// </summary>
        System.Nullable<float> UpdateMethod(string p0, bool p1 = false, string p2 = null);
        System.Collections.Generic.List<string> NavigateDisk(string p0, bool p1 = false, string p2 = null);
        bool FreeDevice(string p0, System.Collections.Generic.List<string> p1, bool p2 = false, string p3 = null);
        System.Nullable<bool> AttachClient(string p0, bool p1 = false, string p2 = null);
        bool FreeBitmap(string p0, bool p1, bool p2 = false, string p3 = null);
        bool TestBuilder(string p0, ActivitySettings p1, bool p2 = false, string p3 = null);
        ActivitySettings DisposePackage(string p0, bool p1 = false, string p2 = null);
        /// <summary>
        /// The SecureString overload carries a value beside the string, and DisposeOutline hands a
        /// SecureString back.
        /// </summary>
        merged.MenuItemHelper PublishResource(string p0, System.Security.SecureString p1);
        merged.MenuItemHelper QuoteBookmark(string p0);
        merged.MenuItemHelper JoinCommand(string p0);
        System.Security.SecureString DisposeOutline(string p0);
        string[] DeleteBitmap();
    }
}
