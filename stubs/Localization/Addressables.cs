// Stand-in for Unity's Addressables (UnityEngine.AddressableAssets): only InitializeAsync, which the game waits on.
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private sealed class Catalog : IResourceLocator
        {
        }

        private static readonly IResourceLocator catalog = new Catalog();

        /// <summary>There is no content catalog to load here, so the handle is done at once and succeeds.</summary>
        public static AsyncOperationHandle<IResourceLocator> InitializeAsync()
        {
            return new AsyncOperationHandle<IResourceLocator>(catalog, AsyncOperationStatus.Succeeded);
        }
    }
}

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    /// <summary>The result type of Addressables.InitializeAsync; nothing is read from it.</summary>
    public interface IResourceLocator
    {
    }
}

namespace UnityEngine.AddressableAssets.Initialization
{
    /// <summary>Empty: it only gives the namespace the game names in a using a type.</summary>
    public sealed class ResourceManagerRuntimeData
    {
    }
}
