// Stand-in for Unity's Addressables (UnityEngine.AddressableAssets): the assets are those the host registered
// under an address and labels, as the build's catalog would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine.AddressableAssets
{
    public struct AsyncOperationHandle<T>
    {
        public AsyncOperationHandle(Task<T> task) { Task = task; }
        public Task<T> Task { get; }
    }

    public static class Addressables
    {
        static readonly Dictionary<string, (object asset, string[] labels)> catalog = new Dictionary<string, (object, string[])>();

        /// <summary>Host: the catalog holds <paramref name="asset"/> at that address, with those labels.</summary>
        public static void Register(string address, object asset, params string[] labels) => catalog[address] = (asset, labels);

        internal static object Find(string address) => catalog.TryGetValue(address, out var entry) ? entry.asset : null;

        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(object label, Action<T> callback)
        {
            List<T> assets = catalog.Values.Where(e => e.labels.Contains(label)).Select(e => e.asset).OfType<T>().ToList();
            assets.ForEach(a => callback?.Invoke(a));
            return new AsyncOperationHandle<IList<T>>(Task.FromResult<IList<T>>(assets));
        }
    }

    public class AssetReferenceGameObject
    {
        readonly string address;

        public AssetReferenceGameObject(string address) { this.address = address; }

        public bool RuntimeKeyIsValid() => Addressables.Find(address) is GameObject;

        public AsyncOperationHandle<GameObject> InstantiateAsync() =>
            new AsyncOperationHandle<GameObject>(Task.FromResult(Object.Instantiate((GameObject)Addressables.Find(address))));
    }
}
