/*
 * Marks the selected band of an EQ by its background colour; the other bands turn transparent.
 * An index that is no band (-1, or 100 and 200 for the low and high cut) marks none.
 */
using BlankApp.Models;

namespace BlankApp.Common
{
    public static class GQFTColor
    {
        private const string SelectedColor = "#FF1E88E5";
        private const string NormalColor = "#00000000";

        public static void SetPEQColor(EQModel eq, int selectedIndex)
        {
            if (eq?.GFQT == null) return;
            for (int i = 0; i < eq.GFQT.Count; i++)
            {
                eq.GFQT[i].BackGroundColor = i == selectedIndex ? SelectedColor : NormalColor;
            }
        }
    }
}
