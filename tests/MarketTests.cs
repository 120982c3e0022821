/*
 * Opens the market from the menu and checks the store flow: the products it lists, declined
 * purchases that add nothing, and a paid purchase handed straight to IAPManager.
 */
using UnityEngine.Purchasing;
using Xunit;
using static Play;

public class MarketTests
{
    [Fact]
    public void TheStoreListsTheProductsAndAnswersEveryBuyUnpaid()
    {
        Menu();
        Run("click Market\nwait 0.1");
        Assert.Contains("10000_gold_coins", Log.ToString());
        Assert.Contains("Free_Ads", Log.ToString());
        Run("click Buy500\nwait 0.1\nclick BuyFreeAds\nwait 0.1");
        Assert.Contains("Purchase failed: 500_gold_coins\nPaymentDeclined", Log.ToString());
        Assert.Contains("Purchase failed: Free_Ads", Log.ToString());
        Run("click Back\nwait 0.1");
        // Both buys were declined, so the coin count stays 0.
        Assert.Equal("0", Text("CoinsNumber"));
    }

    [Fact]
    public void APaidCoinPackAddsItsCoins()
    {
        Menu();
        Run("click Market\nwait 0.1");
        // The test acts as a store that has taken the payment.
        var paid = new PurchaseEventArgs(new Product(new ProductDefinition("2500_gold_coins", ProductType.Consumable)));
        Assert.Equal(PurchaseProcessingResult.Complete, Get<IAPManager>("IAPManager").ProcessPurchase(paid));
        Run("click Back\nwait 0.1");
        // The paid pack's 2500 coins show on the menu once back there.
        Assert.Equal("2500", Text("CoinsNumber"));
    }
}
