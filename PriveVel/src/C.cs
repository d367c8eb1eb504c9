namespace PriveVel
{
    /// <summary>
    /// Names the grafik handler reserves: MAINLAYOUT is the page layout (WkGrafikHandler.Get).
    /// </summary>
    public static class C
    {
        public const string MAINLAYOUT = "MAINLAYOUT";
    }
}
