/*
 * Eight time units, ordered from smallest (Second) to largest (Year).
 */
namespace Framework.Extensions
{
    public enum DateInterval
    {
        Second, Minute, Hour, Day, Week, Month, Quarter, Year
    }
}
