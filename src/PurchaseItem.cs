using UnityEngine;

/// <summary>
/// Shop panel of the avatar editor: shows the selected item's gear stats, coin price and special
/// powers, whether it is locked or can be bought, and takes the coins when a purchase is
/// confirmed.
/// </summary>
public class PurchaseItem : MonoBehaviour
{
    #region Inspector Variables
    [SerializeField] private UILabel power;
    [SerializeField] private UILabel speed;
    [SerializeField] private UILabel stamina;
    [SerializeField] private UILabel accuracy;
    [SerializeField] private UILabel coins;
    [SerializeField] private UILabel powersEffect;
    [SerializeField] private GameObject lockedIcon;
    [SerializeField] private GameObject buyButton;
    #endregion

    private int itemPrice;

    public void Show(bool p_show)
    {
        gameObject.SetActive(p_show);
    }

    /// <summary>
    /// Stats are shown signed, e.g. "+5", "-2" or "0".
    /// </summary>
    public void SetStats(AttributeVO p_stats)
    {
        power.text = SignedText(p_stats.power);
        speed.text = SignedText(p_stats.speed);
        stamina.text = SignedText(p_stats.stamina);
        accuracy.text = SignedText(p_stats.accuracy);
    }

    public void SetCoins(int p_coins)
    {
        itemPrice = p_coins;
        coins.text = (p_coins == 0) ? "0" : p_coins.ToString("#,#");
    }

    /// <summary>
    /// An item without special powers hides the label.
    /// </summary>
    public void SetPowersEffect(string p_powers)
    {
        bool l_hasPowers = p_powers != null && p_powers != string.Empty;
        powersEffect.text = l_hasPowers ? p_powers : string.Empty;
        powersEffect.gameObject.SetActive(l_hasPowers);
    }

    /// <summary>
    /// The item needs a higher level: the padlock shows and it cannot be bought.
    /// </summary>
    public void SetLocked()
    {
        lockedIcon.SetActive(true);
        buyButton.SetActive(false);
    }

    public void SetPurchasable(bool p_purchasable)
    {
        lockedIcon.SetActive(false);
        buyButton.SetActive(p_purchasable);
    }

    public int GetItemPrice()
    {
        return itemPrice;
    }

    /// <summary>
    /// A confirmed purchase takes the price from UserData.MONEY, through the navigation menu when
    /// there is one so the coin label follows. A refusal changes nothing.
    /// </summary>
    public void MakePurchase(bool p_confirmed)
    {
        if (!p_confirmed)
            return;

        if (NavigationMenu.current != null)
        {
            NavigationMenu.current.ReadyAddMoney(-itemPrice);
        }
        else
        {
            UserData.MONEY = System.Math.Max(0, UserData.MONEY - itemPrice);
        }
    }

    private static string SignedText(int p_value)
    {
        return (p_value > 0) ? "+" + p_value : p_value.ToString();
    }
}
