namespace merged
{
    using System;

    using norbera.presenter;

    /// <summary>
    /// The image info.
    /// </summary>
    public static class ImageInfo
    {
        #region Public Methods

        /// <summary>
        /// Reads the segment value as the requested type, or stores and returns the default.
        /// </summary>
        /// <param name="segment">
        /// The segment.
        /// </param>
        /// <param name="production">
        /// The production.
        /// </param>
        /// <typeparam name="TDefaultValue">
        /// </typeparam>
        /// <returns>
        /// The <see cref="TDefaultValue"/>.
        /// </returns>
        public static TDefaultValue ToggleRegistry<TDefaultValue>(this ObservableDetailVM segment, TDefaultValue production)
        {
            try
            {
                // Any failed conversion, such as an incompatible type or format, falls through to
                // the default.
                return (TDefaultValue)Convert.ChangeType(segment.Value, typeof(TDefaultValue));
            }
            catch
            {
                // The default is written back, so later reads find a stored value. The assignment
                // yields the default itself, cast back to the requested type.
                return (TDefaultValue)(segment.Value = production);
            }
        }

        #endregion
    }
}
