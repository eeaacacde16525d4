using Da.Shared;

namespace Da
{
    public static partial class Annotations
    {
        public static partial class ActivityConstraintColors
        {
            public static Color asap { get; }

            public static Color startOn { get; }

            public static Color finishOn { get; }
        }
    }
}
