/// <summary>
/// A value type with two private string fields; a default instance holds null in both.
/// </summary>
public struct receiptStruct
{
    private string original_purchase_date;
    private string purchase_date_pat;
}
