/*
 * Holds the display state of one line in a timeline node's detail list. This includes the
 * relationship type, the line kind, separate highlight flags for the relationship and the
 * activity, an optional id, the activity view and whether a callout is shown. Init overwrites all
 * seven fields together and raises no PropertyChanged event, so bound views are not notified by
 * it.
 */
using System;
using System.ComponentModel;
using Microsoft.FSharp.Core;
using Da.Shared;

namespace Da
{
    public static partial class Annotations
    {
        public static partial class TimelineNodeDetailsModule
        {
            [Serializable]
            public class ActivityOrRelationshipLineItem : INotifyPropertyChanged
            {
                /// <summary>
                /// Starts as an empty string rather than null, so an item read before Init has a
                /// usable relationship type.
                /// </summary>
                internal string relType = "";
                internal StructureChangesLineItemType lineType;
                internal bool isHighlightedRel;
                internal bool isHighlightedAct;
                internal FSharpValueOption<int> id;
                internal Types.GlobalActivityView activityView;
                internal bool isCalloutVisible;

                public event PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// Every field is replaced, so a reused item keeps nothing from its previous
                /// contents.
                /// </summary>
                public void Init(string newRelType, StructureChangesLineItemType newLineType, bool newIsHighlightedRel, bool newIsHighlightedAct, FSharpValueOption<int> newId, Types.GlobalActivityView newActivityView, bool newIsCalloutVisible)
                {
                    relType = newRelType;
                    lineType = newLineType;
                    isHighlightedRel = newIsHighlightedRel;
                    isHighlightedAct = newIsHighlightedAct;
                    id = newId;
                    activityView = newActivityView;
                    isCalloutVisible = newIsCalloutVisible;
                }
            }
        }
    }
}
