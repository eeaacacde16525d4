using System.ComponentModel;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Types
    {
        public partial class GlobalActivityView
        {
            public GlobalActivityView(FSharpValueOption<int> id, string code, bool exists, string name, bool isMilestone, bool isCalloutActive, Da.Shared.Color color)
            {
                this.id = id;
                this.code = code;
                this.ev = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
                this.exists = exists;
                this.name = name;
                this.isMilestone = isMilestone;
                this.isCalloutActive = isCalloutActive;
                this.color = color;
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add => this.ev.Publish.AddHandler(value);
                remove => this.ev.Publish.RemoveHandler(value);
            }
        }
    }
}
