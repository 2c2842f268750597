namespace merged {
    /// <summary>
    /// Immutable pair compared by value. Equality and hashing use both fields through their types'
    /// default comparers, so instances can act as dictionary keys.
    /// </summary>
    internal sealed class FormContext<A, T1> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly A urlInitialized;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly T1 userDataHandle;
        [System.Diagnostics.DebuggerHidden]
        public FormContext(A i, T1 value) {
            this.urlInitialized = i;
            this.userDataHandle = value;
        }
        public A i { [System.Diagnostics.DebuggerHidden] get { return this.urlInitialized; } }
        public T1 value { [System.Diagnostics.DebuggerHidden] get { return this.userDataHandle; } }
        /// <summary>
        /// Only another instance of this exact closed type can be equal. Null, another type or
        /// another generic instantiation returns false even when the field values match.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value) {
            FormContext<A, T1> other = value as FormContext<A, T1>;
            return other != null && System.Collections.Generic.EqualityComparer<A>.Default.Equals(this.urlInitialized, other.urlInitialized) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.userDataHandle, other.userDataHandle);
        }
        /// <summary>
        /// The hash starts from a per-type seed and folds in each field hash with the multiplier
        /// -1521134295. The unchecked is needed because the constant product overflows int and
        /// would not compile otherwise. Null fields hash as 0.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public override int GetHashCode() {
            return (((unchecked(-2123457388 * -1521134295) + System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode(this.urlInitialized))) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.userDataHandle));
        }
        /// <summary>
        /// Null fields are passed as null, which string.Format prints as empty text. A null
        /// provider means the current culture is used.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public override string ToString() {
            string format = MemoryDesigner.PublishResource(1);
            return string.Format((System.IFormatProvider)null, format, this.urlInitialized?.ToString(), userDataHandle?.ToString());
        }
    }
    /// <summary>
    /// Same value-compared pair over FullPath and File. Its own seed means the same field values
    /// hash differently than in FormContext.
    /// </summary>
    internal sealed class ToolbarQueue<A, T1> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly A urlInitialized;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly T1 userDataHandle;
        [System.Diagnostics.DebuggerHidden]
        public ToolbarQueue(A fullPath, T1 file) {
            this.urlInitialized = fullPath;
            this.userDataHandle = file;
        }
        public A FullPath { [System.Diagnostics.DebuggerHidden] get { return this.urlInitialized; } }
        public T1 File { [System.Diagnostics.DebuggerHidden] get { return this.userDataHandle; } }
        [System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value) {
            ToolbarQueue<A, T1> other = value as ToolbarQueue<A, T1>;
            return other != null && System.Collections.Generic.EqualityComparer<A>.Default.Equals(this.urlInitialized, other.urlInitialized) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.userDataHandle, other.userDataHandle);
        }
        [System.Diagnostics.DebuggerHidden]
        public override int GetHashCode() {
            return (((unchecked(-2027223252 * -1521134295) + System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode(this.urlInitialized))) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.userDataHandle));
        }
        [System.Diagnostics.DebuggerHidden]
        public override string ToString() {
            string format = MemoryDesigner.PublishResource(54);
            return string.Format((System.IFormatProvider)null, format, this.urlInitialized?.ToString(), userDataHandle?.ToString());
        }
    }
    /// <summary>
    /// Single-value wrapper. It is equal when the file_id values are equal, and its hash is the
    /// seed product plus the value's hash.
    /// </summary>
    internal sealed class ConnectionProvider<A> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly A urlInitialized;
        [System.Diagnostics.DebuggerHidden]
        public ConnectionProvider(A fileId) {
            this.urlInitialized = fileId;
        }
        public A file_id { [System.Diagnostics.DebuggerHidden] get { return this.urlInitialized; } }
        [System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value) {
            ConnectionProvider<A> other = value as ConnectionProvider<A>;
            return other != null && System.Collections.Generic.EqualityComparer<A>.Default.Equals(this.urlInitialized, other.urlInitialized);
        }
        [System.Diagnostics.DebuggerHidden]
        public override int GetHashCode() {
            return unchecked(128878812 * -1521134295) + System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode(this.urlInitialized);
        }
        [System.Diagnostics.DebuggerHidden]
        public override string ToString() {
            string format = MemoryDesigner.PublishResource(119);
            return string.Format((System.IFormatProvider)null, format, this.urlInitialized?.ToString());
        }
    }
    /// <summary>
    /// Same single-value pattern over folder_id, with its own seed.
    /// </summary>
    internal sealed class VectorOptions<A> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly A urlInitialized;
        [System.Diagnostics.DebuggerHidden]
        public VectorOptions(A folderId) {
            this.urlInitialized = folderId;
        }
        public A folder_id { [System.Diagnostics.DebuggerHidden] get { return this.urlInitialized; } }
        [System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value) {
            VectorOptions<A> other = value as VectorOptions<A>;
            return other != null && System.Collections.Generic.EqualityComparer<A>.Default.Equals(this.urlInitialized, other.urlInitialized);
        }
        [System.Diagnostics.DebuggerHidden]
        public override int GetHashCode() {
            return unchecked(-1190304542 * -1521134295) + System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode(this.urlInitialized);
        }
        [System.Diagnostics.DebuggerHidden]
        public override string ToString() {
            string format = MemoryDesigner.PublishResource(158);
            return string.Format((System.IFormatProvider)null, format, this.urlInitialized?.ToString());
        }
    }
    /// <summary>
    /// Pair of value and index that follows the same equality, hash and formatting rules as
    /// FormContext.
    /// </summary>
    internal sealed class ResourceConverter<A, T1> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly A urlInitialized;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly T1 userDataHandle;
        [System.Diagnostics.DebuggerHidden]
        public ResourceConverter(A value, T1 index) {
            this.urlInitialized = value;
            this.userDataHandle = index;
        }
        public A value { [System.Diagnostics.DebuggerHidden] get { return this.urlInitialized; } }
        public T1 index { [System.Diagnostics.DebuggerHidden] get { return this.userDataHandle; } }
        [System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value) {
            ResourceConverter<A, T1> other = value as ResourceConverter<A, T1>;
            return other != null && System.Collections.Generic.EqualityComparer<A>.Default.Equals(this.urlInitialized, other.urlInitialized) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.userDataHandle, other.userDataHandle);
        }
        [System.Diagnostics.DebuggerHidden]
        public override int GetHashCode() {
            return (((unchecked(352133983 * -1521134295) + System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode(this.urlInitialized))) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.userDataHandle));
        }
        [System.Diagnostics.DebuggerHidden]
        public override string ToString() {
            string format = MemoryDesigner.PublishResource(201);
            return string.Format((System.IFormatProvider)null, format, this.urlInitialized?.ToString(), userDataHandle?.ToString());
        }
    }
}
