/// <summary>
/// One cash product of CashPopup: the same fields as ShopData, which CashPopup copies field by
/// field into its list rows.
/// </summary>
public class DataFormCash : ShopData
{
}
