using System;
using UtilFs.Collections;

namespace Da
{
    public static partial class Helpers
    {
        /// <summary>
        /// The run of an activity's predecessor relationships: from the offset packed in
        /// predsOffset_activityType (offset &lt;&lt; 3, negative = none) up to the one flagged final.
        /// </summary>
        public static Span<Types.RelationshipParameters> getActivityPredecessorRelationships_aux(TypedIndexArray<Types.RelationshipParameters> relationships, int predsOffset_activityType)
        {
            var rels = relationships.rawArrayUnsafe;
            var index = predsOffset_activityType >> 3;
            if (index < 0)
            {
                return Span<Types.RelationshipParameters>.Empty;
            }

            var start = index;
            while ((rels[index].exists_ignored_hasLag_unused_isFinal_relType_id & 0x08000000) == 0)
            {
                index = index + 1;
            }

            return new Span<Types.RelationshipParameters>(rels, start, index - start + 1);
        }
    }
}
