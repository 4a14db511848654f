// Stand-in for the engine's Addressables (UnityEngine.AddressableAssets and
// UnityEngine.ResourceManagement.AsyncOperations): a key names a loaded asset.
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>Succeeds with the loaded asset of type T named by the key; fails when there is none.</summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : Object
        {
            T asset = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(a => Equals(a.name, key));
            return new AsyncOperationHandle<T>(asset, asset ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        Succeeded,
        Failed
    }

    public struct AsyncOperationHandle<T>
    {
        internal AsyncOperationHandle(T result, AsyncOperationStatus status)
        {
            Result = result;
            Status = status;
        }

        public bool IsDone => true;

        public AsyncOperationStatus Status { get; }

        public T Result { get; }
    }
}
