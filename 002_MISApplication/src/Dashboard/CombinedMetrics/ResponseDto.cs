/*
 * Generic response envelope: success flag, message, untyped errors and typed data.
 */
namespace MIS.Application.Dashboard.CombinedMetrics;

public class ResponseDto<T>
{
    public bool Succeeded { get; set; }
    public string Message { get; set; }
    public object Errors { get; set; }
    
    public T Data { get; set; }
}
