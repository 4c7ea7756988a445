/// <summary>
/// The shop popup; trackingBoughtFrom names the screen that opened it.
/// </summary>
public class ShopPopup : Popup
{
    public static string trackingBoughtFrom = string.Empty;
}
