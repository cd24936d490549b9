using System;
using RSG;

namespace Vo
{
    public static class PromiseHelpers
    {
        /// <summary>Invokes the action if there is one: a resolved promise, or one rejected with what it threw.</summary>
        public static IPromise Invoke(Action action)
        {
            try
            {
                action?.Invoke();
                return Promise.Resolved();
            }
            catch (Exception e)
            {
                return Promise.Rejected(e);
            }
        }
    }
}
