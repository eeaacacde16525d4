using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        // The members of the cancellation session types that Program/Bindings.Closures.cs declares by their fields
        // only; the bodies are Program/UpdateHelpers.cs's startSession/endSession/cancelSession, under the lock.
        public partial class CancellationSession
        {
            public CancellationSession(CancellationToken token, FSharpFunc<Unit, Unit> onDispose)
            {
                this.token = token;
                this.onDispose = onDispose;
            }

            public CancellationToken Token => token;

            public void Dispose()
            {
                onDispose.Invoke(null);
            }
        }

        public partial class CancellationSessionManager
        {
            public CancellationSessionManager()
            {
                sync = new object();
            }

            public CancellationSession StartSession()
            {
                lock (sync)
                {
                    return startSession(this, null);
                }
            }

            public void EndSession()
            {
                lock (sync)
                {
                    endSession(this, null);
                }
            }

            public void TryCancelCurrentSession()
            {
                lock (sync)
                {
                    cancelSession(this, null);
                }
            }
        }

        internal sealed partial class SessionDisposeClosure
        {
            [DebuggerNonUserCode]
            internal SessionDisposeClosure(CancellationSessionManager @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unitVar)
            {
                @this.EndSession();
                return null;
            }
        }
    }
}
