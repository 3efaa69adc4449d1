/*
 * A list-backed generic set keeps elements unique through the custom equality interface, supports
 * union, difference, equality and subset tests, converts to an array, and raises an event when an
 * add is rejected as a duplicate. Main first runs these operations on small integer sets. It then
 * loads customers, baskets and products from three CSV files into such sets. Finally it runs LINQ
 * queries that join baskets to products to report, per customer, the average product price, the
 * highest total spend and the products costing over 4000.
 */
using System.Linq;

namespace VelmeRen
{
    /// <summary>
    /// Customers compare equal on id alone, so a second row with an existing id but a different
    /// name is dropped when added to a set.
    /// </summary>
    internal class Kupci : IJednakost<Kupci>
    {
        public int id;
        public string ime;

        public Kupci()
        {
        }
        public Kupci(int id, string ime)
        {
            this.id = id;
            this.ime = ime;
        }

        public bool daLiSuJednaki(Kupci other)
        {
            if (id == other.id) return true;
            else return false;
        }

        public override string ToString()
        {
            return id.ToString() + ", " + ime;
        }
    }

    /// <summary>
    /// A basket row pairs a customer id with a product id and is equal only when both match, so a
    /// repeated pair is stored once and counts once in the spending sums below.
    /// </summary>
    internal class Korpa : IJednakost<Korpa>
    {
        public int id_k;
        public int id_p;
        public Korpa()
        {
        }
        public Korpa(int idk, int idp)
        {
            id_k = idk;
            id_p = idp;
        }
        public bool daLiSuJednaki(Korpa other)
        {
            if (id_k == other.id_k && id_p == other.id_p) return true;
            else return false;
        }

        public override string ToString()
        {
            return id_k.ToString() + ", " + id_p.ToString();
        }
    }

    /// <summary>
    /// Products compare equal on id alone; the price is an int and feeds the Average and Sum
    /// queries in Main.
    /// </summary>
    internal class Proizvodi : IJednakost<Proizvodi>
    {
        public int id;
        public string naziv;
        public int cena;

        public Proizvodi()
        {
        }
        public Proizvodi(int id, string naziv, int cena)
        {
            this.id = id;
            this.naziv = naziv;
            this.cena = cena;
        }
        public bool daLiSuJednaki(Proizvodi other)
        {
            if (id == other.id) return true;
            else return false;
        }

        public override string ToString()
        {
            return id.ToString() + ", " + naziv + ", " + cena.ToString();
        }

    }

    /// <summary>
    /// Skup uses this method in place of Equals to decide membership, in every add, remove and
    /// difference.
    /// </summary>
    internal interface IJednakost<T>
    {
        bool daLiSuJednaki(T other);
    }

    internal class Dummy : IJednakost<Dummy>
    {
        public int x;
        public Dummy()
        {
            x = 0;
        }
        public Dummy(int i)
        {
            x = i;
        }

        public bool daLiSuJednaki(Dummy other)
        {
            if (x == other.x) return true;
            else return false;
        }

        public override string ToString()
        {
            return x.ToString();
        }

    }


    internal class Program
    {
        /// <summary>
        /// Used as the duplicate handler; thanks to the null-conditional, a null element prints
        /// just the message.
        /// </summary>
        public static void is_same(Dummy x)
        {
            System.Console.WriteLine(x?.ToString() + " has alerady appeard");
        }

        static void Main(string[] args)
        {
            Skup<Dummy> sk1 = new Skup<Dummy>();
            Skup<Dummy> sk2 = new Skup<Dummy>();
            // sk1 gets 4..10 (7 items) and sk2 gets 8..15 (8 items), so they overlap on 8, 9 and
            // 10.
            for (int i = 4; i < 11; i++)
            {
                sk1.Dodaj(new Dummy(i));
            }

            for (int i = 8; i < 16; i++)
            {
                sk2.Dodaj(new Dummy(i));
            }
            // The handler is attached only after the fills, so only later adds report; 5 is
            // already present, so the message prints and sk1 stays at 7 items.
            sk1.ElementJeDuplikat += new Skup<Dummy>.ElementJeDuplikatHandler(is_same);
            sk1.Dodaj(new Dummy(5));

            System.Console.WriteLine("sk1:");
            sk1.print();
            System.Console.WriteLine("sk2:");
            sk2.print();

            // Union yields 4..15 (12 items): sk1's items first, then the ones from sk2 not already
            // present.
            System.Console.WriteLine("sk1 + sk2:");
            (sk1 + sk2).print();

            // Difference keeps the sk1 items with no match in sk2, giving 4..7.
            System.Console.WriteLine("sk1 - sk2:");
            (sk1 - sk2).print();

            // Counts 7 and 8 differ, so this prints the not-equal branch.
            if (sk1 == sk2)
                System.Console.WriteLine("sk1 == sk2");
            else
                System.Console.WriteLine("sk1 != sk2");


            // sk3 holds the same Dummy objects as sk1, so both the count and union checks pass and
            // sk1 == sk3 is true.
            Skup<Dummy> sk3 = new Skup<Dummy>();
            foreach (Dummy d in sk1)
                sk3.Dodaj(d);

            System.Console.WriteLine("sk3:");
            sk3.print();
            if (sk1 == sk3)
                System.Console.WriteLine("sk1 == sk3");
            else
                System.Console.WriteLine("sk1 != sk3");

            if (sk1.Podskup(sk3))
                System.Console.WriteLine("sk3 je podskup sk1");
            else
                System.Console.WriteLine("sk3 nije podskup sk1");

            // 6..10 are removed from sk3; 11 is absent, so Izbaci throws, the message is printed
            // and the loop ends, leaving sk3 = {4, 5}.
            for (int i = 6; i < 12; i++)
            {
                try
                {
                    sk3.Izbaci(new Dummy(i));
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
            }

            System.Console.WriteLine("sk3:");
            sk3.print();

            if (sk1.Podskup(sk3))
                System.Console.WriteLine("sk3 je podskup sk1");
            else
                System.Console.WriteLine("sk3 nije podskup sk1");

            // sk2 has 8 items against sk1's 7, so Podskup returns false on the size check alone.
            if (sk1.Podskup(sk2))
                System.Console.WriteLine("sk2 je podskup sk1");
            else
                System.Console.WriteLine("sk2 nije podskup sk1");

            // The explicit cast copies elements in insertion order.
            Dummy[] niz = (Dummy[])sk1;
            System.Console.WriteLine("niz:");
            for(int i = 0; i < niz.Length; i++)
                System.Console.WriteLine(niz[i]);
            System.Console.WriteLine();

            Skup<Kupci> kupci = new Skup<Kupci>();
            Skup<Korpa> korpe = new Skup<Korpa>();
            Skup<Proizvodi> proizvodi = new Skup<Proizvodi>();

            // The path is relative to the process working directory.
            string putanja = "../../baza/";
            System.IO.StreamReader fajl = new System.IO.StreamReader(putanja + "kupci.csv");
            string[] niz1;

            // Skips the header row. Fields are split on every comma and parsed with int.Parse,
            // which throws FormatException on a non-numeric field.
            fajl.ReadLine();
            while(!fajl.EndOfStream)
            {
                niz1 = fajl.ReadLine().Split(',');
                kupci.Dodaj(new Kupci(int.Parse(niz1[0]), niz1[1]));
            }

            fajl.Close();

            fajl = new System.IO.StreamReader(putanja + "korpa.csv");
            fajl.ReadLine();
            while (!fajl.EndOfStream)
            {
                niz1 = fajl.ReadLine().Split(',');
                korpe.Dodaj(new Korpa(int.Parse(niz1[0]), int.Parse(niz1[1])));
            }
            fajl.Close();

            fajl = new System.IO.StreamReader(putanja + "proizvodi.csv");
            fajl.ReadLine();
            while (!fajl.EndOfStream)
            {
                niz1 = fajl.ReadLine().Split(',');
                proizvodi.Dodaj(new Proizvodi(int.Parse(niz1[0]), niz1[1], int.Parse(niz1[2])));
            }
            fajl.Close();


 
            kupci.print();
            korpe.print();
            proizvodi.print();

            // The nullable Average returns null for a customer with no baskets, and that null
            // prints as an empty string after the colon.
            var vrednost_proizvoda_za_svakog_kupca =       
                from k in kupci
                select new {
                    ime = k.ime,
                    prosecna_vrednost_proizvoda = (from kor in korpe
                                                  join p in proizvodi on kor.id_p equals p.id
                                                  where kor.id_k == k.id
                                                  select new
                                                  {
                                                      cena = p.cena
                                                  }).Average(c => (double?)c.cena)

                };

            foreach (var k in vrednost_proizvoda_za_svakog_kupca)
            {
                System.Console.WriteLine(k.ime + " : " + k.prosecna_vrednost_proizvoda.ToString());
            }
            System.Console.WriteLine();

            // Sum over an empty join gives 0, so every customer gets a total.
            var koliko_je_ko_potrosio =
                from k in kupci
                select new
                {
                    ime = k.ime,
                    potrosio = (from kor in korpe
                                join p in proizvodi on kor.id_p equals p.id
                                where k.id == kor.id_k
                                select new
                                {
                                    cena = p.cena
                                }).Sum(p => p.cena)
                };

            // The inner Max is re-evaluated for each customer, and the whole query is recomputed
            // each time it is enumerated; all customers tied at the maximum pass the filter.
            var maksimalna_potrosnja_na_osnovu_korpi =
                from p in koliko_je_ko_potrosio
                where p.potrosio == (from x in koliko_je_ko_potrosio
                                    select x.potrosio).Max()
                select p;

            // Distinct compares anonymous objects by value, so two customers with the same name
            // and the same total print once.
            foreach (var k in maksimalna_potrosnja_na_osnovu_korpi.Distinct())
                System.Console.WriteLine(k.ime + " : " + k.potrosio.ToString());
            System.Console.WriteLine();

            // The filter is strictly above 4000; a customer with no such product prints only their
            // name line.
            var proizvodi_vece_cene_od_4000 =
                from k in kupci
                select new
                {
                    ime = k.ime,
                    proizvodi = (from kor in korpe
                                join p in proizvodi on kor.id_p equals p.id
                                where kor.id_k == k.id && p.cena > 4000
                                select p.naziv)
                };

            foreach (var k in proizvodi_vece_cene_od_4000)
            {
                System.Console.WriteLine(k.ime + " :");
                foreach (var p in k.proizvodi)
                    System.Console.WriteLine(p);
            }
        }


    }




    /// <summary>
    /// Uniqueness is checked by linear scans with daLiSuJednaki, so each add costs O(n), and
    /// elements keep insertion order.
    /// </summary>
    internal class Skup<T> : System.Collections.Generic.IEnumerable<T> where T : class, IJednakost<T>, new()
    {
        public delegate void ElementJeDuplikatHandler(T el);
        public event ElementJeDuplikatHandler ElementJeDuplikat;

        private System.Collections.Generic.List<T> Objekti = new System.Collections.Generic.List<T>();

        
        /// <summary>
        /// The setter is empty, so the count always mirrors the backing list.
        /// </summary>
        public int BrojElemenata { get { return Objekti.Count; } private set { } }


        /// <summary>
        /// On the first match, the rejected new element, not the stored one, goes to the handlers,
        /// and the set is left unchanged.
        /// </summary>
        public void Dodaj(T element)
        {
            foreach (T d in Objekti)
            {
                if (d.daLiSuJednaki(element))
                {
                    if (ElementJeDuplikat != null) ElementJeDuplikat(element);
                    return;
                }
            }

            Objekti.Add(element);
        }

        /// <summary>
        /// Removing inside the foreach works only because the method returns right away, so the
        /// list enumerator never advances after the change. A missing element throws a plain
        /// Exception.
        /// </summary>
        public void Izbaci(T element)
        {
            int index = 0;
            foreach (T d in Objekti)
            {
                if (d.daLiSuJednaki(element))
                {
                    Objekti.RemoveAt(index);
                    return;
                }
                index += 1;
            }

            throw new System.Exception("Element ne postoji!");
        }

        /// <summary>
        /// Tests whether the argument is a subset of this set. For example, with sk3 = {4, 5} and
        /// sk1 = 4..10, 2 ≤ 7 and sk3 - sk1 is empty, so it returns true.
        /// </summary>
        public bool Podskup(Skup<T> skup)
        {
            if (skup.BrojElemenata > this.BrojElemenata) return false;
            else if ((skup - this).BrojElemenata > 0) return false;
            else return true;
        }

        /// <summary>
        /// Yields straight from the backing list, so adding to or removing from the set
        /// mid-iteration makes the List enumerator throw InvalidOperationException.
        /// </summary>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            foreach(T d in Objekti)
                yield return d;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The result is a fresh set with no subscribers, so duplicates from skup2 are skipped
        /// without raising events.
        /// </summary>
        public static Skup<T> operator +(Skup<T> skup1, Skup<T> skup2)
        {
            Skup<T> newSkup = new Skup<T>();
            foreach (T d in skup1)
                newSkup.Dodaj(d);
            foreach (T d in skup2)
                newSkup.Dodaj(d);

            return newSkup;
        }

        /// <summary>
        /// A nested scan, O(n·m), keeps each skup1 element that has no equal in skup2.
        /// </summary>
        public static Skup<T> operator -(Skup<T> skup1, Skup<T> skup2)
        {
            Skup<T> newSkup = new Skup<T>();
            foreach(T d in skup1)
            {
                bool flag = false;
                foreach(T d2 in skup2)
                {
                    if(d.daLiSuJednaki(d2))
                    {
                        flag = true;
                        break;
                    }
                }
                if(flag == false)
                    newSkup.Dodaj(d);
            }

            return newSkup;
        }

        /// <summary>
        /// With equal counts, an unchanged union size means every skup2 element matched one in
        /// skup1. For sk1 and sk3 the counts are 7 and 7 and the union is 7, so the result is true.
        /// A null operand throws when its count is read.
        /// </summary>
        public static bool operator ==(Skup<T> skup1, Skup<T> skup2)
        {
            if (skup1.BrojElemenata != skup2.BrojElemenata) return false;
            else if ((skup1 + skup2).BrojElemenata != skup1.BrojElemenata) return false;
            else return true;
        }

        public static bool operator !=(Skup<T> skup1, Skup<T> skup2)
        {
            if (skup1 == skup2) return false;
            return true;
        }

        /// <summary>
        /// The array is sized from the count and then filled in enumeration order.
        /// </summary>
        public static explicit operator T[](Skup<T> skup)
        {
            T[] niz = new T[skup.BrojElemenata];
            int i = 0;
            foreach(T d in skup)
            {
                niz[i] = d;
                i += 1;
            }

            return niz;
        }
        
        /// <summary>
        /// Prints one element per line, followed by a blank line as a separator.
        /// </summary>
        public void print()
        {
            foreach (T d in Objekti)
                System.Console.WriteLine(d.ToString());
            System.Console.WriteLine();
        }

    }

}
