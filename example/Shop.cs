using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        // shop: WelrinorDialog's buy dialog and pack dialog templates, each with its own plane and buy button;
        // the pack dialog's sale footer counts down and its ribbon and Christmas hat follow the pack's theme.
        static void BuildBuyDialogs(WelrinorDialog dialogs)
        {
            GameObject buy = Child(dialogs.gameObject, "BuyDialogUI", typeof(WelrinorBuyDialogUI));
            WelrinorBuyDialogUI buyUI = buy.GetComponent<WelrinorBuyDialogUI>();
            // "tweener" and the other string-named fields here are not checked by the compiler.
            // Each must match the field name on its component exactly as spelled.
            Set(buyUI, "tweener", Child(buy, "Plane", typeof(PlaneTweener)).GetComponent<PlaneTweener>());
            buyUI.buyButton = Child(buy, "Buy", typeof(Image), typeof(Button), typeof(WelrinorDialogButton)).GetComponent<WelrinorDialogButton>();
            buyUI.titleText = Label(buy, "Title");
            buyUI.descriptionText = Label(buy, "Description");
            // myText has to be set before the next line reads it. The price's WelrinorText is
            // looked up on that same Price object, next to its TextMeshProUGUI.
            buyUI.buyButton.myText = Child(buyUI.buyButton.gameObject, "Price", typeof(TMPro.TextMeshProUGUI), typeof(WelrinorText)).GetComponent<TMPro.TextMeshProUGUI>();
            buyUI.price = buyUI.buyButton.myText.GetComponent<WelrinorText>(); // the price shows on the Buy button's label
            Set(buyUI, "bonusCoinTxt", Label(buy, "BonusCoins"));
            Child(buy, "Close", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(buyUI.ClosePressed);
            // The finished objects are kept as templates in dialogBuyUIPrefab and
            // dialogPackUIPrefab.
            dialogs.dialogBuyUIPrefab = buyUI;

            GameObject pack = Child(dialogs.gameObject, "PackDialogUI", typeof(WelrinorPackDialogUI));
            WelrinorPackDialogUI packUI = pack.GetComponent<WelrinorPackDialogUI>();
            Set(packUI, "tweener", Child(pack, "Plane", typeof(PlaneTweener)).GetComponent<PlaneTweener>());
            GameObject footer = Child(pack, "SaleFooter", typeof(TweenMe), typeof(PackSaleFooter));
            // The footer uses the TweenMe on its own object, not one on a child.
            Set(footer.GetComponent<PackSaleFooter>(), "tweenMe", footer.GetComponent<TweenMe>());
            Set(footer.GetComponent<PackSaleFooter>(), "saleText", Child(footer, "Text", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>());
            Set(packUI, "saleFooter", footer.GetComponent<PackSaleFooter>());
            packUI.buyButton = Child(pack, "Buy", typeof(Image), typeof(Button), typeof(WelrinorDialogButton)).GetComponent<WelrinorDialogButton>();
            packUI.titleText = Label(pack, "Title");
            packUI.mainText = Label(pack, "Text");
            Child(pack, "Close", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(packUI.ClosePressed);
            packUI.themedItems = new[] { Child(pack, "Ribbon", typeof(Image), typeof(TweenMe), typeof(PackThemeItem)).GetComponent<PackThemeItem>() };
            // This reads themedItems[0], so the Ribbon must stay first in the array built on the
            // line above.
            Set(packUI, "Ribbon", packUI.themedItems[0].GetComponent<TweenMe>());
            PackThemeUIController hat = Child(pack, "ChristmasHat", typeof(PackThemeUIController)).GetComponent<PackThemeUIController>();
            Set(hat, "setActive", true);
            Set(hat, "uiTheme", SeasonalPackManager.PackType.CHRISTMAS);
            packUI.themeUIController = new[] { hat };
            dialogs.dialogPackUIPrefab = packUI;
        }

        // shop: the map's sale button (with its backup button) and its in-app product button.
        static void BuildMapShop()
        {
            GameObject sale = new GameObject("SaleAdButton", typeof(Image), typeof(LayoutElement), typeof(Button), typeof(SaleAdButton));
            SaleAdButton saleButton = sale.GetComponent<SaleAdButton>();
            saleButton.content = Child(sale, "Content");
            saleButton.sale = Child(saleButton.content, "Percent", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
            // The backup button is a separate root object, not a child of the sale button.
            saleButton.backupButton = new GameObject("BackupButton", typeof(Image), typeof(Button));

            GameObject product = new GameObject("IAPProductAdButton", typeof(Image), typeof(Button), typeof(IAPProductAdButton));
            IAPProductAdButton productButton = product.GetComponent<IAPProductAdButton>();
            productButton.spawner = Child(product, "Sparkles", typeof(PrefabSpawner)).GetComponent<PrefabSpawner>();
            productButton.christmasAnimation = Child(product, "Christmas", typeof(Animation)).GetComponent<Animation>();
            productButton.remainingTime = Child(product, "TimeLeft", typeof(Text), typeof(WelrinorText)).GetComponent<WelrinorText>();
        }
    }
}
