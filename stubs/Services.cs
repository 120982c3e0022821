// Stand-ins for the services that the game calls and that these machines lack: the ad network
// (UnityEngine.Advertisements), the app store (UnityEngine.Purchasing), the games sign-in and
// leaderboard service (UnityEngine.Social, GooglePlayGames), and the games-plugin types that
// src/GooglePlayGames and src/Com name without holding. The store never takes a payment.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// Always true here; Unity Ads answers true only once an ad has loaded.
        /// </summary>
        public static bool IsReady() => true;
        public static void Show() => Console.WriteLine("An ad was shown.");
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            /// <summary>
            /// Sign-in always succeeds here and calls back before returning; the real service can
            /// fail or answer later.
            /// </summary>
            public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        }

        static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        static LocalUser user = new LocalUser();

        public static ILocalUser localUser => user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bestScores[board] = Math.Max(score, bestScores.GetValueOrDefault(board));
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var board in bestScores) Console.WriteLine("Leaderboard " + board.Key + ": " + board.Value);
        }

        internal static void Reset()
        {
            bestScores.Clear();
            user = new LocalUser();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
        /// <summary>
        /// Activate does nothing here, whereas the Google Play Games plugin's Activate makes
        /// Social's calls go to that service, so Social keeps this file's own behaviour.
        /// </summary>
        public static void Activate() { }
        // The service's own board is shown by Social.ShowLeaderboardUI, which the game calls next.
        public void ShowLeaderboardUI(string leaderboardId) { }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() => this;
            public Builder RequireGooglePlus() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }

    public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }

    /// <summary>A product's ids in each store.</summary>
    public class IDs : Dictionary<string, string> { }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedTitle, localizedDescription = "", isoCurrencyCode = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => true;
        public string receipt { get; set; }
        public Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedTitle = definition.id };
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IExtensionProvider { }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public T Configure<T>() where T : class => this as T;
        public void SetPublicKey(string key) { }
        /// <summary>
        /// The store ids are dropped here and each product keeps only its id and type, whereas
        /// Unity IAP uses the per-store ids to find the product in each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    /// <summary>The store: it lists the products and declines every payment.</summary>
    public static class UnityPurchasing
    {
        sealed class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(string productId) =>
                listener.OnPurchaseFailed(products.all.First(p => p.definition.id == productId), PurchaseFailureReason.PaymentDeclined);
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener };
            store.products.all = builder.products.Select(d => new Product(d)).ToArray();
            // OnInitialized runs before Initialize returns and never fails here; Unity IAP
            // initialises asynchronously and may call OnInitializeFailed instead.
            listener.OnInitialized(store, store);
        }
    }
}
