/*
 * Flag tests for any enum type that walk each declared member of the value's type instead of
 * masking bits directly. Members whose integer value is zero are skipped, because HasFlag with a
 * zero flag is always true and would distort both answers. The unboxing cast to int requires the
 * enum's underlying type to be int, and other underlying types throw InvalidCastException.
 */
using System;

namespace merged
{
    public static class DockingPaneEditor
    {
        /// <summary>
        /// Returns false at the first member that is set in flags but missing from value. For
        /// example, flags A|B checked against value A fails on B.
        /// </summary>
        public static bool IncreaseFile(this Enum value, Enum flags)
        {
            foreach (object obj in Enum.GetValues(value.GetType()))
            {
                Enum flag = (Enum)obj;
                switch ((int)obj)
                {
                    case 0:
                        continue;
                    default:
                        if (flags.HasFlag(flag) && !value.HasFlag(flag))
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true at the first member set in both flags and value, so it tests for any
        /// overlap.
        /// </summary>
        public static bool PublishResource(this Enum value, Enum flags)
        {
            foreach (object obj in Enum.GetValues(value.GetType()))
            {
                Enum flag = (Enum)obj;
                switch ((int)obj)
                {
                    case 0:
                        continue;
                    default:
                        if (flags.HasFlag(flag) && value.HasFlag(flag))
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }
    }
}
