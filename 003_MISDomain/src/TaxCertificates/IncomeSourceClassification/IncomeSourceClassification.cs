/*
 * Describes one income source category with an id, a name and an active flag, plus an optional
 * definition and custom receipt number.
 */
namespace MIS.Domain.TaxCertificates.IncomeSourceClassification;


public class IncomeSourceClassification
{
    /// <summary>
    /// The definition and receipt number default to null, so callers may pass only id, name and
    /// active flag.
    /// </summary>
    public IncomeSourceClassification(int incomeSourceClassifyId, string incomeSourceClassifyName, bool isActive, string incomeSourceDefinition = null, string customReceiptNo = null)
    {
        IncomeSourceClassifyId = incomeSourceClassifyId;
        IncomeSourceClassifyName = incomeSourceClassifyName;
        IsActive = isActive;
        IncomeSourceDefinition = incomeSourceDefinition;
        CustomReceiptNo = customReceiptNo;
    }
    /// <summary>
    /// Get-only properties can be set only in a constructor, so this one leaves them all at default
    /// values.
    /// </summary>
    public IncomeSourceClassification()
    {
    }

    public int IncomeSourceClassifyId { get; }
    public string IncomeSourceClassifyName { get; }
    public string IncomeSourceDefinition { get; }
    public string CustomReceiptNo { get; }
    public bool IsActive { get; }
}
