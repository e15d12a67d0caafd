namespace MIS.Application.Agency;

public class AgencyResponse
{
    public string Code { get; set; }
    public string Name { get; set; }

    public AgencyResponse(Domain.Agency.Agency agency)
    {
        Code = agency.Id.Value;
        Name = agency.Name.Value;
    }

    /// <summary>
    /// Lets handlers fill Code and Name from another source (the collection agencies).
    /// </summary>
    public AgencyResponse() { }
}
