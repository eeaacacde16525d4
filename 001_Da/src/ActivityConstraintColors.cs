/*
 * Supplies the colours used for activity constraint kinds, each taken from a shared annotation
 * colour.
 */
using Da.Shared;

namespace Da
{
    public static partial class Annotations
    {
        public static partial class ActivityConstraintColors
        {
            public static Color asap => StartupCode.Annotations.gray;

            public static Color startOn => StartupCode.Annotations.green;

            public static Color finishOn => StartupCode.Annotations.lime;
        }
    }
}
