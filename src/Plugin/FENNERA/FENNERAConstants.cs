namespace FENNERA
{
    // The names of the Java methods of the maker's Android SDK that FENNERAAgent.call invokes.
    public static class FENNERAJavaMethod
    {
        /// <summary>
        /// Each constant's value equals its name, so renaming a Java method on the SDK side means
        /// changing the string here too.
        /// </summary>
        public const string SDK_SetDebugEnable = "SDK_SetDebugEnable";
        public const string SDK_InitSDK = "SDK_InitSDK";
        public const string IAP_SetIAP_PublicKey = "IAP_SetIAP_PublicKey";
        public const string IAP_AddIapItems = "IAP_AddIapItems";
        public const string IAP_IapBuy = "IAP_IapBuy";
    }

    // The billing settings handed to that SDK: the store's public key and the game's products,
    // comma-separated, by kind (the ids the shop, offers and golden pig buy).
    public static class FENNERAConfig
    {
        public const string IAP_PublicKey = "IAP_PublicKey";
        /// <summary>
        /// Ids are split on commas, so no id may contain one; each id has to match a product set up
        /// in the store.
        /// </summary>
        public const string IAP_SKU_consumes = "com.candy.bomb.crush.free.coins320,com.candy.bomb.crush.free.beginnerspack,com.candy.bomb.crush.free.sweetpack,com.candy.bomb.crush.free.giantpack,com.candy.bomb.crush.free.package4,com.candy.bomb.crush.free.package5,com.candy.bomb.crush.free.package6,com.candy.bomb.crush.free.goldenpiggy";
        public const string IAP_SKU_noconsumes = "";
        /// <summary>
        /// The week499 id is the one SpecialOfferManager buys, so it has to stay in this list.
        /// </summary>
        public const string IAP_SKU_subscribes = "com.candy.bomb.crush.free.vip.week,com.candy.bomb.crush.free.vip.week499";
    }
}
