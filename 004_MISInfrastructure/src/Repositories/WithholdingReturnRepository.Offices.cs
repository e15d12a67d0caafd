using MIS.Domain.WithholdingReturn;

namespace MIS.Infrastructure.Repositories;

public partial class WithholdingReturnRepository
{
    /// <summary>
    /// Copies the office and LGA of the return's agent onto the return; an agent without an office
    /// keeps the return's own values.
    /// </summary>
    private static WithholdingReturnDto ApplyRevenueOffice(WithholdingReturnDto withholding, Dictionary<string, MyOffice> revenueOffices)
    {
        if (revenueOffices.TryGetValue(withholding.TaxAgentUtin ?? "~", out var office))
        {
            withholding.RevenueOfficeId = office.Id;
            withholding.RevenueOfficeName = office.Name;
            withholding.LgaId = office.LgaID;
            withholding.LgaName = office.LgaName;
        }
        return withholding;
    }
}
