/*
 * Runs the game's shop on top of the Market store. At startup it registers cars, weapons, in-app
 * products, currencies and per-car and per-weapon upgrades built from shared templates. It then
 * loads saved stock through the StorageSJSON component, grants starter items and starts OpenIAB.
 * Virtual purchases are built as TransactionVirtual objects and passed to Buy; in-app purchases go
 * through TransactionOpenIAB, and OnPurchaseSuccess grants cash packs and ad removal. The
 * currencies array is shared by position: index 0 receives cash, index 1 is what GiveBox adds to,
 * and index 2 counts GiftBox amounts taken. Most changes end in Save, which writes every product
 * and currency back to storage.
 */
using UnityEngine;
using System;
using Market;

[RequireComponent(typeof(StorageSJSON))]
public class ZombieStore : Store
{
    /// <summary>
    /// Cached by the instance property; Start separately sets the base class's Current, which
    /// GiveStarterProducts uses.
    /// </summary>
    private static ZombieStore g_instance;
    private StorageSJSON storage;
    [SerializeField]private CarProduct[] cars;
    [SerializeField]private WeaponProduct[] weapons;
    [SerializeField]private Upgrade[] genericCarUpgrades;
    [SerializeField]private Upgrade[] genericWeaponUpgrades;
    [SerializeField]private Product[] iapProducts;

    /// <summary>
    /// Built in Start with one Upgrade per car type and upgrade type pair, rows by ePlayerCarType
    /// and columns by eCarUpgradeType; Read and Save iterate it, so it must exist before either
    /// runs.
    /// </summary>
    private Upgrade[,] currentCarUpgrades;
    private Upgrade[,] currentWeaponUpgrades;
    [SerializeField]private Currency[] currencies;


    #region EVENTS //
    public event Action<Currency> OnCashChanged;
    #endregion
    #region PROPERTIES //
    public static ZombieStore instance {
        get { 
            if (g_instance == null)
                g_instance = FindObjectOfType<ZombieStore>();
            return g_instance;
        }
    }
    #endregion
    /// <summary>
    /// The order matters: products and currencies must be registered before Read restores their
    /// stock, starter items are checked only after loading so an owned one is not given again, and
    /// OpenIAB starts last.
    /// </summary>
    protected virtual void Start ()
    {
        base.Start ();
        ZombieStore.Current = this;

        foreach (CarProduct product in cars) {
            // Ids are the enum names, which is how BuyCar, BuyWeapon and GiveStarterProducts find
            // these entries through FindProduct.
            product.Id = product.Type.ToString();
            AddProduct(product);
        }
        foreach (WeaponProduct product in weapons) {
            product.Id = product.Type.ToString();
            AddProduct(product);
        }

        currentCarUpgrades = new Upgrade[(int) ePlayerCarType.MaxCars, (int) eCarUpgradeType.MaxUpgradeType];
        currentWeaponUpgrades = new Upgrade[(int) eWeaponType.MaxWeapons, (int) eWeaponUpgradeType.MaxUpgradeType];

        // Each template in genericCarUpgrades is copied for every car, so that array needs at
        // least MaxUpgradeType entries. The id is the car name plus the upgrade name, e.g.
        // "CarBuggyArmor", the same string BuyCarUpgrade builds. The price grows 20% per car
        // index: for CarHumvee (i = 2) a template price of 1000 becomes RoundToInt(1000 × 1.4) =
        // 1400.
        for (int i=0; i<(int)ePlayerCarType.MaxCars; i++) {
            for (int j=0; j<(int)eCarUpgradeType.MaxUpgradeType; j++) {
                string carName = ((ePlayerCarType)i).ToString();
                string upgradeName = ((eCarUpgradeType)j).ToString();
                currentCarUpgrades[i, j] = new Upgrade( carName+upgradeName,
                    "",
                    carName+genericCarUpgrades[j].Name,
                    carName+genericCarUpgrades[j].Description,
                    genericCarUpgrades[j].Quantity,
                    Mathf.RoundToInt (genericCarUpgrades[j].Price*(i*0.2f+1f)),
                    genericCarUpgrades[j].MaxLevel,
                    "Cash"
                );
            }
        }
        // Same scheme for weapons: the id is the weapon name plus the upgrade name, e.g.
        // "ShotgunDamage", and the price scales by 1 + 0.2 × weapon index, so SnowCannon (i = 7)
        // pays 2.4 times the template price.
        for (int i=0; i<(int)eWeaponType.MaxWeapons; i++) {
            for (int j=0; j<(int)eWeaponUpgradeType.MaxUpgradeType; j++) {
                string weaponName = ((eWeaponType)i).ToString();
                string upgradeName = ((eWeaponUpgradeType)j).ToString();
                currentWeaponUpgrades[i,j] = new Upgrade ( weaponName+upgradeName,
                    "",
                    weaponName+genericWeaponUpgrades[j].Name,
                    weaponName+genericWeaponUpgrades[j].Description,
                    genericWeaponUpgrades[j].Quantity,
                    Mathf.RoundToInt (genericWeaponUpgrades[j].Price*(i*0.2f+1f)),
                    genericWeaponUpgrades[j].MaxLevel,
                    "Cash"
                );
            }
        }

        foreach (Upgrade upgrade in currentCarUpgrades) {
            AddProduct(upgrade);
        }
        foreach (Upgrade upgrade in currentWeaponUpgrades) {
            AddProduct(upgrade);
        }

        foreach(Product iap in iapProducts)
            AddProduct(iap);
        foreach(Currency c in currencies) 
            AddCurrency(c);

        // storage must be assigned before Read, which reads through it.
        storage = GetComponent<StorageSJSON>();
        Read();

        //Give Starter Products
        GiveStarterProducts ();

        CheckRemoveAds ();

        GetComponent<StoreOpenIAB>().Initialize(); // Initialize OpenIAB
    }

    /// <summary>
    /// Gives one CarF150 and one Machinegun when the loaded data shows them not bought, so a new
    /// save starts with a car and a weapon.
    /// </summary>
    private void GiveStarterProducts() 
    {
        //Unlock CarF150 if not unlocked
        Product product = Current.FindProduct (ePlayerCarType.CarF150.ToString());
        if (!product.IsBought()) {
            Current.Give( product, 1);
        }
        //Machine Gun
        product = Current.FindProduct (eWeaponType.Machinegun.ToString());
        if (!product.IsBought ()) {
            Current.Give( product, 1);
        }
    }

    protected virtual void OnDestroy ()
    {
        base.OnDestroy ();
        Save ();
    }

    public ZombieProduct FindZombieProduct( string id ) {
        return FindProduct (id) as ZombieProduct;
    }

    /// <summary>
    /// Only builds the transaction; nothing is charged until it is passed to Buy, for example
    /// through BuyTransactionVirtual. Returns null when the id is not a ZombieProduct or its
    /// currency is not registered.
    /// </summary>
    public TransactionVirtual BuyZombieProduct ( string id ) {
        ZombieProduct product = FindProduct(id) as ZombieProduct;
        Currency exchange = product != null ? FindCurrency(product.CurrencyId) : null;
        if ( product != null && exchange != null ) {
            return new TransactionVirtual(product.Price, 1, product, exchange, true);
        }
        return null;
    }

    /// <summary>
    /// Converts every box held in currencies[1] into 250 units of currencies[0], e.g. 4 boxes give
    /// 1000, and resets both currencies[1] and the count in currencies[2] to zero. The Give is the
    /// base one, so it saves nothing; the change events follow it, with the new balances.
    /// </summary>
    public void ExchangeBoxes()
    {
        float quantity = currencies[ 1 ].Stock;
        currencies[ 1 ].Stock = 0;
        currencies[ 2 ].Stock = 0;
        base.Give( currencies[ 0 ], quantity * 250 );
        
        if ( OnCashChanged != null ) {
            OnCashChanged( currencies[ 0 ] );
            OnCashChanged( currencies[ 1 ] );
        }
    }

    /// <summary>
    /// Charges the car's price in its currency right away and saves.
    /// </summary>
    public bool BuyCar ( ePlayerCarType carType ) {
        CarProduct product = FindProduct(carType.ToString()) as CarProduct;
        Currency exchange = FindCurrency(product.CurrencyId);
        if ( product != null && exchange != null ) {
            TransactionVirtual t = new TransactionVirtual (product.Price, 1, product, exchange, true);
            Buy ( t );
            Save ();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the next level's transaction without buying it. The stored Quantity is the current
    /// level, and the cost is the upgrade price times the next level: with price 1400 and level 2
    /// it is 4200. Returns null once Quantity has reached MaxLevel.
    /// </summary>
    public TransactionVirtual BuyCarUpgrade ( ePlayerCarType carType, eCarUpgradeType upgradeType ) {
        Upgrade product = FindProduct(carType.ToString()+upgradeType.ToString()) as Upgrade;
        Currency exchange = FindCurrency(product.CurrencyId);
        if ( product != null && exchange != null ) {
            int quantity = (int) product.Quantity;
            if (quantity >= product.MaxLevel)
                return null;
            quantity ++;
            return new TransactionVirtual(product.Price*quantity, 1, product, exchange, false);
        }
        return null;
    }
    public bool BuyWeapon ( eWeaponType weapon ) {
        WeaponProduct product = FindProduct(weapon.ToString()) as WeaponProduct;
        Currency exchange = FindCurrency(product.CurrencyId);
        if ( product != null && exchange != null ) {
            TransactionVirtual t = new TransactionVirtual (product.Price, 1, product, exchange, true);
            Buy ( t );
            Save ();
            return true;
        }
        return false;
    }

    public TransactionVirtual BuyWeaponUpgrade ( eWeaponType weaponType, eWeaponUpgradeType upgradeType ) {
        Upgrade product = FindProduct(weaponType.ToString()+upgradeType.ToString()) as Upgrade;
        Currency exchange = FindCurrency(product.CurrencyId);
        if ( product != null && exchange != null ) {
            int quantity = (int) product.Quantity;
            if (quantity >= product.MaxLevel)
                return null;
            quantity ++;
            return new TransactionVirtual(product.Price*quantity, 1, product, exchange, false);
        }
        return null;
    }

    /// <summary>
    /// Runs a transaction built by the methods above. Buying FlameThrower also hands over
    /// PlasmaCannon at a price of zero, and the other way round, so buying either one unlocks both.
    /// After saving it returns true for any non-null transaction, whatever Buy did.
    /// </summary>
    public bool BuyTransactionVirtual( TransactionVirtual transaction) {
        if (transaction != null) {
            Buy(transaction);
            if (transaction.Product.Id == eWeaponType.FlameThrower.ToString()) {
                ZombieProduct unlockProduct = FindProduct(eWeaponType.PlasmaCannon.ToString()) as ZombieProduct;
                Currency unlockCurrency = FindCurrency(unlockProduct.CurrencyId);
                if ( unlockProduct != null && unlockCurrency != null ) {
                    TransactionVirtual t = new TransactionVirtual (0f, 1, unlockProduct, unlockCurrency, true);
                    Buy ( t );				
                }
            } else if (transaction.Product.Id == eWeaponType.PlasmaCannon.ToString()) {
                ZombieProduct unlockProduct = FindProduct(eWeaponType.FlameThrower.ToString()) as ZombieProduct;
                Currency unlockCurrency = FindCurrency(unlockProduct.CurrencyId);
                if ( unlockProduct != null && unlockCurrency != null ) {
                    TransactionVirtual t = new TransactionVirtual (0f, 1, unlockProduct, unlockCurrency, true);
                    Buy ( t );				
                }
            }

            Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// OnPurchaseSuccess is subscribed before the caller's callback, and multicast handlers run in
    /// subscription order, so the reward is already granted when the callback runs.
    /// </summary>
    public void BuyInapp( string pId, TransactionHandler callback) 
    {
        TransactionOpenIAB transaction = new TransactionOpenIAB( FindProduct(pId), 1 , false );
        transaction.Success += OnPurchaseSuccess;
        if (callback != null)
            transaction.Success += callback;
        Buy(transaction);
    }

    /// <summary>
    /// Any successful in-app purchase also grants removeAds if it is not owned yet and notifies the
    /// ad library, so buying a cash pack turns ads off as well. Cash packs then add their fixed
    /// amount through the Give override, which saves right away.
    /// </summary>
    public void OnPurchaseSuccess(ITransaction transaction) 
    {
        // Success! we give whatever we bought when calling Buy ( pId )
        // Check for related currency

        if (transaction.Product.IsIAP())
        {
            BxLib.BxAds.BxAds.GetInstance().OnPurchaseCompleted();
            if (!FindProduct("removeAds").IsBought()) //if removeAds not bought yet
                Give( FindProduct("removeAds"), 1);
        }
        switch( transaction.Product.Id ) {
        case "cashPack1":
            Give ( FindCurrency("Cash") , 50000f );
            break;
        case "cashPack2":
            Give ( FindCurrency("Cash") , 120000f );
            break;
        case "cashPack3":
            Give ( FindCurrency("Cash") , 200000f );
            break;
        case "cashPack4":
            Give ( FindCurrency("Cash") , 375000f );
            break;
        case "cashPack5":
            Give ( FindCurrency("Cash") , 850000f );
            break;
        case "cashPack6":
            Give ( FindCurrency("Cash") , 2000000f );
            break;
        }
    }

    public void OnPurchaseFail(ITransaction transaction) {

    }

    /// <summary>
    /// Looks up store details for the given SKUs and passes back two parallel arrays in the order
    /// the details arrive: products[i] is the local product whose id equals the i-th SKU, and
    /// prices[i] is its store price string.
    /// </summary>
    public void QueryProductPrices(string[] queryProductIds, Action<Product[], string[]> callback) 
    {
        GetComponent<StoreOpenIAB>().QueryProductDetails( queryProductIds, (details) => {
            Product[] products = new Product[details.Length];
            string[] prices = new string[details.Length];
            int i = 0;
            foreach( OnePF.SkuDetails product in details) {
                products[i] = FindProduct(product.Sku);
                prices[i] = product.Price;
                i++;
            }

            if (callback != null)
                callback( products, prices );
        });
    }

    public void BuyRemoveAds()
    {
        TransactionOpenIAB transaction = new TransactionOpenIAB( FindProduct("removeAds"), 1, true );
        Buy(transaction); // Purchase remove ads
    }

    /// <summary>
    /// Runs after Read, so a removeAds bought in an earlier session turns ads off again at startup.
    /// </summary>
    private void CheckRemoveAds() 
    {
        if (FindProduct("removeAds").IsBought()) // Owns remove ads
            BxLib.BxAds.BxAds.GetInstance().OnPurchaseCompleted();
    }

    public bool BuyCashPack( TransactionOpenIAB transaction) {
        Buy(transaction);
        return false;
    }

    public void GiveCashPack() {

    }

    void ProductXFail(ITransaction transaction) {
    }
    void ProductXSuccess(ITransaction transaction) {
    }

    /// <summary>
    /// Loads the saved file into storage, then copies each saved product's quantity and equipped
    /// flag onto the live product with the same Id. Cars, car upgrades and in-app products are
    /// given only when the saved quantity is above zero; weapons and weapon upgrades are given
    /// their saved quantity as it is.
    /// </summary>
    public void Read() {
        string data = string.Empty;
        storage.Read(out data);

        foreach ( Product product in cars ) {
            Product tempPro = storage.GetProduct( product.Id );
            if (tempPro.Quantity > 0) // If the user obtained this car at least once
                Give( product, tempPro.Quantity );
            if (tempPro.Equipped)
                Equip ( product );
        }
        foreach ( Product product in weapons ) {
            Product tempPro = storage.GetProduct( product.Id );
            Give( product, tempPro.Quantity );
            if (tempPro.Equipped)
                Equip( product );
        }
        foreach ( Product product in currentWeaponUpgrades ) {
            Product tempPro = storage.GetProduct( product.Id );
            Give( product, tempPro.Quantity );
            if (tempPro.Equipped)
                Equip( product );
        }
        foreach ( Product product in currentCarUpgrades ) {
            Product tempPro = storage.GetProduct( product.Id );
            if (tempPro.Quantity > 0) // If the user obtained this car upgrade at least once
                Give( product, tempPro.Quantity );
            if (tempPro.Equipped)
                Equip( product );
        }
        foreach (Product product in iapProducts)
        {
            Product tempPro = storage.GetProduct(product.Id);
            if (tempPro.Quantity > 0) // If the user obtained this product at least once
                Give( product, tempPro.Quantity );
            if (tempPro.Equipped)
                Equip( product );
        }
        foreach ( Currency currency in currencies ) {
            Currency tempCurr = storage.GetCurrency( currency.Id );
            // base.Give skips the override's Save, which would rewrite every currency in storage
            // while later ones are still to be read.
            base.Give ( currency, tempCurr.Stock );
        }
    }
        
    /// <summary>
    /// Unlike the Give override, this saves nothing; the balance is written on the next Save.
    /// </summary>
    public void GiveCashNoSave( float quantity ) {
        base.Give( currencies[ 0 ], quantity );
        if ( OnCashChanged != null )
            OnCashChanged ( currencies[ 0 ] );
    }

    public bool SpendedAllBoxes
    {
        get {
            return currencies[ 2 ].Stock >= 1050;
        }
    }

    /// <summary>
    /// Counts held boxes in currencies[1] and counted ones in currencies[2] together, e.g. 1000 +
    /// 50 reaches 1050; ExchangeBoxes zeroes both and so resets the sum.
    /// </summary>
    public bool MaxBoxes
    {
        get {
            return (currencies[ 1 ].Stock + currencies[ 2 ].Stock) >= 1050;
        }
    }

    /// <summary>
    /// Adds to currencies[1] without saving, like GiveCashNoSave.
    /// </summary>
    public void GiveBox( float quantity ) {
        base.Give( currencies[ 1 ], quantity );
        if ( OnCashChanged != null )
            OnCashChanged ( currencies[ 1 ] );
    }

    /// <summary>
    /// Every currency grant through this override is saved straight away and reported through
    /// OnCashChanged.
    /// </summary>
    public override bool Give(Currency c, float quantity)
    {
        bool retVal = base.Give (c,quantity);
        Save ();
        if ( OnCashChanged != null ) {
            OnCashChanged ( c );
        }
        return retVal;
    }

    /// <summary>
    /// A successful GiftBox take adds the same amount to currencies[2], the count SpendedAllBoxes
    /// checks, and that Give saves; other takes are not saved here.
    /// </summary>
    public override bool Take(Currency exchange, float quantity)
    {
        bool retVal = base.Take (exchange,quantity);
        if ( exchange.Id == "GiftBox" && retVal ) {
            Give ( currencies[ 2 ], quantity );
        }
        if ( OnCashChanged != null ) {
            OnCashChanged ( exchange );
        }
        return retVal;
    }

    /// <summary>
    /// Copies every product and currency into storage, then writes it out; OnDestroy calls it so
    /// the session's state is kept.
    /// </summary>
    public void Save() {
        foreach ( Product product in cars ) {
            storage.SetProduct( product );
        }
        foreach ( Product product in weapons ) {
            storage.SetProduct( product );
        }
        foreach ( Product product in currentCarUpgrades ) {
            storage.SetProduct( product );
        }
        foreach ( Product product in currentWeaponUpgrades ) {
            storage.SetProduct( product );
        }
        foreach ( Product product in iapProducts ) {
            storage.SetProduct( product );
        }
        foreach ( Currency currency in currencies ) {
            storage.SetCurrency( currency );
        }

        string data = string.Empty;
        storage.Save( out data );
    }
}
