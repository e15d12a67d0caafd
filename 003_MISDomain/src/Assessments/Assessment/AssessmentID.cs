namespace MIS.Domain.Assessments.Assessment;

/// <summary>
/// Identifies an assessment; ordering compares Value, so queries can resume from a last id.
/// </summary>
public sealed record AssessmentID(long Value)
{
    public static bool operator >=(AssessmentID left, AssessmentID right) => left.Value >= right.Value;

    public static bool operator <=(AssessmentID left, AssessmentID right) => left.Value <= right.Value;

    public static bool operator >(AssessmentID left, AssessmentID right) => left.Value > right.Value;

    public static bool operator <(AssessmentID left, AssessmentID right) => left.Value < right.Value;
}
