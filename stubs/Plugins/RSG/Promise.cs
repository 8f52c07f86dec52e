// Stands in for RSG C-Sharp-Promise: Promise<T>(resolver) settles once; Then and Catch run their handler when it settles.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise<PromisedT>
    {
        IPromise<PromisedT> Then(Action<PromisedT> onResolved);
        IPromise<PromisedT> Catch(Action<Exception> onRejected);
    }

    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        readonly List<Action> waiting = new List<Action>();
        bool settled;
        PromisedT result;
        Exception error;

        Promise() { }

        public Promise(Action<Action<PromisedT>, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception e) { Reject(e); }
        }

        void Resolve(PromisedT value) { Settle(value, null); }

        void Reject(Exception ex) { Settle(default(PromisedT), ex); }

        void Settle(PromisedT value, Exception ex)
        {
            // A second resolve or reject is ignored in this stub; RSG throws a
            // PromiseStateException when a settled promise is settled again.
            if (settled) return;
            settled = true;
            result = value;
            error = ex;
            foreach (Action a in waiting) a();
            waiting.Clear();
        }

        void OnSettled(Action a)
        {
            if (settled) a(); else waiting.Add(a);
        }

        public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
        {
            var next = new Promise<PromisedT>();
            OnSettled(() =>
            {
                if (error != null) { next.Reject(error); return; }
                try { onResolved(result); next.Resolve(result); }
                catch (Exception e) { next.Reject(e); }
            });
            return next;
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<PromisedT>();
            OnSettled(() =>
            {
                if (error == null) { next.Resolve(result); return; }
                try { onRejected(error); next.Resolve(default(PromisedT)); }
                catch (Exception e) { next.Reject(e); }
            });
            return next;
        }
    }
}
