/*
 * Declares an empty chart data class with no members yet.
 */
namespace CalroRix
{
    public class atChartData
    {
    }
}
