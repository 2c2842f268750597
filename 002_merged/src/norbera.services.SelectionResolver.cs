namespace norbera.services {
	public interface SelectionResolver {
        void SearchTextFile(merged.ContextList p0, string p1, string p2, string p3, string p4);
    }
}
