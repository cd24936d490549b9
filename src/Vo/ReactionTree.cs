using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Utilities;
using RSG;
using UnityAsync;
using UnityEngine;

namespace Vo
{
    /// <summary>The queue of game reactions. They run one at a time, each waiting for its promise or task. A reaction
    /// added while another runs is that one's child: it runs after it, before the reactions queued after it.</summary>
    public class ReactionTree
    {
        public class Reaction
        {
            public string name;
            internal Func<Task> run;
            internal float delaySeconds;
            internal readonly List<Reaction> children = new List<Reaction>();
        }

        readonly List<Reaction> pending = new List<Reaction>();
        Reaction current;
        int childIndex;
        Promise resolved;

        public bool isResolving { get; private set; }

        /// <param name="parent">The reaction that this one is a child of; null for the one running now, if any.</param>
        public Reaction Add(Func<IPromise> reaction, string name, Reaction parent = null)
        {
            return Add(() => reaction().AsTask(), 0, name, parent);
        }

        public Reaction Add(Func<IPromise> reaction, float delaySeconds, string name)
        {
            return Add(() => reaction().AsTask(), delaySeconds, name, null);
        }

        public Reaction Add(Func<Task> reaction, string name)
        {
            return Add(reaction, 0, name, null);
        }

        Reaction Add(Func<Task> run, float delaySeconds, string name, Reaction parent)
        {
            var reaction = new Reaction { name = name, run = run, delaySeconds = delaySeconds };
            if (parent != null && parent != current)
                parent.children.Add(reaction);
            else if (current != null)
                pending.Insert(childIndex++, reaction);
            else
                pending.Add(reaction);
            return reaction;
        }

        /// <summary>Resolves the reactions until none is left; a rejected one goes to onException first.</summary>
        public IPromise ResolveAsPromise(Func<Exception, Task> onException)
        {
            if (!isResolving)
            {
                isResolving = true;
                resolved = new Promise();
                Resolve(onException);
            }
            return resolved;
        }

        async void Resolve(Func<Exception, Task> onException)
        {
            while (pending.Count > 0)
            {
                current = pending[0];
                pending.RemoveAt(0);
                childIndex = 0;
                foreach (Reaction child in current.children)
                    pending.Insert(childIndex++, child);
                try
                {
                    if (current.delaySeconds > 0)
                        await Await.Seconds(current.delaySeconds);
                    await current.run();
                }
                catch (Exception e)
                {
                    await onException(e);
                }
            }
            current = null;
            isResolving = false;
            resolved.Resolve();
        }

        public Task Clear()
        {
            pending.Clear();
            childIndex = 0;
            return Task.CompletedTask;
        }

        public Task HandleException(Exception exception)
        {
            Debug.LogError(exception);
            return Task.CompletedTask;
        }
    }
}
