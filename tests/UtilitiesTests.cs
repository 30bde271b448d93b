/*
 * Tests the seeded random helpers ChanceTable and Rand, the field copier Cloner and the detail
 * text of SmartException. Part and Box are fixtures. Part clones itself, and Box mixes public
 * fields with a property over a private field, so copying and member listing can be checked on
 * both kinds. Rand.Seed is static, so tests that count rolls set it first.
 */
using System;
using TalteLin.Utilities;
using Xunit;

namespace TalteLin.Utilities.Tests
{
    /// <summary>
    /// The copy test expects a Part copied by Cloner to be a new object that still carries N.
    /// </summary>
    public class Part : ICloneable
    {
        public int N;

        public object Clone()
        {
            Part p = new Part();
            p.N = N;
            return p;
        }
    }

    /// <summary>
    /// Ignored is the field named for exclusion. count and Count show a private field and a
    /// property listed side by side.
    /// </summary>
    public class Box
    {
        public Part Kept;
        public Part Ignored;
        private int count;

        public int Count
        {
            get { return count; }
            set { count = value; }
        }
    }

    public class UtilitiesTests
    {
        /// <summary>
        /// A roll outside 0 to size - 1 would throw on the array index.
        /// </summary>
        private static int[] counts(ChanceTable table, int size, int rolls)
        {
            int[] c = new int[size];
            for (int i = 0; i < rolls; i++)
                c[table.Roll()]++;
            return c;
        }

        [Fact]
        public void ChanceTableRollsByWeight()
        {
            Rand.Seed = 1;
            // Weights 3, 5 and 2 out of 10 give an expected 300, 500 and 200 of 1000, each checked
            // within 50.
            int[] c = counts(new ChanceTable(3, 5, 2), 3, 1000);
            Assert.InRange(c[0], 250, 350);
            Assert.InRange(c[1], 450, 550);
            Assert.InRange(c[2], 150, 250);
        }

        [Fact]
        public void ChanceTableZeroWeightKeepsItsIndexAndIsNeverRolled()
        {
            // No seed is needed: a weight of 0 can never come up, so all 100 rolls land on index
            // 1.
            Assert.Equal(new int[] { 0, 100 }, counts(new ChanceTable(0, 1), 2, 100));
        }

        [Fact]
        public void ChanceTableStartsFromNothingAfterClear()
        {
            Rand.Seed = 2;
            ChanceTable table = new ChanceTable(3, 5, 2);
            table.Clear();
            table.AddChances(1, 1);
            // ToArray gives running totals, so weights 1 and 1 give 1 and 2.
            Assert.Equal(new int[] { 1, 2 }, table.ToArray());
            Assert.InRange(counts(table, 2, 1000)[0], 450, 550);

            table.Clear();
            // An empty table cannot roll, and a negative weight is refused.
            Assert.Throws<SmartException>(() => table.Roll());
            Assert.Throws<SmartException>(() => table.AddChance(-1));
        }

        [Fact]
        public void RandReplaysASeedAndKeepsItsBounds()
        {
            int[] first = new int[50], second = new int[50];
            Rand.Seed = 7;
            for (int i = 0; i < 50; i++) first[i] = Rand.Roll(3, 5);
            Rand.Seed = 7;
            for (int i = 0; i < 50; i++) second[i] = Rand.Roll(3, 5);
            Assert.Equal(first, second);
            // Both bounds turn up in 50 rolls, so Roll(3, 5) includes 3 and 5.
            Assert.Contains(3, first);
            Assert.Contains(5, first);
            Assert.All(first, v => Assert.InRange(v, 3, 5));
        }

        [Fact]
        public void CopyObjectClonesAllButIgnoredFields()
        {
            Box source = new Box();
            source.Kept = new Part();
            source.Kept.N = 1;
            source.Ignored = new Part();
            source.Count = 3;

            // Ignored is shared rather than cloned. Count arrives through its property or its
            // private field, and a destination of another type is refused.
            Box dest = (Box)Cloner.CopyObject(source, new Box(), null, new string[] { "Ignored" }, null);
            Assert.NotSame(source.Kept, dest.Kept);
            Assert.Equal(1, dest.Kept.N);
            Assert.Same(source.Ignored, dest.Ignored);
            Assert.Equal(3, dest.Count);
            Assert.Throws<SmartException>(() => Cloner.CopyObject(source, new Part(), null, null, null));
        }

        [Fact]
        public void SmartExceptionListsItsTargetsMembers()
        {
            Box box = new Box();
            box.Count = 3;
            // The detail text names the private field, the property and a null member alike. A
            // message without a target object has no DETAILS: section.
            string details = new SmartException(box, "bad box").ToString();
            Assert.Contains("bad box", details);
            Assert.Contains("Ignored = null", details);
            Assert.Contains("count = 3", details);
            Assert.Contains("Count = 3", details);
            Assert.DoesNotContain("DETAILS:", new SmartException("plain").ToString());
        }
    }
}
