using System.Collections;

namespace TalteLin.Utilities
{
    public class ChanceTable
    {

        ArrayList chances = new ArrayList();
        int totalChances = 0;


        public ChanceTable(params int[] chances)
        {
            AddChances(chances);
        }


        /// <summary>
        /// Returns a chance (0, 1, 2, ... n), where n+1 is the number of 
        /// chances defined.
        /// </summary>
        /// <returns>A random chance.</returns>
        public int Roll()
        {
            if (chances.Count == 0)
                throw new SmartException(this, "There are no chances in the chance table.");

            int roll;

            roll = Rand.Roll(0, totalChances - 1);

            for (int iChance = 0; iChance < chances.Count; iChance++)
            {
                // Entries are running totals, so weights 3, 5, 2 are stored as 3, 8, 10 and a roll
                // of 0..9 maps 0..2 to 0, 3..7 to 1 and 8..9 to 2.
                if (roll < (int)chances[iChance])
                    return iChance;
            }

            // Reached only if the stored totals and totalChances disagree.
            throw new SmartException(this, "Chance not found.");
        }


        public void AddChance(int chance)
        {
            if (chance < 0)
                throw new SmartException(this, "The weight of a chance may not be negative.");
            // A zero weight keeps its index, and its total equals the one before it, so Roll
            // never returns it.
            totalChances += chance;
            chances.Add(totalChances);
        }


        public void AddChances(params int[] chances)
        {
            foreach (int i in chances)
            {
                AddChance(i);
            }
        }


        public void Clear()
        {
            chances.Clear();
            totalChances = 0;
        }


        /// <summary>
        /// Returns the cumulative totals, not the weights that were added.
        /// </summary>
        public int[] ToArray()
        {
            int[] values = new int[chances.Count];

            for (int iValue = 0; iValue < chances.Count; iValue++)
            {
                values[iValue] = (int)chances[iValue];
            }

            return values;
        }

    }
}
