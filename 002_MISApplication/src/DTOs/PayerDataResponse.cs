namespace MIS.Application.DTOs;

/// <summary>
/// The payer-registration microservice's list answer: the records under "data".
/// </summary>
public class PayerDataResponse<T>
{
    public IEnumerable<T> Data { get; set; } = [];
}

/// <summary>
/// One payer record of the microservice's payers list.
/// </summary>
public class TaxPayerDto
{
}

/// <summary>
/// One agent record of the microservice's agents list.
/// </summary>
public class TaxAgentDataDto
{
}
