/*
 * Names the winding rules that decide which regions count as inside.
 */
namespace LibTessDotNet
{
    public enum WindingRule
    {
        EvenOdd,
        NonZero,
        Positive,
        Negative,
        AbsGeqTwo,
    }
}
