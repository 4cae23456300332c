/*
 * An empty public class with no fields, members or behaviour.
 */
namespace WPFExcelReport
{
    public class WGSummary
    {
    }
}
