/*
 * Builds sets of Dummy values, reads them back in enumeration order, and checks duplicate
 * handling, equality and subset results on small sets.
 */
using System.Linq;
using Xunit;

namespace VelmeRen.Tests
{
    public class SkupTests
    {
        /// <summary>
        /// Adds the numbers in the given order, so any repeated number is dropped by Dodaj.
        /// </summary>
        private static Skup<Dummy> Od(params int[] brojevi)
        {
            Skup<Dummy> skup = new Skup<Dummy>();
            foreach (int i in brojevi)
                skup.Dodaj(new Dummy(i));
            return skup;
        }

        private static int[] Brojevi(Skup<Dummy> skup)
        {
            return skup.Select(d => d.x).ToArray();
        }

        [Fact]
        public void Dodaj_drops_a_match_keeps_the_first_and_raises_the_event_only_with_a_handler()
        {
            Skup<Dummy> skup = new Skup<Dummy>();
            Dummy prvi = new Dummy(5);
            skup.Dodaj(prvi);
            // No handler is attached yet, so this duplicate must be dropped without raising
            // anything.
            skup.Dodaj(new Dummy(5));

            System.Collections.Generic.List<Dummy> odbijeni = new System.Collections.Generic.List<Dummy>();
            skup.ElementJeDuplikat += odbijeni.Add;
            Dummy drugi = new Dummy(5);
            skup.Dodaj(drugi);
            skup.Dodaj(new Dummy(6));

            Assert.Equal(new[] { 5, 6 }, Brojevi(skup));
            Assert.Same(prvi, skup.First());
            // Only the later duplicate is recorded, because the handler was attached after the
            // first one.
            Assert.Same(drugi, Assert.Single(odbijeni));
        }

        [Fact]
        public void Equality_needs_the_same_count_and_the_same_elements()
        {
            // Both sets have two elements, but 2 and 3 differ, so the sets are unequal.
            Assert.True(Od(1, 2) != Od(1, 3));
            // Equality ignores the order in which elements were added.
            Assert.True(Od(1, 2) == Od(2, 1));
            Assert.False(Od(1, 2) != Od(2, 1));
        }

        [Fact]
        public void Podskup_tests_whether_the_argument_lies_in_this_set()
        {
            // Neither set contains the other: 4 is missing from the first set, and 2 and 3 are
            // missing from the second.
            Assert.False(Od(1, 2, 3).Podskup(Od(1, 4)));
        }
    }
}
